/*
 * Backs the page that edits the device's DCA groups and mute groups, one group of each at a time.
 * Per-channel flags and names are held in 76-entry collections that the view edits.
 * DCA_Change_Channel and Mute_Change_Group load one group into them, mark it as the only selected
 * group in MainViewModel.VM.Current_Dev and leave editing mode. The Set handlers toggle editing
 * mode and, on leaving it, copy the flags back into the device model before sending or refreshing
 * locally; the Clear handlers ask for confirmation, zero both copies and send.
 * Rest_DCA_MuteGroup_Page refills the group slots from the device and loads group 0 of each.
 */
using static Dm48.Bean.Send_Datas;
using Library_For_All;
using static Library_For_All.Communication_Class;
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;

namespace Dm48.ViewModel
{
    public class DCA_Mute_Group_Page_ViewModel : Ctrl_PropertyChanged
    {
        private MainViewModel MVM { get { return MainViewModel.VM; } }

        public string Current_Channel { get { return _Current_Channel; } set { _Current_Channel= value; OnPropertyChanged("Current_Channel"); } }
        public string Current_Mute { get { return _Current_Mute; } set { _Current_Mute= value; OnPropertyChanged("Current_Mute"); } }
        public ObservableCollection<String> DCA_Channel_Name { get { return _DCA_Channel_Name; } set { _DCA_Channel_Name=value;OnPropertyChanged("DCA_Channel_Name"); } }
        public ObservableCollection<Boolean> DCA_Channel_Select { get { return _DCA_Channel_Select; } set { _DCA_Channel_Select= value; OnPropertyChanged("DCA_Channel_Select"); } }
        public ObservableCollection<Boolean> Mute_Group_Select { get { return _Mute_Group_Select; } set { _Mute_Group_Select = value; OnPropertyChanged("Mute_Group_Select"); } }
        public ObservableCollection<object> DCA_ClassS { get { return _DCA_ClassS; }set { _DCA_ClassS=value;OnPropertyChanged("DCA_ClassS"); } }
        public ObservableCollection<object> Mute_ClassS { get { return _Mute_ClassS; }set { _Mute_ClassS=value;OnPropertyChanged("Mute_ClassS"); } }
        public bool Is_Editor_DCA { get { return _Is_Editor_DCA; }set { _Is_Editor_DCA=value;OnPropertyChanged("Is_Editor_DCA"); } }
        public bool Is_Editor_Mute { get { return _Is_Editor_Mute; }set { _Is_Editor_Mute=value;OnPropertyChanged("Is_Editor_Mute"); } }

        /// <summary>
        /// Indices of the DCA group and the mute group currently loaded into the flag collections;
        /// the Set and Clear handlers write back to these groups.
        /// </summary>
        public int Current_Num = 0;
        public int Current_Mute_Num = 0;
        /// <summary>
        /// Index of the first mute group flagged Is_Select, or 0 when none is; after
        /// Mute_Change_Group(z) it returns z.
        /// </summary>
        public int Mute_Select_Num
        {
            get
            {
                int i = 0;
                for (int j = 0; j < MVM.Current_Dev.Mute_Group_Classes.Count; j++)
                {
                    if (MVM.Current_Dev.Mute_Group_Classes[j].Is_Select)
                    {
                        i = j;
                        break;
                    }
                }
                return i;
            }
        }

        /// <summary>
        /// Same search over DCA_Classes; after DCA_Change_Channel(z) it returns z, and the send
        /// calls use it to pick the group to transmit.
        /// </summary>
        public int DCA_Select_Num
        {
            get
            {
                int i = 0;
                for (int j = 0; j < MVM.Current_Dev.DCA_Classes.Count; j++)
                {
                    if (MVM.Current_Dev.DCA_Classes[j].Is_Select)
                    {
                        i = j;
                        break;
                    }
                }
                return i;
            }
        }


        private ObservableCollection<Boolean> _DCA_Channel_Select = new ObservableCollection<bool>();
        private ObservableCollection<String> _DCA_Channel_Name = new ObservableCollection<string>();
        private ObservableCollection<Boolean> _Mute_Group_Select = new ObservableCollection<bool>();
        private ObservableCollection<object> _DCA_ClassS = new ObservableCollection<object>();
        private ObservableCollection<object> _Mute_ClassS = new ObservableCollection<object>();
        private string _Current_Channel = "";
        private string _Current_Mute = "";
        private bool _Is_Editor_DCA = false;
        private bool _Is_Editor_Mute = false;


        public static DCA_Mute_Group_Page_ViewModel VM = new DCA_Mute_Group_Page_ViewModel();
        /// <summary>
        /// 構造
        /// </summary>
        public DCA_Mute_Group_Page_ViewModel()
        {
            // 16 DCA group slots and 8 mute group slots for the view; Rest_DCA_MuteGroup_Page
            // overwrites them by index.
            for (int i = 0; i < 16; i++)
            {
                this._DCA_ClassS.Add(new object());
                if (i < 8) this._Mute_ClassS.Add(new object());
            }
            for (int i = 0; i < 76; i++)
            {
                     this.DCA_Channel_Select.Add(false);
                this.Mute_Group_Select .Add( false);
                // Default names run from CH01 to CH76, because the format "#00" pads to two digits
                // (i = 0 gives "CH01"); loading a group replaces them with device channel names.
                this.DCA_Channel_Name.Add("CH" + (i + 1).ToString("#00"));
            }
            Messenger.DM_Messenger_Comm.Register("Rest_DCA_MuteGroup_Page", Rest_DCA_MuteGroup_Page);
            Messenger.DM_Messenger_Comm.Register<object>("DCA_Change_Channel", DCA_Change_Channel);
            Messenger.DM_Messenger_Comm.Register<object>("Mute_Change_Group", Mute_Change_Group);
        }
  
        /// <summary>
        /// 變更單群組內容
        /// </summary>
        public void Mute_Change_Group(Object CN)
        {
            // The message payload must be a boxed int; any other type makes this cast throw.
            int z = (int)CN;
               Current_Mute_Num = z;
            Is_Editor_Mute = false;
            for (int i = 0; i < this.MVM.Current_Dev.Mute_Group_Classes.Count; i++)
            {
                this.MVM.Current_Dev.Mute_Group_Classes[i].Is_Select = false;
            }
            this.MVM.Current_Dev.Mute_Group_Classes[z].Is_Select = true;
            // Copies as many flags as group z holds; the view collections have 76 entries, so a
            // group with more would overrun them. Indices past the device's channel count get an
            // empty name.
            for (int i = 0; i < MVM.Current_Dev.Mute_Group_Classes[z].Mute_Group_Data.Count; i++)
            {
                this.Mute_Group_Select[i] = MVM.Current_Dev.Mute_Group_Classes[z].Mute_Group_Data[i];
                this.DCA_Channel_Name[i] = i < MVM.Current_Dev.Channel_DataS.Length ? MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Names : "";

            }
            Current_Mute = MVM.Current_Dev.Mute_Group_Classes[z].Channel_Stand_Names;

        }
    
        /// <summary>
        /// 刷新數據
        /// </summary>
        public void Refresh_Current_Data()
        {
            // Reloads both current groups from the device model, which discards unsaved flag edits
            // and leaves editing mode for both.
            Mute_Change_Group(Current_Mute_Num);
            DCA_Change_Channel(Current_Num);
        }
            /// <summary>
            /// 變更單群組內容
            /// </summary>
            public void DCA_Change_Channel(Object CN)
        {
            int z = (int)CN;
            Is_Editor_DCA = false;
            Current_Num = z;
            for (int i = 0; i < this.MVM.Current_Dev.DCA_Classes.Count; i++)
            {
                this.MVM.Current_Dev.DCA_Classes[i].Is_Select = false;
            }
            this.MVM.Current_Dev.DCA_Classes[z].Is_Select = true;
            // Works like the mute loop: DCA_Group_Data sets how many flags and names are
            // refreshed, and the names go into the same DCA_Channel_Name collection the mute side
            // writes.
            for (int i = 0; i < MVM.Current_Dev.DCA_Classes[z].DCA_Group_Data.Count; i++)
            {
                this.DCA_Channel_Select[i] = MVM.Current_Dev.DCA_Classes[z].DCA_Group_Data[i];
                this.DCA_Channel_Name[i] = i < MVM.Current_Dev.Channel_DataS.Length ? MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Channel_Names : "";
            }
            Current_Channel = MVM.Current_Dev.DCA_Classes[z].Channel_Stand_Names;
        }
        /// <summary>
        /// 刷新數據
        /// </summary>
       public void Rest_DCA_MuteGroup_Page()
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                for (int i = 0; i < DCA_ClassS.Count; i++)
                {
                    // Appid 114 and 127 have 8 DCA groups; their other slots stay empty.
                    DCA_ClassS[i] = i < MVM.Current_Dev.DCA_Classes.Count ? MVM.Current_Dev.DCA_Classes[i] : null;
                }

                // Mute slots are filled without a count check, so the device needs at least 8 mute
                // groups, one per slot.
                for (int i = 0; i < Mute_ClassS.Count; i++)
                {
                    Mute_ClassS[i] = MVM.Current_Dev.Mute_Group_Classes[i];

                }
                // Selecting group 0 of each afterwards loads their flags and names and leaves
                // editing mode.
                DCA_Change_Channel(0);
                Mute_Change_Group(0);
            });
        
    }
        /// <summary>
        /// DCA組設定當前DCA數據
        /// </summary>
        public void DCA_Set_Confirm(object sender,RoutedEventArgs e)
        {
            // The button toggles editing: one press enables editing and the next commits. For
            // example, with Is_Editor_DCA false a press sets it true and does nothing else; the
            // next press sets it false and runs the commit below.
            Is_Editor_DCA = !Is_Editor_DCA;
            if (!Is_Editor_DCA)
            {
                // Send_DCA_Datas sends the group as the device model holds it, so the edited
                // flags are copied in first. Offline the local views are refreshed as well.
                for (int i = 0; i < DCA_Channel_Select.Count; i++)
                {
                    MVM.Current_Dev.DCA_Classes[Current_Num].DCA_Group_Data[i] = DCA_Channel_Select[i];
                }
                if (MainViewModel.Is_Connect)
                {
                    // Sends DCA_Select_Num, which equals Current_Num as long as DCA_Change_Channel
                    // was the last to set the Is_Select flags.
                    SD.Send_DCA_Datas(DCA_Select_Num);
                }
                else
                {
                    GainViewModel.GVM.Current_Channel_Data.Refersh_DCA_Mute();
                    this.MVM.Current_Dev.Refresh_DCA_Mute_Group_To_Channel();
                    
                }

            }
  
        }

        /// <summary>
        /// DCA組清除當前DCA數據
        /// </summary>
        public void DCA_Clear_Confirm(object sender, RoutedEventArgs e)
        {
            // Cancel leaves everything unchanged; OK clears every channel of the current group in
            // both the device model and the view.
            if (MessageBox.Show(LocalizationXamlManager.GetString("Clear_DCA_Group_Warning"), "", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }
            for (int i =0;i< DCA_Channel_Select.Count; i++)
            {
                {
                    MVM.Current_Dev.DCA_Classes[Current_Num].DCA_Group_Data[i] = false;
                    DCA_Channel_Select[i] = false;
                }
            }
            GainViewModel.GVM.Current_Channel_Data.Refersh_DCA_Mute();
            // Unlike DCA_Set_Confirm, this send is made without checking MainViewModel.Is_Connect,
            // and editing mode is left as it was.
            SD.Send_DCA_Datas(DCA_Select_Num);
        }

        /// <summary>
        /// Mute組設定當前數據
        /// </summary>
        public void Mute_Set_Confirm(object sender, RoutedEventArgs e)
        {
            // Same two-press toggle as DCA_Set_Confirm: the commit runs only when editing mode is
            // switched off.
            Is_Editor_Mute = !Is_Editor_Mute;
            if (!Is_Editor_Mute)
            {
                // Send_Mute_Group_Data sends the group as the device model holds it, so all 76
                // edited flags are copied in first; the group data needs at least that many.
                for (int i = 0; i < Mute_Group_Select.Count; i++)
                {
                    MVM.Current_Dev.Mute_Group_Classes[Current_Mute_Num].Mute_Group_Data[i] = Mute_Group_Select[i];
                }
                if (MainViewModel.Is_Connect)
                {
                    SD.Send_Mute_Group_Data(Mute_Select_Num);
                }
                else
                {
                    // Offline, only the current gain channel's DCA and mute display is refreshed.
                    GainViewModel.GVM.Current_Channel_Data.Refersh_DCA_Mute();


                }
            }
        }

        /// <summary>
        /// Mute組清除當前Mute數據
        /// </summary>
        public void Mute_Clear_Confirm(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show(LocalizationXamlManager.GetString("Clear_Mute_Group_Warning"), "", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return;
            }
            // DCA_Channel_Select and Mute_Group_Select both hold 76 entries, so this count covers
            // every mute flag.
            for (int i = 0; i < DCA_Channel_Select.Count; i++)
            {


                {

                    MVM.Current_Dev.Mute_Group_Classes[Current_Mute_Num].Mute_Group_Data[i] = false;
                    Mute_Group_Select[i] = false;
                }
            }
            GainViewModel.GVM.Current_Channel_Data.Refersh_DCA_Mute();
        // Sends the group found by Mute_Select_Num, whether or not a connection is flagged.
        SD.Send_Mute_Group_Data (Mute_Select_Num);
        }
    }
}
