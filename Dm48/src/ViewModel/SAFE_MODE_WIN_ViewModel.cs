/*
 * View model for a safe-mode window whose state lives on MainViewModel.VM.Current_Dev and is
 * reached through the static VM instance. Channel_Collection builds the list of channel names from
 * the device's Appid and SAMPLING_RATE. Data_Num maps the selected Channel_Index back to an index
 * in Safe_Channel_Setup_Datas. The commands and handlers either call SD when
 * MainViewModel.Is_Connect is true or edit the local flag collections directly when it is false.
 * The constructor subscribes All_Operate to the "Safe_Mode_All_Operate" message.
 */
using static Dm48.Bean.Send_Datas;
using Library_For_All;
using static Library_For_All.Communication_Class.Messenger;
using System.Collections.ObjectModel;
using User_Ctrl;

namespace Dm48.ViewModel
{
    public class SAFE_MODE_WIN_ViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// Each construction also registers another messenger handler, so the window is expected to
        /// bind to this one shared instance.
        /// </summary>
        public static SAFE_MODE_WIN_ViewModel VM = new SAFE_MODE_WIN_ViewModel();
        public MainViewModel MVM => MainViewModel.VM;
        /// <summary>
        /// The getter rebuilds the list on every read. If Appid matches none of the cases below, it
        /// returns the last cached list, which starts empty.
        /// </summary>
        public ObservableCollection<string> Channel_Collection
        {
            get
            {
                // For these four Appid values the last data_n channel entries are dropped and
                // Main_CPV's name is appended last. For example, with Appid 114 and 10 entries,
                // indices 0 to 5 plus Main_CPV give 7 names.
                if (MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
                {
                    int data_n = MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127 ? 4 : 2;
                    var result = new ObservableCollection<string>();
                    for (int i = 0; i < MVM.Current_Dev.Channel_DataS.Length - data_n; i++)
                    {
                        result.Add(MVM.Current_Dev.Channel_DataS[i].Channel_Names);
                    }
                    result.Add(MVM.Current_Dev.Main_CPV.Channel_Names);
                    _Channel_Collection = result;
                }
                if (MVM.Current_Dev.Appid == 50)
                {
                    if (MVM.Current_Dev.SAMPLING_RATE == 0)
                    {
                        var result = new ObservableCollection<string>();
                        for (int i = 0; i < MVM.Current_Dev.Channel_DataS.Length - 2; i++)
                        {
                            result.Add(MVM.Current_Dev.Channel_DataS[i].Channel_Names);
                        }
                        result.Add(MVM.Current_Dev.Main_CPV.Channel_Names);
                        _Channel_Collection = result;
                    }
                    else
                    {
                        var result = new ObservableCollection<string>();
                        for (int i = 0; i < MVM.Current_Dev.Channel_DataS.Length - 2; i++)
                        {
                            // When SAMPLING_RATE is nonzero, indices 66 and 67 are left out, so
                            // every later name sits two places earlier in the list than in
                            // Channel_DataS.
                            if (i > 65 && i < 68) continue;
                            result.Add(MVM.Current_Dev.Channel_DataS[i].Channel_Names);
                        }
                        result.Add(MVM.Current_Dev.Main_CPV.Channel_Names);
                        _Channel_Collection = result;
                    }
                }
                return _Channel_Collection;
            }
            set
            {
                OnPropertyChanged("Channel_Collection");
            }
        }
        /// <summary>
        /// The row shown depends on Data_Num, so a change of Channel_Index only reaches the view
        /// after Channel_Select_Change raises this property.
        /// </summary>
        public ObservableCollection<bool> Safe_Channel_Setup_Datas
        {
            get
            {
                return MVM.Current_Dev.Safe_Channel_Setup_Datas[Data_Num];
            }
            set
            {
                MVM.Current_Dev.Safe_Channel_Setup_Datas[Data_Num] = value;
                OnPropertyChanged("Safe_Channel_Setup_Datas");
            }
        }
        public int Data_Num
        {
            get
            {
                int data_num = 0;
                // The last list entry is always Main_CPV, which maps to the last row of
                // Safe_Channel_Setup_Datas, whatever the list's length.
                if (Channel_Index == Channel_Collection.Count - 1)
                {
                    data_num = MVM.Current_Dev.Safe_Channel_Setup_Datas.Count - 1;
                }
                else
                {
                    // This undoes the gap left by the skipped names: with SAMPLING_RATE 1, list
                    // index 66 maps to data index 68.
                    data_num = Channel_Index + (MVM.Current_Dev.SAMPLING_RATE == 1 && Channel_Index >= 66 ? 2 : 0);
                }
                return data_num;
            }
        }
        public ObservableCollection<bool> Safe_Others_Setup_Datas
        {
            get
            {
                return MVM.Current_Dev.Safe_Others_Setup_Datas;
            }
            set
            {
                MVM.Current_Dev.Safe_Others_Setup_Datas = value;
                OnPropertyChanged("Safe_Others_Setup_Datas");
            }
        }
        int _Channel_Index = 0;
        public int Channel_Index
        {
            get
            {
                return _Channel_Index;
            }
            set
            {
                _Channel_Index = value;
                OnPropertyChanged("Channel_Index");
            }
        }
        public bool Safe_Mode_On
        {
            get
            {
                return MVM.Current_Dev.Safe_Mode_On;
            }
            set
            {
                MVM.Current_Dev.Safe_Mode_On = value;
                OnPropertyChanged("Safe_Mode_On");
            }
        }
        public My_Command Channel_Select_Command { get; set; }
        public My_Command<object> Select_Opreate_Command { get; set; }
        public My_Command<object> SAVE_MODE_ON_Opreate_Command { get; set; }
        public SAFE_MODE_WIN_ViewModel()
        {
            Channel_Select_Command = new My_Command(Channel_Select_Change);
            Select_Opreate_Command = new My_Command<object>(Select_Opreate);
            SAVE_MODE_ON_Opreate_Command = new My_Command<object>(SAVE_MODE_ON_Opreate);
            DM_Messenger_Comm.Register<int>("Safe_Mode_All_Operate", All_Operate);
        }
        ObservableCollection<string> _Channel_Collection = new ObservableCollection<string>();
        public void Channel_Select_Change()
        {
            OnPropertyChanged("Safe_Channel_Setup_Datas");
        }
        public void SAVE_MODE_ON_Opreate(object CTag)
        {
            var data = (Button_bool)CTag;
            // With no connection the button's pressed state is set locally from Send_Bool, so it
            // does not wait for a device reply.
            if (!MainViewModel.Is_Connect) data.Is_Press = data.Send_Bool;
            SD.Send_Safe_Mode(Data_Num, data.Send_Bool);
        }
        public void Select_Opreate(object CTag)
        {
            switch ((string)CTag)
            {
                case "0"://All
                    // Offline, the selected channel's row is copied into every row by position.
                    // Each row must be no longer than the selected row, or the indexer throws.
                    if (MainViewModel.Is_Connect) SD.Send_Safe_Mode_All_APPLY(2, Data_Num);
                    else
                    {
                        for (int i = 0; i < MVM.Current_Dev.Safe_Channel_Setup_Datas.Count; i++)
                        {
                            for (int j = 0; j < MVM.Current_Dev.Safe_Channel_Setup_Datas[i].Count; j++)
                            {
                                MVM.Current_Dev.Safe_Channel_Setup_Datas[i][j] = Safe_Channel_Setup_Datas[j];
                            }
                        }
                    }
                    break;
                case "1":
                    // "1" clears every flag and "2" sets every flag, through All_Operate(0) and
                    // All_Operate(1) when offline.
                    if (MainViewModel.Is_Connect) SD.Send_Safe_Mode_All(0);
                    else All_Operate(0);
                    break;
                case "2":
                    if (MainViewModel.Is_Connect) SD.Send_Safe_Mode_All(1);
                    else All_Operate(1);
                    break;
            }
        }
        public void All_Operate(int Opreate)
        {
            // Only 0 and 1 are handled: 0 writes false and 1 writes true into every channel row
            // and into Safe_Others_Setup_Datas. A value of 2 leaves everything unchanged.
            if (Opreate == 2) return;
            for (int i = 0; i < MVM.Current_Dev.Safe_Channel_Setup_Datas.Count; i++)
            {
                for (int j = 0; j < MVM.Current_Dev.Safe_Channel_Setup_Datas[i].Count; j++)
                {
                    MVM.Current_Dev.Safe_Channel_Setup_Datas[i][j] = Opreate == 1;
                }
            }
            for (int i = 0; i < MVM.Current_Dev.Safe_Others_Setup_Datas.Count; i++)
            {
                MVM.Current_Dev.Safe_Others_Setup_Datas[i] = Opreate == 1;
            }
        }
        public void Select_Check_Change(object sender, System.Windows.RoutedEventArgs e)
        {
            Check_Box_V1 cb = (Check_Box_V1)sender;
            // The displayed check state is taken from Send_Is_Check before any connection check,
            // so it updates even when offline.
            cb.Show_Is_Check = cb.Send_Is_Check;
            if (MainViewModel.Is_Connect) SD.Send_Safe_Mode(Data_Num);
        }
    }
}
