using Dm48.UserCtrl;
using Dm48.ViewModel;
using Library_For_All;
using System.Windows;

namespace Dm48.Bean
{
    /// <summary>
    /// One send of a channel strip to a bus, an effect or a matrix (a row of
    /// Channel_Page_ViewModel.Level_DataContent and the DataContext of a BusMixer_Ctrl). Num is the
    /// send number the device uses; CT and Channel_Type_Num name the strip it sends to.
    /// </summary>
    public class Level_Class : Library_For_All.Ctrl_PropertyChanged
    {
        /// <summary>
        /// The strip that sends; null for the placeholders the bus mixer page pads its list with.
        /// </summary>
        public Channel_Page_ViewModel Parent_Channel { get; set; }
        public int Num;
        public Channel_Type CT = Channel_Type.BUS;
        public int Channel_Type_Num = 0;

        private string _Level_Names = "";
        private int _Level_Gain_Num = 0;
        private int _Send_Level_Gain_Num = 0;
        private bool _Level_On = false;
        private bool _Level_POST = false;
        private Visibility _Level_Set_Visibility = Visibility.Collapsed;
        private Visibility _Level_POST_Set_Visibility = Visibility.Collapsed;

        /// <summary>
        /// Value_Change of the bus mixer page's BusMixer_Ctrl_V showing this send.
        /// </summary>
        public My_Command<object> Level_Change_Command { get; set; }

        public Level_Class()
        {
            Level_Change_Command = new My_Command<object>(Level_Change);
        }

        /// <summary>
        /// Name of the destination, e.g. "BUS3" or "FX01".
        /// </summary>
        public string Level_Names
        {
            get { return _Level_Names; }
            set { _Level_Names = value; OnPropertyChanged("Level_Names"); }
        }
        /// <summary>
        /// Send level shown (an index of Const_P.Channel_Gain_STR; 823 is 0 dB).
        /// </summary>
        public int Level_Gain_Num
        {
            get { return _Level_Gain_Num; }
            set
            {
                bool Changed = _Level_Gain_Num != value;
                _Level_Gain_Num = value;
                OnPropertyChanged("Level_Gain_Num");
                if (Changed) Refresh_Bus_Mixer();
            }
        }
        /// <summary>
        /// Send level the control asks for, before the device confirms it.
        /// </summary>
        public int Send_Level_Gain_Num
        {
            get { return _Send_Level_Gain_Num; }
            set { _Send_Level_Gain_Num = value; OnPropertyChanged("Send_Level_Gain_Num"); }
        }
        public bool Level_On
        {
            get { return _Level_On; }
            set
            {
                bool Changed = _Level_On != value;
                _Level_On = value;
                OnPropertyChanged("Level_On");
                if (Changed) Refresh_Bus_Mixer();
            }
        }
        /// <summary>
        /// True when the send is taken after the fader (post), false before it (pre).
        /// </summary>
        public bool Level_POST
        {
            get { return _Level_POST; }
            set
            {
                bool Changed = _Level_POST != value;
                _Level_POST = value;
                OnPropertyChanged("Level_POST");
                OnPropertyChanged("Level_POST_STR");
                if (Changed) Refresh_Bus_Mixer();
            }
        }
        /// <summary>
        /// "Pre" or "Post" in the current language.
        /// </summary>
        public string Level_POST_STR
        {
            get { return Library_For_All.LocalizationXamlManager.GetString(Level_POST ? "Post" : "Pre"); }
        }
        /// <summary>
        /// Whether the send exists on this device and sampling rate; hidden until the strip or the
        /// device shows it, so a row made for a missing send stays hidden.
        /// </summary>
        public Visibility Level_Set_Visibility
        {
            get { return _Level_Set_Visibility; }
            set { _Level_Set_Visibility = value; OnPropertyChanged("Level_Set_Visibility"); }
        }
        /// <summary>
        /// Whether the send has a pre/post choice.
        /// </summary>
        public Visibility Level_POST_Set_Visibility
        {
            get { return _Level_POST_Set_Visibility; }
            set { _Level_POST_Set_Visibility = value; OnPropertyChanged("Level_POST_Set_Visibility"); }
        }
        /// <summary>
        /// The sending strip is the selected channel, so its row is highlighted.
        /// </summary>
        public bool BUS_Select
        {
            get { return Parent_Channel != null && Parent_Channel.Channel_Select; }
        }
        /// <summary>
        /// The destination strip is stereo-linked with its pair.
        /// </summary>
        public bool Is_Link
        {
            get
            {
                if (Parent_Channel == null || Parent_Channel.Parent_Device == null) return false;
                Channel_Page_ViewModel Target = Parent_Channel.Parent_Device.Get_Channel_By_ChannelType_Num(CT, Channel_Type_Num);
                return Target != null && Target.Is_Link;
            }
        }

        public void Refresh_BUS_Select()
        {
            OnPropertyChanged("BUS_Select");
        }
        /// <summary>
        /// Shows the pre/post state and its text again, e.g. after a language change.
        /// </summary>
        public void Refresh_Level_POST()
        {
            OnPropertyChanged("Level_POST");
            OnPropertyChanged("Level_POST_STR");
        }
        public void Refresh_Link()
        {
            OnPropertyChanged("Is_Link");
        }
        /// <summary>
        /// "G" the send level, "O" on/off, "P" pre/post. While connected only the message is sent
        /// and the echo writes the value back; offline the value is set here.
        /// </summary>
        public void Level_Change(object Obj)
        {
            BusMixer_Ctrl_V BusMixer_Ctrl = (BusMixer_Ctrl_V)Obj;
            int ch = Parent_Channel.Channel_Local;
            switch (BusMixer_Ctrl.Bus_Ctrl.Change_Type)
            {
                case "G":
                    if (MainViewModel.Is_Connect)
                        Send_Datas.SD.Send_Level_Gain(ch, Num, BusMixer_Ctrl.Bus_Ctrl.Slider_Ctrl.Send_Num);
                    else
                        Level_Gain_Num = Send_Level_Gain_Num = BusMixer_Ctrl.Bus_Ctrl.Slider_Ctrl.Send_Num;
                    break;
                case "O":
                    if (MainViewModel.Is_Connect)
                        Send_Datas.SD.Send_BUS_Assign(ch, Num, BusMixer_Ctrl.Bus_Ctrl.Is_ON_BTN.Send_Bool);
                    else
                        Level_On = BusMixer_Ctrl.Bus_Ctrl.Is_ON_BTN.Send_Bool;
                    break;
                case "P":
                    if (MainViewModel.Is_Connect)
                        Send_Datas.SD.Send_Level_POST(ch, Num, BusMixer_Ctrl.Bus_Ctrl.Is_Post_BTN.Send_Bool);
                    else
                        Level_POST = BusMixer_Ctrl.Bus_Ctrl.Is_Post_BTN.Send_Bool;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The bus mixer page's "all" buttons depend on every send, so a real change starts its
        /// refresh timer (placeholders without a strip do not).
        /// </summary>
        private void Refresh_Bus_Mixer()
        {
            if (Parent_Channel == null) return;
            if (BusMixer_Page_ViewModel.BMPV.Refresh_ALL_OPERATE_Timer.Enabled == false)
                BusMixer_Page_ViewModel.BMPV.Refresh_ALL_OPERATE_Timer.Start();
        }
    }
}
