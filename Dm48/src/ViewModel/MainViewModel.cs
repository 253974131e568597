/*
 * Main window view model for a mixer controller. When Run_Model is 0 it collects mixers from UDP
 * broadcast replies, and at the end of a 1-second search window it turns them into Device entries
 * in Devices_Collection. It holds the current Device and the page objects that the window places
 * in its frames, and it binds each page to its view model in Updata_Page_DataContext. Bursts of
 * channel, DCA and GEQ values are queued per slot and applied by 20 ms timers that stop themselves
 * after one tick, so only the newest value of each burst reaches the view. A static instance VM, a
 * shared GainViewModel and messenger notifications link it to the other page view models.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows;
using Library_For_All;
using static Library_For_All.Communication_Class;
using Dm48.Bean;
using Dm48.View;

namespace Dm48.ViewModel
{
    /// <summary>
    /// MainViewModel
    /// </summary>
    public partial class MainViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// Static handle to the live instance. InitParam posts Updata_Page_DataContext to the UI
        /// thread so that this field can be set before the page view models read it.
        /// </summary>
        public static MainViewModel VM;
        /// <summary>
        /// True while a mixer is connected: edits are sent to it and its echo updates the view.
        /// False: edits change only the local copy.
        /// </summary>
        public static bool Is_Connect = false;
        /// <summary>
        /// Each page field below is filled once in InitPage and reused, so a page keeps its state
        /// when it leaves a frame and comes back.
        /// </summary>
        Page chPage;
        Page gainPage;
        Page geqPage;
        Page busMixerPage;
        Page roomPage;
        Page meterPage;
        Page Meter_page_V1;
        Page systemPage;
        Page presetPage;
        Page autoMixPage;
        Page digGainPage;
        Page dcaGroupSetPage;


        private System.Timers.Timer TCP_Model_Over_Timer;
        private byte[][] Device_Setting_Byte_Datas;
        private Task Handler_Task;
        private Task Resend_One_Task;
        public int Page_Type;
        private Page allPage;
        private Page midPage;
        private Page botPage;
        private byte[][] Log_Setting_Datas;

        /// <summary>
        /// Backing value for State_State. The setter copies each new value into GainViewModel.GVM.
        /// </summary>
        private int _State_State = 0;
        public int State_State
        {
            get
            {
                return _State_State;
            }
            set
            {
                _State_State = value;
                // The copy into the gain view model is posted to the UI thread, so it lands after
                // this setter returns and after the property-changed event below is raised.
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    (GainViewModel.GVM).State_State = _State_State;
                });

                OnPropertyChanged("State_State");
            }
        }

        private int TCP_Port
        {
            get
            {
                return 7;
            }
        }

        private int Run_Model = 0;
        public int Current_Page_Tag = 0;
        private List<TCP_Comm_Client> TCP_Get_Name_Links = new List<TCP_Comm_Client>();
        private List<byte> Rec_Sort_D = new List<byte>();
        private int Total_Pack_Count = 0;
        private int Patch_Num = 0;
        public int Current_Preset_Num = 0;
        /// <summary>
        /// 20-second limit while loading. If it elapses, Reading_Setting_Timer_Elapsed reports
        /// failure and clears Is_Connect. The start and stop calls for the normal case are not in
        /// this class part.
        /// </summary>
        private System.Timers.Timer Reading_Setting_Timer = new System.Timers.Timer(20000);
        /// <summary>
        /// The four 10 ms timers are hooked to their refresh handlers in InitParam.
        /// </summary>
        private System.Timers.Timer Fre_Timers = new System.Timers.Timer(10);
        private System.Timers.Timer Gain_Timers = new System.Timers.Timer(10);
        private System.Timers.Timer Page_Change_Timers = new System.Timers.Timer(10);
        private System.Timers.Timer Channel_Change_Timers = new System.Timers.Timer(10);
        private byte[] Last_Page_Change_Byte = null;
        private byte[] Last_Channel_Change_Byte = null;
        private List<byte[]> Gain_Byte = new List<byte[]>();
        private List<byte[]> Fre_Byte = new List<byte[]>();
        private GridLength _Device_Search_P_Width = new GridLength(1, GridUnitType.Star);
        /// <summary>
        /// One queue per channel (80) and per DCA group (16); InitParam gives each slot its list.
        /// </summary>
        private List<Gain_Data_Item>[] Channel_Show_Data_Items = new List<Gain_Data_Item>[80];
        private List<Gain_Data_Item>[] DCA_Show_Data_Items = new List<Gain_Data_Item>[16];
        /// <summary>
        /// 20 ms batching timers. Each elapsed handler applies only the newest queued item per
        /// slot, clears the queue and stops its own timer.
        /// </summary>
        private System.Timers.Timer DCA_Show_Last_Data_Timers = new System.Timers.Timer(20);
        private System.Timers.Timer Channel_Show_Last_Data_Timers = new System.Timers.Timer(20);
        private System.Timers.Timer GEQ_Gain_Show_Last_Data_Timers = new System.Timers.Timer(20);
        /// <summary>
        /// One queue per GEQ band of the selected GEQ. Band i is written into Gain_Num[i], so this
        /// list must not have more entries than the selected GEQ has bands.
        /// </summary>
        private List<ObservableCollection<int>> GEQ_Gain_Data_Items = new List<ObservableCollection<int>>();
        /// <summary>
        /// GEQ selection restored after the queued band gains have been applied.
        /// </summary>
        private int Geq_Select_Last = 0;
        private int Current_Device_Channel_Num = 0;

        /// <summary>
        /// Device shown before any mixer is chosen. The 50 is the same value the UDP handler stores
        /// when a reply carries an application ID of zero.
        /// </summary>
        public Device _Current_Dev = new Device(50);
        public Device Current_Dev
        {
            get
            {
                return _Current_Dev;
            }
            set
            {
                _Current_Dev = value;
                OnPropertyChanged("Current_Dev");
            }
        }

        private bool _Refresh_Btn_Enable = true;
        public bool Refresh_Btn_Enable
        {
            get
            {
                return _Refresh_Btn_Enable;
            }
            set
            {
                _Refresh_Btn_Enable = value;
                OnPropertyChanged("Refresh_Btn_Enable");
            }
        }

        public Page MidPage
        {
            get
            {
                return midPage;
            }
            set
            {
                midPage = value;
                OnPropertyChanged("MidPage");
            }
        }

        public Page AllPage
        {
            get
            {
                return allPage;
            }
            set
            {
                allPage = value;
                OnPropertyChanged("AllPage");
            }
        }

        public Page BotPage
        {
            get
            {
                return botPage;
            }
            set
            {
                botPage = value;
                OnPropertyChanged("BotPage");
            }
        }

        private Visibility botVisual = Visibility.Hidden;
        public Visibility BotVisual
        {
            get
            {
                return botVisual;
            }
            set
            {
                botVisual = value;
                OnPropertyChanged("BotVisual");
            }
        }

        private Visibility midVisual = Visibility.Hidden;
        public Visibility MidVisual
        {
            get
            {
                return midVisual;
            }
            set
            {
                midVisual = value;
                OnPropertyChanged("MidVisual");
            }
        }

        private Visibility allVisual = Visibility.Hidden;
        public Visibility AllVisual
        {
            get
            {
                return allVisual;
            }
            set
            {
                allVisual = value;
                OnPropertyChanged("AllVisual");
            }
        }

        private Visibility _Seaching_Border_Visibility = Visibility.Collapsed;
        public Visibility Seaching_Border_Visibility
        {
            get
            {
                return _Seaching_Border_Visibility;
            }
            set
            {
                _Seaching_Border_Visibility = value;
                OnPropertyChanged("Seaching_Border_Visibility");
            }
        }

        private Visibility _Waitting_Visibility = Visibility.Collapsed;
        public Visibility Waitting_Visibility
        {
            get
            {
                return _Waitting_Visibility;
            }
            set
            {
                _Waitting_Visibility = value;
                Messenger.DM_Messenger_Comm.Notify("Waitting_Visibility");
                // True while the overlay is visible. The DM notification above starts the watchdog
                // registered in the constructor.
                Messenger.Messenger_Comm.Notify("Main_Waitting_Visibility", _Waitting_Visibility != Visibility.Collapsed);
                OnPropertyChanged("Waitting_Visibility");
            }
        }

        public GridLength Device_Search_P_Width
        {
            get
            {
                return _Device_Search_P_Width;
            }
            set
            {
                _Device_Search_P_Width = value;
                OnPropertyChanged("Device_Search_P_Width");
            }
        }

        private ObservableCollection<Device> _Devices_Collection = new ObservableCollection<Device>();
        public ObservableCollection<Device> Devices_Collection
        {
            get
            {
                return _Devices_Collection;
            }
            set
            {
                _Devices_Collection = value;
                OnPropertyChanged("Devices_Collection");
            }
        }

        private ObservableCollection<bool> _Page_BTN_Select = new ObservableCollection<bool>();
        public ObservableCollection<bool> Page_BTN_Select
        {
            get
            {
                return _Page_BTN_Select;
            }
            set
            {
                _Page_BTN_Select = value;
                OnPropertyChanged("Page_BTN_Select");
            }
        }

        /// <summary>
        /// -1 means no device in Devices_Collection is selected.
        /// </summary>
        private int _Device_Select_Index = -1;
        public int Device_Select_Index
        {
            get
            {
                return _Device_Select_Index;
            }
            set
            {
                _Device_Select_Index = value;
                OnPropertyChanged("Device_Select_Index");
            }
        }

        public My_Command<object> BtnChangeCommand { get; private set; }
        public My_Command Refresh_Device_Command { get; set; }
        public My_Command Device_Select_Command { get; set; }
        public My_Command Close_Search_Command { get; set; }
        public My_Command Device_Search_Command { get; set; }

        public List<TCP_Model_IP_Class> TCP_Model_IPs = new List<TCP_Model_IP_Class>();

        /// <summary>
        /// Model 0 is the only mode that listens for UDP discovery replies. Any other value leaves
        /// TCP_Model_IPs to be filled from elsewhere.
        /// </summary>
        public MainViewModel(int Model = 0)
        {
            Run_Model = Model;

            InitPage();
            InitParam();
            // Page 0 is shown first, and the first of the ten selection flags below is the one set
            // true to match it.
            ChangeFramePage(0);

            Page_BTN_Select.Add(true);

            for (int tmp = 0; tmp < 9; tmp++)
            {
                Page_BTN_Select.Add(false);
            }
            // The handler is attached once per instance and is not removed anywhere in the code
            // shown.
            if(Run_Model==0)
            {
                Udp_Broadcast.Udp_broadcast.Rec_D_Handler += Udp_broadcast_Data_Handler;
            }


            // The search window is one second. TCP_Get_Name_Over stops the timer, which would
            // otherwise repeat every second because a System.Timers.Timer auto-resets.
            TCP_Model_Over_Timer = new System.Timers.Timer(1000);
            TCP_Model_Over_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TCP_Get_Name_Over);


            Reading_Setting_Timer.Elapsed += Reading_Setting_Timer_Elapsed;
            DCA_Show_Last_Data_Timers.Elapsed += DCA_Show_Last_Data_Timer_Elapsed;
            Channel_Show_Last_Data_Timers.Elapsed += Channel_Show_Last_Data_Timer_Elapsed;

            GEQ_Gain_Show_Last_Data_Timers.Elapsed += GEQ_Gain_Show_Last_Data_Timer_Elapsed;




            // Watchdog for the waiting overlay. It polls every 100 ms, up to 50 times, which is
            // about 5 seconds, and then collapses the overlay whether or not anything else did.
            Messenger.DM_Messenger_Comm.Register("Waitting_Visibility", () =>
            {
                System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    for (int tmp = 0; tmp < 50; tmp++)
                    {
                        Thread.Sleep(100);
                        if (Waitting_Visibility == Visibility.Collapsed)
                        {
                            break;
                        }
                    }
                    Dispatcher_BeginInvoke.Make_Action(() =>
                    {
                        // The backing field is written directly, not through the setter. The
                        // setter would send "Waitting_Visibility" again and start another
                        // watchdog.
                        _Waitting_Visibility = Visibility.Collapsed;
                        OnPropertyChanged("Waitting_Visibility");

                        Console.WriteLine("Waitting_Visibility 2 Collapsed");
                    });
                });
                
            });

        }


        #region Timer 控制函数
        /// <summary>
        /// Runs on a timer thread. For each of the 80 channel queues that holds items, it applies
        /// the last item's gain and color to that channel and empties the queue. If a queue holds
        /// gains 10, 12 and 15, only 15 is shown.
        /// </summary>
        private void Channel_Show_Last_Data_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                for (int tmp = 0; tmp < Channel_Show_Data_Items.Length; tmp++)
                {

                    if (Channel_Show_Data_Items[tmp].Count > 0)
                    {
                        Current_Dev.Get_Channel_Data_By_Dev_Num(tmp).Channel_Show_Gain_Num = Channel_Show_Data_Items[tmp][Channel_Show_Data_Items[tmp].Count - 1].Gain;
                        Current_Dev.Get_Channel_Data_By_Dev_Num(tmp).Channel_Color_Num = Channel_Show_Data_Items[tmp][Channel_Show_Data_Items[tmp].Count - 1].Color_Num;

                        Channel_Show_Data_Items[tmp].Clear();
                    }
                }
            });

            // Stop is called after the UI work is only posted, so this tick is the only one until
            // another part of the code restarts the timer.
            Channel_Show_Last_Data_Timers.Stop();
        }



        /// <summary>
        /// Rebuilds the gain list of the selected GEQ. Each band keeps its current value unless its
        /// queue holds items, in which case it takes the last queued value. The new list replaces
        /// Gain_Num as a whole, then the selection is restored and the GEQ page is refreshed.
        /// </summary>
        private void GEQ_Gain_Show_Last_Data_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {

                // Here the stop happens on the UI thread inside the posted action, unlike the
                // channel and DCA handlers.
                GEQ_Gain_Show_Last_Data_Timers.Stop();
                ObservableCollection<int> Display_GEQ_Collection = new ObservableCollection<int>();
                for (int i = 0; i < Current_Dev.GPVMs[GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index].Gain_Num.Count; i++)
                {
                    Display_GEQ_Collection.Add(Current_Dev.GPVMs[GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index].Gain_Num[i]);
                }
                for (int tmp = 0; tmp < GEQ_Gain_Data_Items.Count; tmp++)
                {
                    if (GEQ_Gain_Data_Items[tmp].Count > 0)
                    {
                        Display_GEQ_Collection[tmp] = GEQ_Gain_Data_Items[tmp][GEQ_Gain_Data_Items[tmp].Count - 1];

                        GEQ_Gain_Data_Items[tmp].Clear();
                    }
                }
                Current_Dev.GPVMs[GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index].Gain_Num = Display_GEQ_Collection;

                Current_Dev.GPVMs[GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index].Set_Current_Select(Geq_Select_Last);
                (GEQ_Page_ViewModel.GEQPVM).GEQ_Select_Value_Change_Refresh();

                // GEQs are paired two by two, and tmp_Num_be is the other member of the selected
                // pair. For index 4: Pair is 2, left is 5 and right is 4, so the partner is 5. For
                // index 5 the partner is 4.
                int Pair = (int)Math.Floor((double)GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index / 2);
                int tmp_Num_Left = Pair * 2 + 1;
                int tmp_Num_Right = Pair * 2;
                int tmp_Num_be = tmp_Num_Left == GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index ? tmp_Num_Right : tmp_Num_Left;

                // When the pair's flag in System_GEQ_Collection_Main is set, the two GEQs are
                // linked, and every band of the partner is overwritten with the selected GEQ's
                // gains.
                if ((Current_Dev.System_GEQ_Collection_Main)[(int)Math.Floor((double)GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index / 2)])
                {
                    for (int tmp = 0; tmp < Current_Dev.GPVMs[GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index].Gain_Num.Count; tmp++)
                    {
                        Current_Dev.GPVMs[tmp_Num_be].Gain_Num[tmp] = Current_Dev.GPVMs[GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index].Gain_Num[tmp];
                    }
                }
            });

        }

        /// <summary>
        /// Same batching as the channel handler, over the 16 DCA groups in
        /// Current_Dev.DCA_Channel_DataS.
        /// </summary>
        private void DCA_Show_Last_Data_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                for (int tmp = 0; tmp < DCA_Show_Data_Items.Length; tmp++)
                {
                    if (DCA_Show_Data_Items[tmp].Count > 0)
                    {
                        Current_Dev.DCA_Channel_DataS[tmp].Channel_Show_Gain_Num = DCA_Show_Data_Items[tmp][DCA_Show_Data_Items[tmp].Count - 1].Gain;
                        Current_Dev.DCA_Channel_DataS[tmp].Channel_Color_Num = DCA_Show_Data_Items[tmp][DCA_Show_Data_Items[tmp].Count - 1].Color_Num;

                        DCA_Show_Data_Items[tmp].Clear();
                    }
                }
            });

            DCA_Show_Last_Data_Timers.Stop();
        }

        #endregion

        private void Reading_Setting_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopped before the message box, because the auto-resetting timer would keep firing
            // every 20 seconds while the box is open.
            Reading_Setting_Timer.Stop();
            // Shown from the timer thread, which blocks that thread until the user closes the box.
            MessageBox.Show("Loading failed,try again please.");
            // The attempt is given up: later edits change only the local copy, and the overlay is
            // hidden through its setter.
            Is_Connect = false;
            Waitting_Visibility = Visibility.Collapsed;
        }


        private void Udp_broadcast_Data_Handler(string IP_Adr, int Port, byte[] Rec_D)
        {
            // At least 44 bytes are needed to read the application ID at offsets 42 and 43.
            if (Rec_D == null || Rec_D.Length < 44) return;

            // The ID is big-endian: bytes 0x01 and 0x2C give 1 × 256 + 44 = 300.
            System.Console.WriteLine("APPID={0}", (Rec_D[42] * 256 + Rec_D[43]).ToString());



            // The duplicate check and the insert both run on the UI thread, so the list is only
            // changed there.
            Dispatcher_BeginInvoke.Make_Action(() =>
            {

                for (int tmp = 0; tmp < TCP_Model_IPs.Count; tmp++) {
                    // An IP already collected in this list is ignored, so repeated broadcasts from
                    // one mixer add one entry.
                    if (TCP_Model_IPs[tmp].IP == IP_Adr) return;
                }
               

                // Only replies with type byte 14 that are long enough to hold the 16 name bytes at
                // offsets 125 to 140 (141 bytes in all) are used. Other replies are dropped.
                if (Rec_D[5] == 14 && Rec_D.Length >= 125 + 16)
                {

                    // Bytes 6 to 11 become six uppercase hex pairs joined by five dashes.
                    string MAC = "";
                    for (int id_tmp = 6, tmp = 0; id_tmp < 12; id_tmp++, tmp++)
                    {
                        string tmp_str = Rec_D[id_tmp].ToString("X2");
                        tmp_str = tmp_str.Length < 2 ? "0" + tmp_str : tmp_str;

                        MAC += (tmp_str + (tmp < 5 ? "-" : ""));
                    }
                   
                    int Ap_ID = Rec_D[42] * 256 + Rec_D[43];

                    // An application ID of zero is stored as 50.
                    if (Ap_ID == 0) Ap_ID = 50;

                    // Device ID, big-endian, from bytes 44 and 45.
                    int Dev_ID = Rec_D[44] * 256 + Rec_D[45];

                    byte[] Name_Byte = new byte[16];
                    for (int tmp = 0; tmp < 16; tmp++)
                    {
                        Name_Byte[tmp] = Rec_D[125 + tmp];
                    }
                  
                    // The 16-byte name field is converted and trimmed, so padding does not show in
                    // the list.
                    string Dev_Name = Byte_Str_Change.BytesToString(Name_Byte, 16).Trim();
                    TCP_Model_IPs.Add(new TCP_Model_IP_Class() { IP = IP_Adr, LAN_MAC = MAC, Name = Dev_Name, Appid = Ap_ID, Devid = Dev_ID });
                }
              
            });
         
        }

        /// <summary>
        /// End of a search period: every mixer announced since the search began that is not yet
        /// listed becomes a Device in Devices_Collection.
        /// </summary>
        private void TCP_Get_Name_Over(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopped first, so that one search yields a single pass.
            TCP_Model_Over_Timer.Stop();
            // TCP_Model_IPs is only changed on the UI thread (see the UDP handler above).
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                foreach (TCP_Model_IP_Class Model_IP in TCP_Model_IPs)
                {
                    // Mixers are matched by IP only, so a listed IP keeps its old name and IDs
                    // even if a newer reply differs.
                    bool Listed = false;
                    foreach (Device Dev in Devices_Collection)
                    {
                        if (Dev.IP_STR == Model_IP.IP) Listed = true;
                    }
                    if (Listed) continue;

                    Device New_Dev = new Device(Model_IP.Appid);
                    New_Dev.Devid = Model_IP.Devid;
                    New_Dev.IP_STR = Model_IP.IP;
                    New_Dev.MAC_STR = Model_IP.LAN_MAC;
                    New_Dev.Device_Name = Model_IP.Name;
                    // Devices found on the network are marked Real.
                    New_Dev.Device_state = Common_enum.Device_State.Real;
                    Devices_Collection.Add(New_Dev);
                }
                // Ends the search state and re-enables the refresh button, which it keeps disabled
                // for the search window.
                Seaching_Border_Visibility = Visibility.Collapsed;
                Refresh_Btn_Enable = true;
            });
        }

        public void InitPage()
        {
            chPage = new ChannelPage();
            gainPage = new GainPage();
            geqPage = new GeqPage();
            busMixerPage = new BusMixerPage();
            roomPage = new CtrlRoomPage();
            // Meter_page_V1 and meterPage are separate page objects, but Updata_Page_DataContext
            // binds both to the same view model.
            Meter_page_V1 = new Meter_Page_V1();
            meterPage = new MeterPage();
            systemPage = new SystemPage();
            presetPage = new PresetPage();
            autoMixPage = new AutoMixPage();
            digGainPage = new DigitalGainPage();
            dcaGroupSetPage = new DcaGroupSetPage();
        }

        /// <summary>
        /// Creates the commands, fills the per-channel and per-DCA display queues, hooks the four
        /// batching timers, registers the messages this class handles and puts the fader bank in
        /// the bottom frame.
        /// </summary>
        private void InitParam()
        {
            // The command parameter is the page position, e.g. the string "3" from a button.
            BtnChangeCommand = new My_Command<object>(p => ChangeFramePage(int.Parse(p.ToString())));
            Refresh_Device_Command = new My_Command(Refresh_Device);
            Device_Select_Command = new My_Command(Select_Device_Change);
            Close_Search_Command = new My_Command(Close_Search);
            Device_Search_Command = new My_Command(Device_Search);

            // Every slot must hold a list before the batching timers fire, because their handlers
            // read Count without a null check.
            for (int i = 0; i < Channel_Show_Data_Items.Length; i++)
            {
                Channel_Show_Data_Items[i] = new List<Gain_Data_Item>();
            }
            for (int i = 0; i < DCA_Show_Data_Items.Length; i++)
            {
                DCA_Show_Data_Items[i] = new List<Gain_Data_Item>();
            }

            // Handlers for the four 10 ms timers. Starting and stopping them happens outside the
            // code shown here.
            Fre_Timers.Elapsed += Fre_Refresh;
            Gain_Timers.Elapsed += Gain_Refresh;
            Page_Change_Timers.Elapsed += Page_Change_Timers_Event;
            Channel_Change_Timers.Elapsed += Channel_Change_Timers_Event;

            // Handlers registered for messages that other view models send.
            Messenger.DM_Messenger_Comm.Register("Clear_Mute", Clear_Mute);
            Messenger.DM_Messenger_Comm.Register("Change_Sample_Rate", Change_Sample_Rate);
            Messenger.Messenger_Comm.Register("Language_Change", Language_Change);
            // The channel page follows the selected channel (fader select, console channel change, bank change).
            GainViewModel.GVM.PropertyChanged += (s, e) => { if (e.PropertyName == "Current_Channel_Data") Change_Channel_Page_DataContext(); };

            // The fader bank sits in the bottom frame from the start.
            BotPage = gainPage;
            // Posted to the UI thread, so it runs after the caller has stored this instance in VM,
            // which the page view models read.
            Dispatcher_BeginInvoke.Make_Action(Updata_Page_DataContext);
        }

        /// <summary>
        /// Gives every page its view model and tells the page view models that read the device
        /// to rebind to Current_Dev. Called whenever Current_Dev is replaced.
        /// </summary>
        public void Updata_Page_DataContext()
        {
            // The gain view model is refreshed before the channel page is bound, because the
            // channel page follows its Current_Channel_Data.
            gainPage.DataContext = GainViewModel.GVM;
            GainViewModel.GVM.Refresh();
            Change_Channel_Page_DataContext();
            geqPage.DataContext = GEQ_Page_ViewModel.GEQPVM;
            busMixerPage.DataContext = BusMixer_Page_ViewModel.BMPV;
            roomPage.DataContext = Ctrl_Room_ViewModel.CRVM;
            meterPage.DataContext = Meter_Page_ViewModel_V1.VM;
            Meter_page_V1.DataContext = Meter_Page_ViewModel_V1.VM;
            systemPage.DataContext = System_ViewModel.VM;
            presetPage.DataContext = Preset_Page_ViewModel.PPVM;
            // The auto-mixer view model belongs to the device, so it changes with Current_Dev.
            autoMixPage.DataContext = Current_Dev.AMPVN;
            digGainPage.DataContext = Digital_Page_ViewModel.DPVM;
            dcaGroupSetPage.DataContext = DCA_Mute_Group_Page_ViewModel.VM;

            // The reset messages are sent only after every DataContext above has been assigned, so
            // their handlers see the new bindings.
            Messenger.DM_Messenger_Comm.Notify("Rest_GEQ_Page");
            Messenger.DM_Messenger_Comm.Notify("Rest_BUSMixer_Page");
            Messenger.DM_Messenger_Comm.Notify("Rest_Ctrl_Room_Page");
            Messenger.DM_Messenger_Comm.Notify("Rest_Meter_Page_V1");
            Messenger.DM_Messenger_Comm.Notify("Rest_Digital_Page");
            Messenger.DM_Messenger_Comm.Notify("Rest_DCA_MuteGroup_Page");
            Messenger.DM_Messenger_Comm.Notify("Effect_Refresh");
        }
    }
}
