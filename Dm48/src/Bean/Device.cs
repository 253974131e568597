using Dm48.ViewModel;
using Library_For_All;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Dm48.Bean
{
    /// <summary>
    /// One mixer: its identity, every channel strip, the DCA and mute groups, effects, GEQ, patch,
    /// user layers, safe mode and the system settings. The settings dump decoders in MainViewModel
    /// fill it, the pages read and edit it.
    /// Channel layout by Appid (the index in Channel_DataS is the device channel number):
    /// 50 (DM36): 0-47 inputs, 48-63 BUS1-16, 64-67 FX1-4, 68-75 MTX1-8, main 129 and TB/OSC 128 (the device numbers them so).
    /// 93, 94, 114, 127 (IED): 0-23 inputs, 24-25 FX1-2, 26-33 BUS1-8, 34-39 MTX1-6, 40 main,
    /// 41 TB/OSC; 114 and 127 add OTG (42) and BT (43).
    /// </summary>
    public class Device : Ctrl_PropertyChanged
    {
        #region Identity
        private int _Appid = 50;
        private int _Devid = 0;
        private string _IP_STR = "";
        private string _MAC_STR = "";
        private string _Device_Name = "";
        private Common_enum.Device_State _Device_state = Common_enum.Device_State.Virtual;

        /// <summary>
        /// Model id; fixed at construction because the channel layout is built from it.
        /// </summary>
        public int Appid
        {
            get { return _Appid; }
        }
        public int Devid
        {
            get { return _Devid; }
            set { _Devid = value; OnPropertyChanged("Devid"); }
        }
        public string IP_STR
        {
            get { return _IP_STR; }
            set { _IP_STR = value; OnPropertyChanged("IP_STR"); }
        }
        public string MAC_STR
        {
            get { return _MAC_STR; }
            set { _MAC_STR = value; OnPropertyChanged("MAC_STR"); }
        }
        public string Device_Name
        {
            get { return _Device_Name; }
            set { _Device_Name = value; OnPropertyChanged("Device_Name"); }
        }
        public Common_enum.Device_State Device_state
        {
            get { return _Device_state; }
            set { _Device_state = value; OnPropertyChanged("Device_state"); }
        }
        /// <summary>
        /// True for the 24-channel models (93, 94, 114, 127); every other Appid uses the DM36
        /// (Appid 50) layout.
        /// </summary>
        private bool Is_IED
        {
            get { return _Appid == 93 || _Appid == 94 || _Appid == 114 || _Appid == 127; }
        }
        #endregion

        #region Channels
        /// <summary>
        /// Every channel strip of the device, main and TB/OSC included; see the class comment for
        /// the order.
        /// </summary>
        public Channel_Page_ViewModel[] Channel_DataS { get; set; }
        /// <summary>
        /// One strip per DCA group (16, or 8 on Appid 114 and 127); Channel_Local is the DCA index.
        /// Same length as DCA_Classes.
        /// </summary>
        public Channel_Page_ViewModel[] DCA_Channel_DataS;
        /// <summary>
        /// Device channel number of the main strip.
        /// </summary>
        public int Main_Channel_Num;
        /// <summary>
        /// Device channel number of the TB/OSC strip.
        /// </summary>
        public int TBOSC_Channel_Num;
        public Channel_Page_ViewModel Main_CPV
        {
            get { return Get_Channel_Data_By_Dev_Num(Main_Channel_Num); }
        }
        public Channel_Page_ViewModel TB_CPV
        {
            get { return Get_Channel_Data_By_Dev_Num(TBOSC_Channel_Num); }
        }
        #endregion

        #region Groups, effects, GEQ, patch, layers
        public ObservableCollection<DCA_Class> DCA_Classes { get; set; } = new ObservableCollection<DCA_Class>();
        /// <summary>
        /// The 8 mute groups.
        /// </summary>
        public ObservableCollection<Mute_Group_Class> Mute_Group_Classes { get; set; } = new ObservableCollection<Mute_Group_Class>();
        /// <summary>
        /// Selected effect type per effect unit (4 on Appid 50, 2 on the 24-channel models).
        /// </summary>
        public ObservableCollection<int> Effect_Selects { get; set; } = new ObservableCollection<int>();
        public ObservableCollection<Effect_Channel_Class> Effect_Channel_Classes { get; set; } = new ObservableCollection<Effect_Channel_Class>();
        /// <summary>
        /// The graphic EQs (8, or 4 on Appid 114 and 127), 31 bands each.
        /// </summary>
        public GEQ_Gain_Page_ViewModel[] GPVMs;
        /// <summary>
        /// One flag per GEQ pair (0-1, 2-3, ...): when set, editing one side copies its bands to
        /// the other.
        /// </summary>
        public ObservableCollection<bool> System_GEQ_Collection_Main { get; set; } = new ObservableCollection<bool>();
        private int _OUTPUT_GEQ1_2 = 0;
        private int _OUTPUT_GEQ3_4 = 1;
        private int _OUTPUT_GEQ5_6 = 2;
        private int _OUTPUT_GEQ7_8 = 3;
        /// <summary>
        /// Output pair each GEQ pair is inserted on (see GEQ_Page_ViewModel.GEQ_Assign: on Appid
        /// 50, 0-7 bus pairs, 8-11 matrix pairs, 12 main; otherwise 0-3 bus pairs, 4 main, 5 and up
        /// matrix pairs). They start on the first four bus pairs.
        /// </summary>
        public int OUTPUT_GEQ1_2 { get { return _OUTPUT_GEQ1_2; } set { _OUTPUT_GEQ1_2 = value; OnPropertyChanged("OUTPUT_GEQ1_2"); } }
        public int OUTPUT_GEQ3_4 { get { return _OUTPUT_GEQ3_4; } set { _OUTPUT_GEQ3_4 = value; OnPropertyChanged("OUTPUT_GEQ3_4"); } }
        public int OUTPUT_GEQ5_6 { get { return _OUTPUT_GEQ5_6; } set { _OUTPUT_GEQ5_6 = value; OnPropertyChanged("OUTPUT_GEQ5_6"); } }
        public int OUTPUT_GEQ7_8 { get { return _OUTPUT_GEQ7_8; } set { _OUTPUT_GEQ7_8 = value; OnPropertyChanged("OUTPUT_GEQ7_8"); } }
        /// <summary>
        /// The six patch pages in Patch_Release order: 0 channel inputs (49 slots, the last is the
        /// TB/OSC input: slot 48 on Appid 50, slot 24 on the 24-channel models), 1 output pairs,
        /// 2 debug (18), 3 DSP in (32), 4 DSP out (32), 5 card out (32). The page number is also the
        /// PATCH_STRS list index and the first part of each Type_Num.
        /// </summary>
        public ObservableCollection<PATCH_Class>[] PATCH_Datas = new ObservableCollection<PATCH_Class>[6];
        /// <summary>
        /// True when the TB/OSC input patch is set to its last entry, "OFF".
        /// </summary>
        public bool Is_Patch_OFF
        {
            get
            {
                int slot = Is_IED ? 24 : 48;
                return PATCH_Datas[0][slot].Is_Patch_OFF;
            }
        }
        /// <summary>
        /// Four user layers of 16 fader slots; each slot holds a device channel number, -1 for an
        /// empty slot.
        /// </summary>
        public int[][] User_Layer = new int[4][];
        #endregion

        #region Safe mode
        private ObservableCollection<bool> _Safe_Others_Setup_Datas = new ObservableCollection<bool>();
        private bool _Safe_Mode_On = false;
        /// <summary>
        /// Eleven safe flags per channel row; the last row is the main channel.
        /// </summary>
        public List<ObservableCollection<bool>> Safe_Channel_Setup_Datas = new List<ObservableCollection<bool>>();
        /// <summary>
        /// The nine global safe flags.
        /// </summary>
        public ObservableCollection<bool> Safe_Others_Setup_Datas
        {
            get { return _Safe_Others_Setup_Datas; }
            set { _Safe_Others_Setup_Datas = value; OnPropertyChanged("Safe_Others_Setup_Datas"); }
        }
        public bool Safe_Mode_On
        {
            get { return _Safe_Mode_On; }
            set { _Safe_Mode_On = value; OnPropertyChanged("Safe_Mode_On"); }
        }
        #endregion

        #region System
        private int _SAMPLING_RATE = 0;
        private string _CARD_TYPE = "";
        private int _PEAK_HOLD = 0;
        private string _MAC_ADDRESS = "";
        private bool _MAIN_SOLO_AUTO = false;
        private int _Customer = 0;
        private bool _Is_Talk_BackDimmer = false;
        private int _Talk_BackDimmer = 0;
        private string _VERSION = "V 0.0.0";
        private bool _Multi_Channel_Solo = false;
        private bool _Meter_Pre_Post_Input = false;
        private bool _Meter_Pre_Post_Output = false;
        private int _Monitor_Gain = 0;
        private string _MP3_VERSION = "";
        private int _REMOTE_CTRL = 0;
        private int _IP_Mode = 0;
        private bool _Is_Talk_Back = false;
        private bool _Is_Exist_Solo = false;
        private bool _Is_Exist_Mute = false;
        /// <summary>
        /// Solo mode shared by every strip (their Solo_PFL reads and writes it directly).
        /// </summary>
        public bool _Solo_PFL = false;

        /// <summary>
        /// 0 is the base rate; any other value the high rate (fewer effects, see the 96K tables).
        /// </summary>
        public int SAMPLING_RATE { get { return _SAMPLING_RATE; } set { _SAMPLING_RATE = value; OnPropertyChanged("SAMPLING_RATE"); } }
        /// <summary>
        /// Name of the installed card, one of Const_P.CARD_TYPE_STR.
        /// </summary>
        public string CARD_TYPE { get { return _CARD_TYPE; } set { _CARD_TYPE = value; OnPropertyChanged("CARD_TYPE"); } }
        public int PEAK_HOLD { get { return _PEAK_HOLD; } set { _PEAK_HOLD = value; OnPropertyChanged("PEAK_HOLD"); } }
        /// <summary>
        /// The device's own MAC address as reported in the system block ("AA-BB-CC-DD-EE-FF").
        /// </summary>
        public string MAC_ADDRESS { get { return _MAC_ADDRESS; } set { _MAC_ADDRESS = value; OnPropertyChanged("MAC_ADDRESS"); } }
        public bool MAIN_SOLO_AUTO { get { return _MAIN_SOLO_AUTO; } set { _MAIN_SOLO_AUTO = value; OnPropertyChanged("MAIN_SOLO_AUTO"); } }
        /// <summary>
        /// Customer variant; 7 shows the EQ HL button on the strips, so they are refreshed when it
        /// changes.
        /// </summary>
        public int Customer
        {
            get { return _Customer; }
            set
            {
                _Customer = value;
                OnPropertyChanged("Customer");
                foreach (var item in Channel_DataS) item.Refresh_EQ_HL_ON_BTN_Visibility();
            }
        }
        public bool Is_Talk_BackDimmer { get { return _Is_Talk_BackDimmer; } set { _Is_Talk_BackDimmer = value; OnPropertyChanged("Is_Talk_BackDimmer"); } }
        public int Talk_BackDimmer { get { return _Talk_BackDimmer; } set { _Talk_BackDimmer = value; OnPropertyChanged("Talk_BackDimmer"); } }
        /// <summary>
        /// Firmware version as "V x.y.z".
        /// </summary>
        public string VERSION { get { return _VERSION; } set { _VERSION = value; OnPropertyChanged("VERSION"); } }
        public bool Multi_Channel_Solo { get { return _Multi_Channel_Solo; } set { _Multi_Channel_Solo = value; OnPropertyChanged("Multi_Channel_Solo"); } }
        public bool Meter_Pre_Post_Input { get { return _Meter_Pre_Post_Input; } set { _Meter_Pre_Post_Input = value; OnPropertyChanged("Meter_Pre_Post_Input"); } }
        public bool Meter_Pre_Post_Output { get { return _Meter_Pre_Post_Output; } set { _Meter_Pre_Post_Output = value; OnPropertyChanged("Meter_Pre_Post_Output"); } }
        public int Monitor_Gain { get { return _Monitor_Gain; } set { _Monitor_Gain = value; OnPropertyChanged("Monitor_Gain"); } }
        public string MP3_VERSION { get { return _MP3_VERSION; } set { _MP3_VERSION = value; OnPropertyChanged("MP3_VERSION"); } }
        /// <summary>
        /// Remote control bits (bit0 RS232, bit1 IP).
        /// </summary>
        public int REMOTE_CTRL { get { return _REMOTE_CTRL; } set { _REMOTE_CTRL = value; OnPropertyChanged("REMOTE_CTRL"); } }
        public int IP_Mode { get { return _IP_Mode; } set { _IP_Mode = value; OnPropertyChanged("IP_Mode"); } }
        /// <summary>
        /// Talkback on; the TB/OSC strip's mute shows the opposite.
        /// </summary>
        public bool Is_Talk_Back { get { return _Is_Talk_Back; } set { _Is_Talk_Back = value; OnPropertyChanged("Is_Talk_Back"); } }
        /// <summary>
        /// Writing it refreshes the PFL display of every strip.
        /// </summary>
        public bool Solo_PFL
        {
            get { return _Solo_PFL; }
            set { _Solo_PFL = value; Refersh_Solo_PFL(); }
        }
        /// <summary>
        /// True while any strip or DCA is soloed (kept by Refersh_Is_Exist_Solo).
        /// </summary>
        public bool Is_Exist_Solo { get { return _Is_Exist_Solo; } set { _Is_Exist_Solo = value; OnPropertyChanged("Is_Exist_Solo"); } }
        /// <summary>
        /// True while any strip or DCA is muted (kept by Refersh_Is_Exist_Mute).
        /// </summary>
        public bool Is_Exist_Mute { get { return _Is_Exist_Mute; } set { _Is_Exist_Mute = value; OnPropertyChanged("Is_Exist_Mute"); } }
        /// <summary>
        /// Panel setup values (7); index 0 is "select on fader move", index 4 the link mode.
        /// </summary>
        public ObservableCollection<int> Panel_SETUP_Dates { get; set; } = new ObservableCollection<int>();
        /// <summary>
        /// User setup values (13).
        /// </summary>
        public ObservableCollection<int> USER_SETUP_Dates { get; set; } = new ObservableCollection<int>();
        /// <summary>
        /// Audio setup values: 12 on Appid 50, the first 7 on the other models.
        /// </summary>
        public ObservableCollection<int> Audio_Data { get; set; } = new ObservableCollection<int>();
        /// <summary>
        /// Function (KEY_ITEM) and target (KEY_DES) of the 16 user keys.
        /// </summary>
        public ObservableCollection<int> KEY_ITEM { get; set; } = new ObservableCollection<int>();
        public ObservableCollection<int> KEY_DES { get; set; } = new ObservableCollection<int>();
        /// <summary>
        /// Start-up state of the 16 user keys, shown on the system page.
        /// </summary>
        public ObservableCollection<bool> User_Key_Startup { get; set; } = new ObservableCollection<bool>();
        public ObservableCollection<Visibility> User_Key_Startup_Visibility { get; set; } = new ObservableCollection<Visibility>();
        /// <summary>
        /// Device-level meters of the meter pages (CMD_METER): levels TB, OSC, L, R; gain
        /// reduction L, R; gate L, R.
        /// </summary>
        public ObservableCollection<int> Another_Meter { get; set; } = new ObservableCollection<int> { 0, 0, 0, 0 };
        public ObservableCollection<int> GR_Another_Meter { get; set; } = new ObservableCollection<int> { 0, 0 };
        public ObservableCollection<bool> MainLR_Gate_On { get; set; } = new ObservableCollection<bool> { false, false };
        /// <summary>
        /// Auto-mixer and ducker settings of this device.
        /// </summary>
        public AutoMixer_Page_ViewModel AMPVN { get; set; }
        #endregion

        public Device(int appid)
        {
            _Appid = appid;
            if (Is_IED)
                Build_IED_Channels();
            else
                Build_DM36_Channels();

            // DCA strips and their group tables, the same length.
            int DCA_Count = (_Appid == 114 || _Appid == 127) ? 8 : 16;
            DCA_Channel_DataS = new Channel_Page_ViewModel[DCA_Count];
            for (int i = 0; i < DCA_Count; i++)
            {
                Channel_Page_ViewModel DCA = New_Channel(i, Channel_Type.Normal, i + 1, "DCA" + (i + 1));
                DCA.Is_DAC = true;
                DCA.Channel_Color_Num = 0;
                DCA.PREAMP_Visibility = DCA.Phase_Visibility = DCA.DC48V_Path_Visibility = Visibility.Collapsed;
                DCA.PAN_Visibility = DCA.Link_Visibility = DCA.EQ_Visibility = DCA.Gate_Visibility = Visibility.Collapsed;
                DCA.COMP_Gate_Visibility = DCA.Delay_Visibility = DCA.FBC_Exist = DCA.INS_Exist = Visibility.Collapsed;
                DCA.PATCH_Visibility = DCA.Send_Level_Part_Visibility = DCA.DCA_Mute_Group_Visibility = Visibility.Collapsed;
                DCA_Channel_DataS[i] = DCA;
                DCA_Classes.Add(new DCA_Class { Parent = this, Num = i });
            }

            for (int i = 0; i < 8; i++)
            {
                Mute_Group_Classes.Add(new Mute_Group_Class { Parent = this, Num = i, Channel_Stand_Names = "MUTE" + (i + 1), Channel_Names = "MUTE" + (i + 1) });
            }

            int FX_Count = Is_IED ? 2 : 4;
            for (int i = 0; i < FX_Count; i++)
            {
                Effect_Selects.Add(0);
                Effect_Channel_Classes.Add(new Effect_Channel_Class { C_Num = i });
            }

            int GEQ_Count = (_Appid == 114 || _Appid == 127) ? 4 : 8;
            GPVMs = new GEQ_Gain_Page_ViewModel[GEQ_Count];
            for (int i = 0; i < GEQ_Count; i++)
            {
                GPVMs[i] = new GEQ_Gain_Page_ViewModel();
            }
            for (int i = 0; i < GEQ_Count / 2; i++)
            {
                System_GEQ_Collection_Main.Add(false);
            }

            Build_PATCH();

            for (int i = 0; i < 4; i++)
            {
                User_Layer[i] = Enumerable.Repeat(-1, 16).ToArray();
            }

            // One safe row per channel listed on the safe mode page, plus the main channel last.
            int Safe_Rows = (Is_IED ? 40 : 76) + 1;
            for (int i = 0; i < Safe_Rows; i++)
            {
                Safe_Channel_Setup_Datas.Add(new ObservableCollection<bool>(Enumerable.Repeat(false, 11)));
            }
            for (int i = 0; i < 9; i++)
            {
                _Safe_Others_Setup_Datas.Add(false);
            }

            for (int i = 0; i < 7; i++) Panel_SETUP_Dates.Add(0);
            for (int i = 0; i < 13; i++) USER_SETUP_Dates.Add(0);
            for (int i = 0; i < 12; i++) Audio_Data.Add(0);
            for (int i = 0; i < 16; i++)
            {
                KEY_ITEM.Add(0);
                KEY_DES.Add(0);
                User_Key_Startup.Add(false);
                User_Key_Startup_Visibility.Add(Visibility.Visible);
            }

            AMPVN = new AutoMixer_Page_ViewModel { Parent_Dev = this };
        }

        #region Build
        /// <summary>
        /// Makes one strip attached to this device; Parent_Device is set first because most
        /// property setters read it.
        /// </summary>
        private Channel_Page_ViewModel New_Channel(int Dev_Num, Channel_Type CT, int Type_Num, string Name)
        {
            Channel_Page_ViewModel CPV = new Channel_Page_ViewModel();
            CPV.Parent_Device = this;
            CPV.Channel_Local = Dev_Num;
            CPV.CT = CT;
            CPV.Channel_Type_Num = Type_Num;
            CPV.Is_TBOSC = CT == Channel_Type.TBOSC;
            CPV.Channel_Stand_Names = Name;
            CPV.Channel_Names = Name;
            if (CT == Channel_Type.FX)
            {
                CPV.Effect_Num = Type_Num - 1;
                CPV.Channel_Stand_Names_FX = Name;
                CPV.Channel_Names_FX = Name;
                CPV.Effect_Page_Visibility = Visibility.Visible;
            }
            if (CT != Channel_Type.Normal && CT != Channel_Type.TBOSC)
            {
                // Only inputs (and the TB/OSC input) have a preamp, phase and phantom power.
                CPV.PREAMP_Visibility = Visibility.Collapsed;
                CPV.Phase_Visibility = Visibility.Collapsed;
                CPV.DC48V_Path_Visibility = Visibility.Collapsed;
            }
            if (CT == Channel_Type.TBOSC)
            {
                CPV.Oscillator_Visibility = Visibility.Visible;
                if (Is_IED)
                    CPV.Assign_OSC_Set_Visibility_24_12 = Visibility.Visible;
                else
                    CPV.Assign_OSC_Set_Visibility = Visibility.Visible;
            }
            if (CT == Channel_Type.TBOSC || CT == Channel_Type.FX || CT == Channel_Type.MAIN || CT == Channel_Type.OTG || CT == Channel_Type.BT)
            {
                // These strips can never be linked (Is_Link forces it off for TB/OSC and FX).
                CPV.Link_Visibility = Visibility.Collapsed;
            }
            if (CT == Channel_Type.MAIN)
            {
                CPV.Is_Main_Visibility = Visibility.Collapsed;
                CPV.BUS_Is_Main_Visibility = Visibility.Collapsed;
            }
            return CPV;
        }

        /// <summary>
        /// Sets name, type and number of one send row.
        /// </summary>
        private static void Set_Level(Channel_Page_ViewModel CPV, int Num, Channel_Type CT, int Type_Num, string Name)
        {
            Level_Class LC = CPV.Get_Level_DataContent_by_Num(Num);
            if (LC.Parent_Channel == null)
            {
                // The row does not exist yet: add it.
                LC = new Level_Class { Parent_Channel = CPV, Num = Num };
                CPV.Level_DataContent.Add(LC);
            }
            LC.CT = CT;
            LC.Channel_Type_Num = Type_Num;
            LC.Level_Names = Name;
        }

        /// <summary>
        /// Shows the send rows From to To of a strip (with their pre/post choice when Pre_Post)
        /// and hides every other row, since the strip has no such send.
        /// </summary>
        private static void Show_Levels(Channel_Page_ViewModel CPV, int From, int To, bool Pre_Post)
        {
            foreach (Level_Class LC in CPV.Level_DataContent)
            {
                bool Show = LC.Num >= From && LC.Num <= To;
                LC.Level_Set_Visibility = Show ? Visibility.Visible : Visibility.Collapsed;
                LC.Level_POST_Set_Visibility = Show && Pre_Post ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Appid 50: 48 inputs, 16 buses, 4 effects returns, 8 matrices, main and TB/OSC.
        /// Send rows 0-15 go to BUS1-16 and 16-19 to FX1-4 (as the strip builds them); 20-27 go to
        /// MTX1-8 and, on the main strip only, 28-35 carry the right side of MTX1-8. The TB/OSC
        /// strip uses rows 0-15 and 20-27 as its output assigns (Level_On).
        /// </summary>
        private void Build_DM36_Channels()
        {
            Main_Channel_Num = 129;
            TBOSC_Channel_Num = 128;
            List<Channel_Page_ViewModel> L = new List<Channel_Page_ViewModel>();
            for (int i = 0; i < 48; i++) L.Add(New_Channel(i, Channel_Type.Normal, i + 1, "CH" + (i + 1)));
            for (int i = 0; i < 16; i++) L.Add(New_Channel(48 + i, Channel_Type.BUS, i + 1, "BUS" + (i + 1)));
            for (int i = 0; i < 4; i++) L.Add(New_Channel(64 + i, Channel_Type.FX, i + 1, "FX" + (i + 1)));
            for (int i = 0; i < 8; i++) L.Add(New_Channel(68 + i, Channel_Type.MTX, i + 1, "MTX" + (i + 1)));
            L.Add(New_Channel(Main_Channel_Num, Channel_Type.MAIN, 1, "MAIN"));
            L.Add(New_Channel(TBOSC_Channel_Num, Channel_Type.TBOSC, 1, "TB/OSC"));
            Channel_DataS = L.ToArray();

            foreach (var CPV in Channel_DataS)
            {
                for (int i = 0; i < 8; i++)
                {
                    Set_Level(CPV, 20 + i, Channel_Type.MTX, i + 1, "MTX" + (i + 1));
                    if (CPV.CT == Channel_Type.MAIN)
                        Set_Level(CPV, 28 + i, Channel_Type.MTX, i + 1, "MTX" + (i + 1));
                }
                // Inputs send to the buses and effects, effects returns to the buses, buses and
                // main to the matrices; only bus and effects sends have a pre/post choice.
                if (CPV.CT == Channel_Type.Normal) Show_Levels(CPV, 0, 19, true);
                else if (CPV.CT == Channel_Type.FX) Show_Levels(CPV, 0, 15, true);
                else if (CPV.CT == Channel_Type.BUS) Show_Levels(CPV, 20, 27, false);
                else if (CPV.CT == Channel_Type.MAIN) Show_Levels(CPV, 20, 35, false);
                else Show_Levels(CPV, 0, -1, false);
            }
        }

        /// <summary>
        /// Appid 93, 94, 114 and 127: 24 inputs, 2 effects returns, 8 buses, 6 matrices, main and
        /// TB/OSC, plus OTG and BT on 114 and 127. Send rows 0-7 go to BUS1-8, 8-9 to FX1-2 and
        /// 10-15 to MTX1-6; on the main strip 16-21 carry the right side of MTX1-6.
        /// </summary>
        private void Build_IED_Channels()
        {
            Main_Channel_Num = 40;
            TBOSC_Channel_Num = 41;
            List<Channel_Page_ViewModel> L = new List<Channel_Page_ViewModel>();
            for (int i = 0; i < 24; i++) L.Add(New_Channel(i, Channel_Type.Normal, i + 1, "CH" + (i + 1)));
            for (int i = 0; i < 2; i++) L.Add(New_Channel(24 + i, Channel_Type.FX, i + 1, "FX" + (i + 1)));
            for (int i = 0; i < 8; i++) L.Add(New_Channel(26 + i, Channel_Type.BUS, i + 1, "BUS" + (i + 1)));
            for (int i = 0; i < 6; i++) L.Add(New_Channel(34 + i, Channel_Type.MTX, i + 1, "MTX" + (i + 1)));
            L.Add(New_Channel(Main_Channel_Num, Channel_Type.MAIN, 1, "MAIN"));
            L.Add(New_Channel(TBOSC_Channel_Num, Channel_Type.TBOSC, 1, "TB/OSC"));
            if (_Appid == 114 || _Appid == 127)
            {
                L.Add(New_Channel(42, Channel_Type.OTG, 1, "OTG"));
                L.Add(New_Channel(43, Channel_Type.BT, 1, "BT"));
            }
            Channel_DataS = L.ToArray();

            foreach (var CPV in Channel_DataS)
            {
                for (int i = 0; i < 8; i++) Set_Level(CPV, i, Channel_Type.BUS, i + 1, "BUS" + (i + 1));
                for (int i = 0; i < 2; i++) Set_Level(CPV, 8 + i, Channel_Type.FX, i + 1, "FX" + (i + 1).ToString("00"));
                for (int i = 0; i < 6; i++)
                {
                    Set_Level(CPV, 10 + i, Channel_Type.MTX, i + 1, "MTX" + (i + 1));
                    if (CPV.CT == Channel_Type.MAIN)
                        Set_Level(CPV, 16 + i, Channel_Type.MTX, i + 1, "MTX" + (i + 1));
                }
                if (CPV.CT == Channel_Type.Normal) Show_Levels(CPV, 0, 9, true);
                else if (CPV.CT == Channel_Type.FX) Show_Levels(CPV, 0, 7, true);
                else if (CPV.CT == Channel_Type.BUS) Show_Levels(CPV, 10, 15, false);
                else if (CPV.CT == Channel_Type.MAIN) Show_Levels(CPV, 10, 21, false);
                else Show_Levels(CPV, 0, -1, false);
            }
        }

        /// <summary>
        /// Builds the six patch pages. Slots the model does not have stay collapsed; each slot
        /// starts on the source of the same number (clamped to the list).
        /// </summary>
        private void Build_PATCH()
        {
            int Inputs = Is_IED ? 24 : 48;
            int[] Counts = new int[] { 49, Is_IED ? 10 : 20, 18, 32, 32, 32 };
            string[] Names = new string[] { "CH", "OUT", "DEBUG", "DSP IN", "DSP OUT", "Digital OUT" };
            for (int type = 0; type < 6; type++)
            {
                PATCH_Datas[type] = new ObservableCollection<PATCH_Class>();
                int Source_Count = Const_P.PATCH_STRS[type].Count;
                for (int i = 0; i < Counts[type]; i++)
                {
                    string Name = Names[type] + (i + 1);
                    Visibility V = Visibility.Visible;
                    if (type == 0)
                    {
                        if (i == Inputs) Name = "TB/OSC";
                        if (i > Inputs) V = Visibility.Collapsed;
                    }
                    PATCH_Class PC = new PATCH_Class
                    {
                        Parent_Device = this,
                        Itemsource_Type = type,
                        Channel_Name = Name,
                        PATCH_CTRL_Vis = V,
                        Select_Index = Source_Count == 0 ? 0 : System.Math.Min(i, Source_Count - 1),
                        // Set last, so the initial Select_Index does not trigger the refreshes.
                        Type_Num = type + "_" + i,
                    };
                    PATCH_Datas[type].Add(PC);
                }
            }
        }
        #endregion

        #region Lookup
        /// <summary>
        /// The strip with this device channel number, or null when the device has none.
        /// </summary>
        public Channel_Page_ViewModel Get_Channel_Data_By_Dev_Num(int Dev_Num)
        {
            if (Dev_Num >= 0 && Dev_Num < Channel_DataS.Length && Channel_DataS[Dev_Num].Channel_Local == Dev_Num)
                return Channel_DataS[Dev_Num];
            for (int i = 0; i < Channel_DataS.Length; i++)
            {
                if (Channel_DataS[i].Channel_Local == Dev_Num)
                    return Channel_DataS[i];
            }
            return null;
        }

        /// <summary>
        /// The strip of a type and its 1-based number within that type (BUS 3 is the third bus),
        /// or null.
        /// </summary>
        public Channel_Page_ViewModel Get_Channel_By_ChannelType_Num(Channel_Type CT, int Num)
        {
            for (int i = 0; i < Channel_DataS.Length; i++)
            {
                if (Channel_DataS[i].CT == CT && Channel_DataS[i].Channel_Type_Num == Num)
                    return Channel_DataS[i];
            }
            return null;
        }

        /// <summary>
        /// Device channels that can belong to DCA and mute groups (the group tables' range).
        /// </summary>
        private IEnumerable<Channel_Page_ViewModel> Group_Member_Channels()
        {
            return Channel_DataS.Where(c => c.Channel_Local >= 0 && c.Channel_Local < Mute_Group_Classes[0].Mute_Group_Data.Count);
        }
        #endregion

        #region Refresh
        /// <summary>
        /// Shows DCA mutes and group memberships on every strip: the "muted by a DCA" state, the
        /// DCA and mute group flags, and each DCA's "has members" state.
        /// </summary>
        public void Refresh_DCA_Mute_Group_To_Channel()
        {
            if (Channel_DataS == null || DCA_Channel_DataS == null) return;
            foreach (var item in Channel_DataS)
            {
                item.Refresh_DCA_Select_Mute();
                item.Refersh_DCA_Mute();
            }
        }

        /// <summary>
        /// Mute group Num was switched: an active group mutes its member channels; switching it
        /// off unmutes the members that no other active group holds.
        /// </summary>
        public void Refresh_Mute_Group_To_Channel(int Num)
        {
            Mute_Group_Class MG = Mute_Group_Classes[Num];
            foreach (var item in Group_Member_Channels())
            {
                int ch = item.Channel_Local;
                if (!MG.Mute_Group_Data[ch]) continue;
                if (MG.Active)
                {
                    item.Channel_Mute = true;
                }
                else
                {
                    bool Other_Active = Mute_Group_Classes.Any(g => g != MG && g.Active && g.Mute_Group_Data[ch]);
                    if (!Other_Active) item.Channel_Mute = false;
                }
            }
            Refresh_DCA_Mute_Group_To_Channel();
        }

        /// <summary>
        /// DCA Num was soloed or unsoloed: its member channels follow; a member stays soloed while
        /// another soloed DCA holds it.
        /// </summary>
        public void Refresh_SOLO_Group_To_Channel(int Num)
        {
            bool Solo = DCA_Channel_DataS[Num].Channel_Solo;
            foreach (var item in Group_Member_Channels())
            {
                int ch = item.Channel_Local;
                if (!DCA_Classes[Num].DCA_Group_Data[ch]) continue;
                bool Other_Solo = false;
                for (int i = 0; i < DCA_Classes.Count; i++)
                {
                    if (i != Num && DCA_Channel_DataS[i].Channel_Solo && DCA_Classes[i].DCA_Group_Data[ch]) Other_Solo = true;
                }
                item.Channel_Solo = Solo || Other_Solo;
            }
        }

        /// <summary>
        /// A channel solo changed: each DCA shows soloed when it has members and all of them are
        /// soloed.
        /// </summary>
        public void Refresh_SOLO_Channel_To_Group()
        {
            for (int i = 0; i < DCA_Classes.Count; i++)
            {
                bool Has_Member = false;
                bool All_Solo = true;
                foreach (var item in Group_Member_Channels())
                {
                    if (!DCA_Classes[i].DCA_Group_Data[item.Channel_Local]) continue;
                    Has_Member = true;
                    if (!item.Channel_Solo) All_Solo = false;
                }
                bool Solo = Has_Member && All_Solo;
                if (DCA_Channel_DataS[i].Channel_Solo != Solo) DCA_Channel_DataS[i].Channel_Solo = Solo;
            }
        }

        /// <summary>
        /// A channel mute changed: each mute group shows active when it has members and all of
        /// them are muted.
        /// </summary>
        public void Refresh_MUTE_Channel_To_Group()
        {
            foreach (var MG in Mute_Group_Classes)
            {
                bool Has_Member = false;
                bool All_Mute = true;
                foreach (var item in Group_Member_Channels())
                {
                    if (!MG.Mute_Group_Data[item.Channel_Local]) continue;
                    Has_Member = true;
                    if (!item.Channel_Mute) All_Mute = false;
                }
                bool Active = Has_Member && All_Mute;
                if (MG.Active != Active) MG.Active = Active;
            }
            Refresh_DCA_Mute_Group_To_Channel();
        }

        /// <summary>
        /// The shared PFL/AFL solo mode changed: every strip shows it again.
        /// </summary>
        public void Refersh_Solo_PFL()
        {
            if (Channel_DataS != null)
                foreach (var item in Channel_DataS) item.Refresh_Solo_PFL();
            if (DCA_Channel_DataS != null)
                foreach (var item in DCA_Channel_DataS) item.Refresh_Solo_PFL();
            OnPropertyChanged("Solo_PFL");
        }

        /// <summary>
        /// An input patch changed: the TB/OSC strip takes the preamp gain of the input it is
        /// patched to, and every strip shows its patch and preamp state again.
        /// </summary>
        public void Refersh_PRE()
        {
            if (Channel_DataS == null) return;
            Channel_Page_ViewModel Source = TB_Patch_Source();
            if (Source != null) TB_CPV.PRE_AMP = Source.PRE_AMP;
            foreach (var item in Channel_DataS) item.Refresh_PATCH();
        }

        /// <summary>
        /// An input patch changed: the TB/OSC strip takes the phantom power of the input it is
        /// patched to, and every strip recomputes whether it can show phantom power.
        /// </summary>
        public void Refersh_DC48V()
        {
            if (Channel_DataS == null) return;
            Channel_Page_ViewModel Source = TB_Patch_Source();
            if (Source != null) TB_CPV.Is_48V = Source.Is_48V;
            foreach (var item in Channel_DataS)
            {
                // The getter works the state out from the patch; writing it back raises the change.
                item.DC48V_Path_Visibility = item.DC48V_Path_Visibility;
            }
        }

        /// <summary>
        /// The physical input the TB/OSC input patch points to, or null when it points elsewhere.
        /// </summary>
        private Channel_Page_ViewModel TB_Patch_Source()
        {
            int Inputs = Is_IED ? 24 : 48;
            int Index = PATCH_Datas[0][Inputs].Select_Index;
            return Index >= 0 && Index < Inputs ? Get_Channel_Data_By_Dev_Num(Index) : null;
        }

        public void Refersh_Is_Exist_Solo()
        {
            bool Exist = false;
            if (Channel_DataS != null) Exist |= Channel_DataS.Any(c => c.Channel_Solo);
            if (DCA_Channel_DataS != null) Exist |= DCA_Channel_DataS.Any(c => c != null && c.Channel_Solo);
            Is_Exist_Solo = Exist;
        }

        public void Refersh_Is_Exist_Mute()
        {
            bool Exist = false;
            if (Channel_DataS != null) Exist |= Channel_DataS.Any(c => c.Channel_Mute);
            if (DCA_Channel_DataS != null) Exist |= DCA_Channel_DataS.Any(c => c != null && c.Channel_Mute);
            Is_Exist_Mute = Exist;
        }
        #endregion
    }
}
