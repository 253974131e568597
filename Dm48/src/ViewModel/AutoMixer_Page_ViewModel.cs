/*
 * Holds the bindable state of the automixer page: layout visibilities, activation and duck times,
 * duck depth and threshold, and per-channel input and duck-select collections. The constructor
 * sizes the collections and subscribes to device-type and language messages. Device_Type_Change
 * then picks the layout from MVM.Current_Dev.Appid. The UI event handlers mostly follow one
 * pattern. When MainViewModel.Is_Connect is true, they send the control's requested value through
 * Send_Datas.SD. Otherwise, they copy the requested value into the control's displayed value so
 * the page still reacts offline.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Dm48.Bean;
using static Library_For_All.Communication_Class.Messenger;
using User_Ctrl;

namespace Dm48.ViewModel
{
    /// <summary>
    /// AutoMixer界面的数据
    /// </summary>
    public class AutoMixer_Page_ViewModel : Library_For_All.Ctrl_PropertyChanged
    {
        public Device Parent_Dev { get; set; }       //当前面板类型

        private MainViewModel MVM { get { return MainViewModel.VM; } }
        /// <summary>
        /// 各种可见属性
        /// </summary>
        private Visibility _AUTO_MIX_PAGE_V1 = Visibility.Visible;
        /// <summary>
        /// AUTO_MIX_PAGE_V1 and AUTO_MIX_PAGE_V2 are switched as a pair in Device_Type_Change, so
        /// exactly one layout is visible after a device-type change.
        /// </summary>
        public Visibility AUTO_MIX_PAGE_V1
        {
            get { return _AUTO_MIX_PAGE_V1; }
            set { _AUTO_MIX_PAGE_V1 = value; OnPropertyChanged("AUTO_MIX_PAGE_V1"); }
        }
        private Visibility _AUTO_MIX_PAGE_V2 = Visibility.Collapsed;
        public Visibility AUTO_MIX_PAGE_V2
        {
            get { return _AUTO_MIX_PAGE_V2; }
            set { _AUTO_MIX_PAGE_V2 = value; OnPropertyChanged("AUTO_MIX_PAGE_V2"); }
        }
        private Visibility _Depth_Part_Visibility = Visibility.Collapsed;
        public Visibility Depth_Part_Visibility
        {
            get { return _Depth_Part_Visibility; }
            set { _Depth_Part_Visibility = value; OnPropertyChanged("Depth_Part_Visibility"); }
        }

        /// <summary>
        /// 会议模式的数据
        /// </summary>
        private int _Activation_Time = 2;
        /// <summary>
        /// The setter also raises a change for Activation_Time_STR, because that string is computed
        /// from this value rather than stored. Without it, the displayed text would go stale.
        /// </summary>
        public int Activation_Time
        {
            get { return _Activation_Time; }
            set
            {
                _Activation_Time = value;
                OnPropertyChanged("Activation_Time_STR");
                OnPropertyChanged("Activation_Time");
            }
        }
        private int _DUCK_HOLD_Time = 2;
        public int DUCK_HOLD_Time
        {
            get { return _DUCK_HOLD_Time; }
            set
            {
                _DUCK_HOLD_Time = value;
                OnPropertyChanged("DUCK_HOLD_Time_STR");
                OnPropertyChanged("DUCK_HOLD_Time");
            }
        }
        private int _DUCK_REL_Time = 2;
        public int DUCK_REL_Time
        {
            get { return _DUCK_REL_Time; }
            set
            {
                _DUCK_REL_Time = value;
                OnPropertyChanged("DUCK_REL_Time_STR");
                OnPropertyChanged("DUCK_REL_Time");
            }
        }
        /// <summary>
        /// Each time value is used directly as an index into Const_P.AutoMix_Time_STR. It must stay
        /// within that table's range, or the getter fails when a binding reads it.
        /// </summary>
        public string Activation_Time_STR { get { return Const_P.AutoMix_Time_STR[Activation_Time]; } }
        public string DUCK_HOLD_Time_STR { get { return Const_P.AutoMix_Time_STR[DUCK_HOLD_Time]; } }
        public string DUCK_REL_Time_STR { get { return Const_P.AutoMix_Time_STR[DUCK_REL_Time]; } }
        private string _Activation_Time_STR = Const_P.AutoMix_Time_STR[0];
        private bool _Is_Activation = false;
        public bool Is_Activation
        {
            get { return _Is_Activation; }
            set
            {
                _Is_Activation = value;
                OnPropertyChanged("Is_Activation");
            }
        }

        private int _AUTO_MIX_DUCK_DEPTH = 0;
        public int AUTO_MIX_DUCK_DEPTH
        {
            get { return _AUTO_MIX_DUCK_DEPTH; }
            set { _AUTO_MIX_DUCK_DEPTH = value; OnPropertyChanged("AUTO_MIX_DUCK_DEPTH"); }
        }
        private int _AUTO_MIX_DUCK_THRESHOLD = 0;
        public int AUTO_MIX_DUCK_THRESHOLD
        {
            get { return _AUTO_MIX_DUCK_THRESHOLD; }
            set { _AUTO_MIX_DUCK_THRESHOLD = value; OnPropertyChanged("AUTO_MIX_DUCK_THRESHOLD"); }
        }

        private bool _Is_DUCK_ON = false;
        public bool Is_DUCK_ON
        {
            get { return _Is_DUCK_ON; }
            set
            {
                _Is_DUCK_ON = value;
                OnPropertyChanged("Is_DUCK_ON");
            }
        }

        /// <summary>
        /// The constructor seeds this with 16 entries, one per local input; Local_Input_Change
        /// sends indices 0–15.
        /// </summary>
        private ObservableCollection<bool> _Local_Input = new ObservableCollection<bool>();
        public ObservableCollection<bool> Local_Input
        {
            get { return _Local_Input; }
            set { _Local_Input = value; OnPropertyChanged("Local_Input"); }
        }
        /// <summary>
        /// The constructor seeds 48 entries, and DUCK_Select_Visibility is kept the same length so
        /// the two can be indexed together.
        /// </summary>
        private ObservableCollection<int> _DUCK_Select = new ObservableCollection<int>();
        public ObservableCollection<int> DUCK_Select
        {
            get { return _DUCK_Select; }
            set { _DUCK_Select = value; OnPropertyChanged("DUCK_Select"); }
        }
        private ObservableCollection<Visibility> _DUCK_Select_Visibility = new ObservableCollection<Visibility>();
        public ObservableCollection<Visibility> DUCK_Select_Visibility
        {
            get { return _DUCK_Select_Visibility; }
            set { _DUCK_Select_Visibility = value; OnPropertyChanged("DUCK_Select_Visibility"); }
        }

        /// <summary>
        /// The collections are filled through the backing fields, so no property-changed
        /// notification is raised during construction.
        /// </summary>
        public AutoMixer_Page_ViewModel()
        {
            for (int i = 0; i < 16; i++)
            {
                _Local_Input.Add(false);
            }
            for (int i = 0; i < 48; i++)
            {
                _DUCK_Select.Add(0);
                _DUCK_Select_Visibility.Add(Visibility.Visible);
            }
            // Device_Type_Change reads MVM.Current_Dev, so the current device must already be set
            // when "Device_Type_Change" is sent.
            DM_Messenger_Comm.Register("Device_Type_Change", Device_Type_Change);
            Messenger_Comm.Register("Language_Change", Language_Change);
        }
        /// <summary>
        /// Re-raising Local_Input makes every binding on it re-evaluate, which lets
        /// language-dependent display refresh without the data changing.
        /// </summary>
        void Language_Change()
        {
            OnPropertyChanged("Local_Input");
        }

        /// <summary>
        /// For Appid 50, 93, 94, 114 or 127, the V1 layout is shown. Appid 50 shows all 48 duck
        /// selects and hides the depth section. For example, Appid 93 shows entries 0–23, collapses
        /// 24–47 and shows depth. Any other Appid shows the V2 layout and leaves the duck
        /// visibilities unchanged.
        /// </summary>
        void Device_Type_Change()
        {
            if (MVM.Current_Dev.Appid == 50 || MVM.Current_Dev.Appid == 93||MVM.Current_Dev.Appid == 94|| MVM.Current_Dev.Appid == 114 || MVM.Current_Dev.Appid == 127)
            {
                AUTO_MIX_PAGE_V1 = Visibility.Visible;
                AUTO_MIX_PAGE_V2 = Visibility.Collapsed;

                if (MVM.Current_Dev.Appid == 50)
                {
                    for (int i = 0; i < DUCK_Select_Visibility.Count; i++)
                    {
                        DUCK_Select_Visibility[i] = Visibility.Visible;
                    }
                }
                else
                {
                    for (int i = 0; i < DUCK_Select_Visibility.Count; i++)
                    {
                        DUCK_Select_Visibility[i] = i < 24 ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
                Depth_Part_Visibility = MVM.Current_Dev.Appid == 50 ? Visibility.Collapsed : Visibility.Visible;
            }
            else
            {
                AUTO_MIX_PAGE_V2 = Visibility.Visible;
                AUTO_MIX_PAGE_V1 = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// The button's Tag is a 1-based string; for example, Tag "3" sends input index 2.
        /// </summary>
        public void Local_Input_Change(object sender, RoutedEventArgs e)
        {
            Button_bool Max_Output = (Button_bool)sender;
            if (MainViewModel.Is_Connect)
            {
                int Set = int.Parse((string)Max_Output.Tag);
                Send_Datas.SD.Send_Auto_Mix_Setup(Set - 1, Max_Output.Send_Bool);
            }
            else
            {
                Max_Output.Is_Press = Max_Output.Send_Bool;
            }
        }
        /// <summary>
        /// The handler dispatches on the sender's exact runtime type, building a throwaway instance
        /// only to obtain each type. A control derived from one of these types matches no branch
        /// and does nothing.
        /// </summary>
        public void DUCK_Select_Change(object sender, RoutedEventArgs e)
        {
            if (sender.GetType() == new Combobox_V1().GetType())
            {
                Combobox_V1 Cbx = (Combobox_V1)sender;
                if (MainViewModel.Is_Connect)
                {
                    // Tag is unboxed straight to int, so the combobox's Tag must hold an int, not
                    // a string.
                    Send_Datas.SD.Send_DUCK_Select_Setup((int)Cbx.Tag, Cbx.Send_Num);
                }
                else
                {
                    Cbx.Show_Num = Cbx.Send_Num;
                }
            }
            else if (sender.GetType() == new Nslider_Hor().GetType())
            {
                Nslider_Hor Sli = sender as Nslider_Hor;
                // Tag "H_Time" selects duck parameter 0 and any other tag selects 1, the same
                // codes used for "Hold Time" and "REL. Time" in Textbox_UD_Change. This branch
                // sends whether or not a device is connected.
                if ((string)Sli.Tag == "H_Time")
                {
                    Send_Datas.SD.Send_DUCK_Setup(0, (int)Sli.Change_Value);
                }
                else
                {
                    Send_Datas.SD.Send_DUCK_Setup(1, (int)Sli.Change_Value);
                }
            }
            else if (sender.GetType() == new Button_bool().GetType())
            {
                Button_bool Max_Output = (Button_bool)sender;
                if (MainViewModel.Is_Connect)
                {
                    Send_Datas.SD.Send_DUCK_Setup(Max_Output.Send_Bool);
                }
                else
                {
                    Max_Output.Is_Press = Max_Output.Send_Bool;
                }
            }
        }
        /// <summary>
        /// When connected, the parsed Tag value is sent as-is. Offline, Tag "1" resets all
        /// Local_Input entries to false, and any other value resets all DUCK_Select entries to 0.
        /// </summary>
        public void Auto_Clear_All(object sender, RoutedEventArgs e)
        {
            int ST = int.Parse((string)((Button)sender).Tag);
            if (MainViewModel.Is_Connect)
            {
                Send_Datas.SD.Send_Auto_Mix_Clear_Setup(ST);
            }
            else
            {
                if (ST == 1)
                {
                    for (int i = 0; i < Local_Input.Count; i++)
                    {
                        Local_Input[i] = false;
                    }
                }
                else
                {
                    for (int i = 0; i < DUCK_Select.Count; i++)
                    {
                        DUCK_Select[i] = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Activation is sent through the same call as the local inputs, using index 16, one past
        /// the 0–15 range that Local_Input_Change produces.
        /// </summary>
        public void Activation_Change(object sender, RoutedEventArgs e)
        {
            Button_bool On = (Button_bool)sender;
            if (MainViewModel.Is_Connect)
            {
                Send_Datas.SD.Send_Auto_Mix_Setup(16, On.Send_Bool);
            }
            else
            {
                On.Is_Press = On.Send_Bool;
            }
        }
        /// <summary>
        /// Offline, the slider value goes through the Activation_Time setter, which also refreshes
        /// Activation_Time_STR.
        /// </summary>
        public void Activation_Timer_Change(object sender, RoutedEventArgs e)
        {
            Nslider_Hor TIME = sender as Nslider_Hor;
            if (MainViewModel.Is_Connect)
            {
                Send_Datas.SD.Send_Auto_Mix_Time_Setup((int)TIME.Change_Value);
            }
            else
            {
                Activation_Time = (int)TIME.Change_Value;
            }
        }
        /// <summary>
        /// The button's Tag is parsed as an integer and passed as the page argument, together with
        /// the fixed values 0x07 and 0.
        /// </summary>
        public void Device_Page_Turn(object sender, RoutedEventArgs e)
        {
            int S = int.Parse((string)((Button)sender).Tag);
            Send_Datas.SD.Send_Bytes_Change_Page(0x07, S, 0);
        }
        //数值调节控件的数值变化
        public void Textbox_UD_Change(object sender, RoutedEventArgs e)
        {
            // The control is taken from e.Source rather than sender because, for a routed event,
            // sender is the element the handler is attached to, which may be an ancestor.
            Textbox_UD_V1 U_D = (Textbox_UD_V1)e.Source;
            string S = (string)U_D.Tag;
            if (MainViewModel.Is_Connect)
            {
                // Each tag maps to one send call; the duck tags map to parameter codes 0–3, so
                // "Depth" sends 2. An unrecognized tag sends nothing.
                switch (S)
                {
                    case "AutoMix_Time":
                        Send_Datas.SD.Send_Auto_Mix_Time_Setup(U_D.Send_Num);
                        break;
                    case "Hold Time":
                        Send_Datas.SD.Send_DUCK_Setup(0, U_D.Send_Num);
                        break;
                    case "REL. Time":
                        Send_Datas.SD.Send_DUCK_Setup(1, U_D.Send_Num);
                        break;
                    case "Depth":
                        Send_Datas.SD.Send_DUCK_Setup(2, U_D.Send_Num);
                        break;
                    case "Threshold":
                        Send_Datas.SD.Send_DUCK_Setup(3, U_D.Send_Num);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Offline, copying Send_Num into Show_Num makes the control display the value the
                // user requested.
                U_D.Show_Num = U_D.Send_Num;
            }
        }
    }
}
