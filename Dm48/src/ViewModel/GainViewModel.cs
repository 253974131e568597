using Dm48.Bean;
using Library_For_All;
using static Library_For_All.Communication_Class.Messenger;
using System.Collections.ObjectModel;
using System.Windows;

namespace Dm48.ViewModel
{
    /// <summary>
    /// The fader bank of the gain page: 16 channel faders showing one channel group or user layer,
    /// plus the main and TB/OSC faders, and the selected channel that the channel page edits.
    /// Select_Channel_Type picks the bank: 0 to 5 are the channel groups, 6 the DCAs, 7 to 10 the
    /// user layers 1 to 4. Select_Channel_Num is the fader within the bank: 0 to 15, 16 main,
    /// 17 TB/OSC.
    /// </summary>
    public class GainViewModel : Ctrl_PropertyChanged
    {
        public static GainViewModel GVM = new GainViewModel();

        private Device Dev { get { return MainViewModel.VM == null ? null : MainViewModel.VM.Current_Dev; } }

        private int _Select_Channel_Type = 0;
        private int _Select_Channel_Num = 0;
        private int _State_State = 0;
        private Channel_Page_ViewModel _Current_Channel_Data = null;
        private ObservableCollection<Channel_Page_ViewModel> _Channel_DataContext = new ObservableCollection<Channel_Page_ViewModel>();
        private ObservableCollection<Visibility> _Channel_Is_Show = new ObservableCollection<Visibility>();

        /// <summary>
        /// The bank shown: 0 to 5 channel groups, 6 DCAs, 7 to 10 user layers 1 to 4.
        /// </summary>
        public int Select_Channel_Type
        {
            get { return _Select_Channel_Type; }
            set { _Select_Channel_Type = value; OnPropertyChanged("Select_Channel_Type"); }
        }
        /// <summary>
        /// The selected fader within the bank: 0 to 15, 16 main, 17 TB/OSC.
        /// </summary>
        public int Select_Channel_Num
        {
            get { return _Select_Channel_Num; }
            set { _Select_Channel_Num = value; OnPropertyChanged("Select_Channel_Num"); }
        }
        /// <summary>
        /// Connection state shown on the page: 0 not connected, 1 connected, 2 connection lost.
        /// </summary>
        public int State_State
        {
            get { return _State_State; }
            set { _State_State = value; OnPropertyChanged("State_State"); }
        }
        /// <summary>
        /// The selected channel. Until a channel is selected on the current device this is the
        /// device's first channel, so it is never null while a device exists.
        /// </summary>
        public Channel_Page_ViewModel Current_Channel_Data
        {
            get
            {
                Device D = Dev;
                if (D == null) return _Current_Channel_Data;
                if (_Current_Channel_Data == null || _Current_Channel_Data.Parent_Device != D)
                {
                    _Current_Channel_Data = Get_Channel_Data(Select_Channel_Type, Select_Channel_Num) ?? D.Channel_DataS[0];
                }
                return _Current_Channel_Data;
            }
            set
            {
                _Current_Channel_Data = value;
                OnPropertyChanged("Current_Channel_Data");
            }
        }
        /// <summary>
        /// DataContexts of the 18 faders: 0 to 15 the bank (null where the bank has no channel),
        /// 16 main, 17 TB/OSC.
        /// </summary>
        public ObservableCollection<Channel_Page_ViewModel> Channel_DataContext
        {
            get { return _Channel_DataContext; }
            set { _Channel_DataContext = value; OnPropertyChanged("Channel_DataContext"); }
        }
        /// <summary>
        /// Visibility of the cover over each of the 16 bank faders: Collapsed shows the fader,
        /// Visible covers an empty slot.
        /// </summary>
        public ObservableCollection<Visibility> Channel_Is_Show
        {
            get { return _Channel_Is_Show; }
            set { _Channel_Is_Show = value; OnPropertyChanged("Channel_Is_Show"); }
        }

        public GainViewModel()
        {
            for (int i = 0; i < 18; i++)
            {
                _Channel_DataContext.Add(null);
            }
            for (int i = 0; i < 16; i++)
            {
                _Channel_Is_Show.Add(Visibility.Visible);
            }
            // A fader of the bank was selected or moved (the argument is its number in the bank).
            DM_Messenger_Comm.Register<string>("Change_Channel", Change_Channel);
        }

        /// <summary>
        /// The channel on fader Num of bank Type, or null when that fader has no channel.
        /// </summary>
        public Channel_Page_ViewModel Get_Channel_Data(int Type, int Num)
        {
            Device D = Dev;
            if (D == null) return null;
            if (Num == 16) return D.Main_CPV;
            if (Num == 17) return D.TB_CPV;
            if (Num < 0 || Num > 15) return null;

            if (Type > 6)
            {
                int Layer = Type - 7;
                int Value = D.User_Layer[Layer][Num];
                if (Value < 0) return null;
                // A layer slot holds a device channel number; on Appid 50 the value 72 stands for
                // the main fader (its place in Const_P.All_Channel_STR). A value that is neither is
                // taken as a position in the channel list.
                if (D.Appid == 50 && Value == 72) return D.Main_CPV;
                Channel_Page_ViewModel CPV = D.Get_Channel_Data_By_Dev_Num(Value);
                if (CPV == null && Value < D.Channel_DataS.Length) CPV = D.Channel_DataS[Value];
                return CPV;
            }
            if (Type == 6)
            {
                return Num < DCA_Shown_Count(D) ? D.DCA_Channel_DataS[Num] : null;
            }

            int Dev_Num = -1;
            if (D.Appid == 93 || D.Appid == 94 || D.Appid == 114 || D.Appid == 127)
            {
                // 0: CH1-16, 1: CH17-24, 2: FX1-2, 3: BUS1-8, 4: MTX1-6, 5: OTG and BT.
                int[] Starts = new int[] { 0, 16, 24, 26, 34, 42 };
                int[] Counts = new int[] { 16, 8, 2, 8, 6, D.Channel_DataS.Length - 42 };
                if (Type >= 0 && Type < 6 && Num < Counts[Type]) Dev_Num = Starts[Type] + Num;
            }
            else
            {
                // 0: CH1-16, 1: CH17-32, 2: CH33-48, 3: BUS1-16, 4: FX1-4 (FX1-2 at the high
                // sampling rate), 5: MTX1-8.
                int[] Starts = new int[] { 0, 16, 32, 48, 64, 68 };
                int[] Counts = new int[] { 16, 16, 16, 16, D.SAMPLING_RATE == 0 ? 4 : 2, 8 };
                if (Type >= 0 && Type < 6 && Num < Counts[Type]) Dev_Num = Starts[Type] + Num;
            }
            return Dev_Num < 0 ? null : D.Get_Channel_Data_By_Dev_Num(Dev_Num);
        }

        /// <summary>
        /// Number of DCA faders the model shows: 8 on Appid 94, 114 and 127, 12 on 93, else 16.
        /// </summary>
        private static int DCA_Shown_Count(Device D)
        {
            int Count = 16;
            if (D.Appid == 94 || D.Appid == 114 || D.Appid == 127) Count = 8;
            if (D.Appid == 93) Count = 12;
            return System.Math.Min(Count, D.DCA_Channel_DataS.Length);
        }

        /// <summary>
        /// Shows bank Type. The selected channel stays selected when the new bank holds it;
        /// otherwise the first fader of the new bank (or main) becomes the selected channel.
        /// </summary>
        public void Type_Select_Change(int Type)
        {
            Device D = Dev;
            Select_Channel_Type = Type;
            if (D == null) return;
            int Num = Find_Fader(Type, Current_Channel_Data);
            if (Num >= 0)
            {
                Select_Channel_Num = Num;
                Refresh();
                return;
            }
            Num = Find_Fader(Type, null);
            Select_Fader(Num < 0 ? 16 : Num);
        }

        /// <summary>
        /// The fader of bank Type that holds CPV (0 to 17), or with CPV null the first of the 16
        /// bank faders that has a channel; -1 when there is none.
        /// </summary>
        private int Find_Fader(int Type, Channel_Page_ViewModel CPV)
        {
            for (int i = 0; i < (CPV == null ? 16 : 18); i++)
            {
                Channel_Page_ViewModel C = Get_Channel_Data(Type, i);
                if (CPV == null ? C != null : C == CPV) return i;
            }
            return -1;
        }

        /// <summary>
        /// Fills the faders for the shown bank and makes the channel on Select_Channel_Num the
        /// selected one (with its stereo partner when linked).
        /// </summary>
        public void Refresh()
        {
            Device D = Dev;
            if (D == null) return;
            for (int i = 0; i < 16; i++)
            {
                Channel_Page_ViewModel CPV = Get_Channel_Data(Select_Channel_Type, i);
                Channel_DataContext[i] = CPV;
                Channel_Is_Show[i] = CPV == null ? Visibility.Visible : Visibility.Collapsed;
            }
            Channel_DataContext[16] = D.Main_CPV;
            Channel_DataContext[17] = D.TB_CPV;

            Channel_Page_ViewModel Current = Get_Channel_Data(Select_Channel_Type, Select_Channel_Num);
            if (Current == null)
            {
                // The selected fader has no channel on this device (e.g. after another device was
                // chosen): select the current channel's fader if the bank holds it, else the first
                // fader with a channel, else main.
                int Num = Find_Fader(Select_Channel_Type, Current_Channel_Data);
                if (Num < 0) Num = Find_Fader(Select_Channel_Type, null);
                Select_Channel_Num = Num < 0 ? 16 : Num;
                Current = Get_Channel_Data(Select_Channel_Type, Select_Channel_Num);
            }
            _Current_Channel_Data = Current;

            foreach (var item in D.Channel_DataS)
            {
                bool Select = item == Current;
                if (!Select && !Current.Is_DAC && Current.Is_Link && item.CT == Current.CT)
                {
                    // Linked strips work as even/odd pairs, so 4 and 5 are selected together.
                    Select = item.Channel_Local / 2 == Current.Channel_Local / 2;
                }
                if (item.Channel_Select != Select) item.Channel_Select = Select;
            }
            foreach (var item in D.DCA_Channel_DataS)
            {
                bool Select = item == Current;
                if (item.Channel_Select != Select) item.Channel_Select = Select;
            }
            OnPropertyChanged("Select_Channel_Type");
            OnPropertyChanged("Select_Channel_Num");
            OnPropertyChanged("Current_Channel_Data");
        }

        /// <summary>
        /// Selects fader Num of the shown bank. When connected the console is told too (DCAs are
        /// not console channels, so they are only selected here).
        /// </summary>
        private void Select_Fader(int Num)
        {
            Channel_Page_ViewModel CPV = Get_Channel_Data(Select_Channel_Type, Num);
            if (CPV == null) return;
            Select_Channel_Num = Num;
            Refresh();
            if (MainViewModel.Is_Connect && !CPV.Is_DAC)
            {
                Send_Datas.SD.Send_Bytes_Change_Channel(CPV.Channel_Local);
            }
        }

        private void Change_Channel(string Num)
        {
            int N;
            if (int.TryParse(Num, out N)) Select_Fader(N);
        }
    }
}
