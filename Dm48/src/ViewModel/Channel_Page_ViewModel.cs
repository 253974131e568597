/*
 * Holds the displayed state of one strip of any Channel_Type (Normal, FX, BUS, MTX, MAIN, BT,
 * OTG), a DCA fader when Is_DAC is set, or the TB/OSC strip when Is_TBOSC is set, and raises
 * property-change notifications so bound WPF controls redraw. Many values come in pairs: a Send_
 * value written by a control and a Show_ value that is displayed. Handlers transmit the Send_
 * value through Send_Datas.SD when MainViewModel.Is_Connect is true; offline they copy it into the
 * Show_ value. Many getters are recomputed on every read from Parent_Device and Channel_Local, and
 * the Refresh_ methods re-raise those names when device tables change.
 */
using Dm48.Bean;
using Dm48.UserCtrl;
using Dm48.View;
using FFT;
using Library_For_All;
using static Library_For_All.Communication_Class.Messenger;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using User_Ctrl;
using User_Ctrl.EQ_Ctrl_P;
using static User_Ctrl.FFT_Draw;
using User_Ctrl.Model;

namespace Dm48.ViewModel
{
    /// <summary>
    /// 当前通道视图模型，用于主页面的显示设置，界面
    /// </summary>
    public class Channel_Page_ViewModel : Library_For_All.Ctrl_PropertyChanged
    {
        #region Field
        /// <summary>
        /// Digital input and output switches, gains and names are plain stored values; the
        /// Digital_Gain handlers write the gains and switch states locally only while offline.
        /// </summary>
        private bool _Digital_Output_On_OFF;
        private bool _Digital_Input_On_OFF;
        private bool _Bus_Mix_Select;
        private int _Digital_Output_Num;
        private int _Digital_Input_Num;
        /// <summary>
        /// Last patch source name computed by the PATCH getter. It persists between reads, so a
        /// channel number that matches no branch of that getter returns whatever was stored before
        /// (null on first read).
        /// </summary>
        private string _PATCH;
        private string _Channel_Stand_Names_FX;
        private string _Channel_Stand_Names;
        private string _Channel_Names_FX;
        private string _Channel_Names;
        private string _Digital_Output_Channel_Names;
        private string _Digital_Input_Channel_Names;
        /// <summary>
        /// Show_ pan and gain are what the strip displays; Send_ pan and gain are what the fader
        /// control produces. Offline handlers copy Send_ into Show_, while connected handlers only
        /// transmit and leave Show_ unchanged.
        /// </summary>
        private int _Channel_Show_PAN_Num;
        private int _Channel_Send_PAN_Num;
        private int _Channel_Send_Gain_Num;
        private int _Channel_Show_Gain_Num;
        private int _Channel_GRMeter;
        private bool _Channel_Mute;
        private bool _Channel_Solo;
        private bool _Channel_Select;
        private string _Delay_STR;
        /// <summary>
        /// TB/OSC level and oscillator frequency index; when sent, the frequency index selects an
        /// entry of Const_P.SOscillator_adjst_Freq_Dou.
        /// </summary>
        private int _TBOSC_Level_Show_Threshold;
        private int _SOscillator_Freq;
        /// <summary>
        /// Gate and compressor values in Show_ and Send_ pairs. GATE_COMP_Change copies every Send_
        /// value into its Show_ twin when offline, and when connected uses the other processor's
        /// Show_ threshold as a limit before sending a threshold.
        /// </summary>
        private int _GATE_Show_Threshold;
        private int _Gate_Mode_Select;
        private bool _COMP_Mode_Select;
        private int _GATE_Show_Attack;
        private int _GATE_Show_Release;
        private int _COMP_Show_Threshold;
        private int _COMP_Show_Attack;
        private int _COMP_Show_Release;
        private int _COMP_Show_Depth;
        private int _COMP_Show_Side_Chain;
        private int _COMP_Show_Ratio;
        private int _COMP_Show_Gain;
        private int _GATE_Send_Threshold;
        private int _GATE_Send_Attack;
        private int _GATE_Send_Release;
        private int _GATE_Depth;
        private int _COMP_Send_Threshold;
        private int _COMP_Send_Attack;
        private int _COMP_Send_Release;
        private int _COMP_Send_Depth;
        private int _COMP_Send_Side_Chain;
        private int _COMP_Send_Ratio;
        private int _COMP_Send_Gain;
        private int _COMP_Show_Side_Chain_Type;
        private int _COMP_Show_Side_Chain_Freq;
        private int _COMP_Show_Side_Chain_Gain;
        private int _COMP_Meter;
        /// <summary>
        /// Send_Delay is the requested delay index and _Delay the displayed one; the Delay setter
        /// also looks up the matching Delay_Time_M text.
        /// </summary>
        private int _Send_Delay;
        private int _Delay;
        /// <summary>
        /// Preamp gain pair; the PRE_AMP setter additionally mirrors the displayed value to the
        /// device's TB/OSC view model when the TB/OSC patch points at this channel.
        /// </summary>
        private int _Send_PRE_AMP;
        private int _PRE_AMP;
        /// <summary>
        /// Link mode picked in the UI; Link_Mode_Change writes it into the device-wide panel setup
        /// slot that Link_Mode reads.
        /// </summary>
        private int _Send_Link_Mode;
        private bool _FBC_ON_OFF;
        /// <summary>
        /// Last delayed page-refresh task started by the EQ handlers. A new one starts only when
        /// this is null or completed, so a burst of frequency, type or bypass edits inside the 200
        /// ms sleep produces a single refresh request.
        /// </summary>
        private Task EQ_HL_Refresh;

        /// <summary>
        /// Most sections start Visible; the oscillator starts Hidden (its layout space is kept),
        /// and the effect page, talkback extras, OSC assign panels, dimmer and REC input start
        /// Collapsed until their setters are used.
        /// </summary>
        private Visibility _Dyn_ON_Visibility = Visibility.Visible;
        private Visibility _BUS_Is_Main_Visibility = Visibility.Visible;
        private Visibility _Is_Main_Visibility = Visibility.Visible;
        private Visibility _Oscillator_Visibility = Visibility.Hidden;
        private Visibility _Effect_Page_Visibility = Visibility.Collapsed;
        private Visibility _Link_Visibility = Visibility.Visible;
        private Visibility _EQ_Visibility = Visibility.Visible;
        private Visibility _Solo_Visibility = Visibility.Visible;
        private Visibility _Mute_Visibility = Visibility.Visible;
        private Visibility _PATCH_Visibility = Visibility.Visible;
        private Visibility _COMP_Gate_Visibility = Visibility.Visible;
        private Visibility _Gate_Visibility = Visibility.Visible;
        private Visibility _Delay_Visibility = Visibility.Visible;
        private Visibility _Mute_Clear_Visibility = Visibility.Visible;
        private Visibility _DC48V_Path_Visibility = Visibility.Visible;
        private Visibility _PREAMP_Visibility = Visibility.Visible;
        private Visibility _PAN_Visibility = Visibility.Visible;
        private Visibility _Phase_Visibility = Visibility.Visible;
        private Visibility _FBC_Exist = Visibility.Visible;
        private Visibility _INS_Exist = Visibility.Visible;
        private Visibility _Talk_Back_Visibility = Visibility.Visible;
        private Visibility _Real_Talk_Back_Visibility = Visibility.Collapsed;
        private Visibility _MAIN_LEVEL_TB_Visibility = Visibility.Collapsed;
        private Visibility _Assign_OSC_Set_Visibility = Visibility.Collapsed;
        private Visibility _Assign_OSC_Set_Visibility_24_12 = Visibility.Collapsed;
        private Visibility _Send_Level_Part_Visibility = Visibility.Visible;
        private Visibility _SOscillator_Static_Visibility = Visibility.Visible;
        private Visibility _DCA_Mute_Group_Visibility = Visibility.Visible;
        private Visibility _Talk_BackDimmer_Visibility = Visibility.Collapsed;
        private Visibility _CTRL_Room_Visibility = Visibility.Visible;
        private Visibility _REC_INPUT_Visibility = Visibility.Collapsed;
        private ObservableCollection<double> _RTA_Data = new ObservableCollection<double>();
        /// <summary>
        /// Starts at the first delay text so it agrees with _Delay being 0; the Delay setter keeps
        /// the two in step afterwards.
        /// </summary>
        private string _Delay_Time_M = Const_P.Delay_STR_M[0];
        /// <summary>
        /// All four level meters start at 70 instead of the int default of 0.
        /// </summary>
        private int _Channel_Meter = 70;
        private int _Channel_Meter1 = 70;
        private int _Channel_Meter2 = 70;
        private int _Channel_Meter3 = 70;
        private bool _IS_Flicker = false;
        /// <summary>
        /// Side-chain Q index starts at 2. The PAN text starts at "C", the same text
        /// Channel_Show_PAN_Num produces for a pan of 0.
        /// </summary>
        private int _COMP_Show_Side_Chain_Q = 2;
        private string _PAN_STR = "C";
        /// <summary>
        /// Starts with the shared Effect_Page.EP instance; reading Effect_Page_Content refreshes
        /// the effect view model before returning it.
        /// </summary>
        private object _Effect_Page_Content = Effect_Page.EP;
        private bool _Is_GATE_B_ON = false;
        private bool _Is_Dyn_ON = false;
        private bool _Is_GATE_ON = false;
        private bool _Is_COMP_ON = false;
        private bool _Is_EQ_ON = false;
        private bool _Is_INS_Pre = false;
        private bool _Is_INS_ON = false;
        /// <summary>
        /// INS is enabled by default while every processing on/off flag starts false; Main_L_OR_R
        /// starts true, so Main_L reads true and Main_R false.
        /// </summary>
        private bool _Is_INS_Enable = true;
        private bool _Is_MainAss = false;
        private bool _Is_Phase = false;
        private bool _Is_48V = false;
        private bool _Is_Link = false;
        private bool _Is_Delay_ON = false;
        private bool _Main_L_OR_R = true;
        /// <summary>
        /// Created empty and filled by the constructor: 10 EQ entries, 8 bus gains, 24 TB/OSC
        /// inputs, 5 oscillator flags, a 4 by 3 FBC text grid and 28 send entries. Methods below
        /// index these by fixed positions, so those sizes have to be kept.
        /// </summary>
        private ObservableCollection<EQ_Parameter> _Show_EQS = new ObservableCollection<EQ_Parameter>();
        private ObservableCollection<int> _Level_Bus_Gain_Num = new ObservableCollection<int>();
        private ObservableCollection<bool> _TB_OSC_Assign_Inputs = new ObservableCollection<bool>();
        private ObservableCollection<bool> _Oscillator_On = new ObservableCollection<bool>();
        private ObservableCollection<ObservableCollection<string>> _FBC_Data_STR = new ObservableCollection<ObservableCollection<string>>();
        private ObservableCollection<Level_Class> _Level_DataContent = new ObservableCollection<Level_Class>();
        #endregion
        #region Visibility
        /// <summary>
        /// Visible only when the parent device's Customer value is 7. The setter ignores its value
        /// and just re-raises the name, as Refresh_EQ_HL_ON_BTN_Visibility does, so the getter runs
        /// again.
        /// </summary>
        public Visibility EQ_HL_ON_BTN_Visibility
        {
            get
            {
                return Parent_Device.Customer == 7 ? Visibility.Visible : Visibility.Collapsed;
            }
            set
            {
                OnPropertyChanged("EQ_HL_ON_BTN_Visibility");
            }
        }
        public void Refresh_EQ_HL_ON_BTN_Visibility()
        {
            OnPropertyChanged("EQ_HL_ON_BTN_Visibility");
        }
        #endregion
        #region Ctrl Object
        /// <summary>
        /// Label for the send section, chosen by CT: Normal, FX and MAIN give "Sends to Bus", BUS
        /// gives "Sends to MTX", and any other type such as MTX, BT or OTG gives an empty string.
        /// The setter does nothing.
        /// </summary>
        public string Sends_to
        {
            get
            {
                string TEMP_SND = "";

                if (CT == Channel_Type.Normal)
                    TEMP_SND = "Sends to Bus";
                if (CT == Channel_Type.FX)
                    TEMP_SND = "Sends to Bus";
                if (CT == Channel_Type.BUS)
                    TEMP_SND = "Sends to MTX";
                if (CT == Channel_Type.MAIN)
                    TEMP_SND = "Sends to Bus";
                
                return TEMP_SND;
            }
            set
            {
                
            }
            
        }
        /// <summary>
        /// Device this strip belongs to. Most getters dereference it without a null check, so it
        /// has to be assigned before the view binds; only PRE_AMP, Is_48V and Change_Sample_Rate
        /// test it for null.
        /// </summary>
        public Device Parent_Device
        {
            get;
            set;
        }
        
        /// <summary>
        /// Kind of strip; it selects labels, side-chain and filter availability, link rules, and
        /// the fixed names of BT and OTG strips.
        /// </summary>
        public Channel_Type CT = Channel_Type.Normal;
        /// <summary>
        /// Number of this strip within its type. The offline Link handler matches it against
        /// Level_Class.Channel_Type_Num to find every send entry that refers to this bus or matrix.
        /// </summary>
        public int Channel_Type_Num = 0;
        public int Effect_Num = 0;
        /// <summary>
        /// Is_TBOSC routes mute to talkback and preamp/48V to the fixed TB/OSC number and keeps
        /// link off. Is_DAC sends mute, solo, name and gain as DCA messages, forces colour to 0 and
        /// forces DCA_Select_Mute to false.
        /// </summary>
        public bool Is_TBOSC = false;
        public bool Is_DAC = false;
        /// <summary>
        /// Yellow when EQ is on, white otherwise; the Is_EQ_ON setter raises EQ_Line_Brush so the
        /// curve colour follows the switch.
        /// </summary>
        public Brush EQ_Line_Brush
        {
            get
            {
                return Is_EQ_ON ? Brushes.Yellow : Brushes.White;
            }
            set
            {

            }
        }
        /// <summary>
        /// Reads the analyzer collection held by GEQ_Page_ViewModel.GEQPVM, so every channel view
        /// model shows that same collection; the setter discards its value and only notifies.
        /// </summary>
        public ObservableCollection<double> RTA_Data
        {
            get
            {
                return GEQ_Page_ViewModel.GEQPVM.RTA_Data;
            }
            set
            {
                OnPropertyChanged("RTA_Data");
            }
        }
        /// <summary>
        /// Called when the shared analyzer data is replaced, so the curve rebinds to it.
        /// </summary>
        public void Refresh_RTA_Data()
        {
            OnPropertyChanged("RTA_Data");
        }
        /// <summary>
        /// Reads and writes the analyzer switch stored on GEQ_Page_ViewModel.GEQPVM, so switching
        /// it here switches the GEQ page as well.
        /// </summary>
        public bool RTA_ON
        {
            get
            {
                return GEQ_Page_ViewModel.GEQPVM.RTA_ON_OFF;
            }
            set
            {
                GEQ_Page_ViewModel.GEQPVM.RTA_ON_OFF = value;
                OnPropertyChanged("RTA_ON");
            }
        }
        public void Refresh_RTA_ON()
        {
            OnPropertyChanged("RTA_ON");
        }
        /// <summary>
        /// The 28 send entries built in the constructor: indexes 0–15 are BUS1–BUS16, 16–19 are
        /// FX01–FX04, and 20–27 keep Level_Class defaults apart from Num and Parent_Channel.
        /// </summary>
        public ObservableCollection<Level_Class> Level_DataContent
        {
            get
            {
                return _Level_DataContent;
            }
            set
            {
                _Level_DataContent = value;
                OnPropertyChanged("Level_DataContent");
            }
        }
        public Visibility DCA_Mute_Group_Visibility
        {
            get
            {
                return _DCA_Mute_Group_Visibility;
            }
            set
            {
                _DCA_Mute_Group_Visibility = value;
                OnPropertyChanged("DCA_Mute_Group_Visibility");
            }
        }
        /// <summary>
        /// The setter also notifies SOscillator_adjst_Visibility because that property returns this
        /// same field.
        /// </summary>
        public Visibility SOscillator_Static_Visibility
        {
            get
            {
                return _SOscillator_Static_Visibility;
            }
            set
            {
                _SOscillator_Static_Visibility = value;
                OnPropertyChanged("SOscillator_Static_Visibility");
                OnPropertyChanged("SOscillator_adjst_Visibility");
            }
        }
        /// <summary>
        /// Mirror of SOscillator_Static_Visibility; it only changes through that property's setter,
        /// whose notification covers this name too.
        /// </summary>
        public Visibility SOscillator_adjst_Visibility
        {
            get
            {
                return _SOscillator_Static_Visibility;
            }
            set
            {
                OnPropertyChanged("SOscillator_adjst_Visibility");
            }
        }
        /// <summary>
        /// Visible only for Normal channels; every other CT collapses the side-chain controls.
        /// </summary>
        public Visibility Side_Chain_Visibility
        {
            get
            {
                Visibility TEMP_V = Visibility.Visible;
                if (CT != Channel_Type.Normal)
                {
                    TEMP_V = Visibility.Collapsed;
                }
                return TEMP_V;
            }
            set
            {
                OnPropertyChanged("Side_Chain_Visibility");
            }
        }
        /// <summary>
        /// One enable flag per name in Const_P.strHL_FILTER, rebuilt on each read. Appid 93, 94,
        /// 114 or 127: all true at SAMPLING_RATE 0, otherwise BUS and MAIN get only the first five.
        /// Appid 50: at SAMPLING_RATE 1 BUS, MTX and MAIN get only the first five, otherwise all
        /// true. Any other Appid gets an empty list. With an eight-name table, a BUS at a
        /// restricted rate gives true five times, then false three times.
        /// </summary>
        public ObservableCollection<bool> Filter_Type_Enable
        {
            get
            {
                ObservableCollection<bool> TEMP_C = new ObservableCollection<bool>();
                if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                {
                    if (Parent_Device.SAMPLING_RATE == 0)
                    {
                        for (int i = 0; i < Const_P.strHL_FILTER.Length; i++)
                        {
                            TEMP_C.Add(true);
                        }
                    }
                    else
                    {
                        if (CT == Channel_Type.BUS || CT == Channel_Type.MAIN)
                        {
                            for (int i = 0; i < Const_P.strHL_FILTER.Length; i++)
                            {
                                TEMP_C.Add(i < 5);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < Const_P.strHL_FILTER.Length; i++)
                            {
                                TEMP_C.Add(true);//Channel&MTX
                            }
                        }
                    }
                }
                else if (Parent_Device.Appid == 50)
                {
                    if (Parent_Device.SAMPLING_RATE == 1)
                    {
                        if (CT == Channel_Type.BUS || CT == Channel_Type.MTX || CT == Channel_Type.MAIN)
                        {
                            for (int i = 0; i < Const_P.strHL_FILTER.Length; i++)
                            {
                                TEMP_C.Add(i < 5);
                            }
                        }
                        else
                        {
                            for (int i = 0; i < Const_P.strHL_FILTER.Length; i++)
                            {
                                TEMP_C.Add(true);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Const_P.strHL_FILTER.Length; i++)
                        {
                            TEMP_C.Add(true);
                        }
                    }
                }
                return TEMP_C;
            }
            set
            {
                OnPropertyChanged("Filter_Type_Enable");
            }
        }

        /// <summary>
        /// The Link_Modes list when System_ViewModel.VM.Language_Num is 0, otherwise the
        /// Link_Modes_CN list; Language_Change re-raises this name after a switch.
        /// </summary>
        public ObservableCollection<string> Link_Modes
        {
            get
            {
                return System_ViewModel.VM.Language_Num == 0 ? Const_P.Link_Modes : Const_P.Link_Modes_CN;
            }
            set
            {
                OnPropertyChanged("Link_Modes");
            }
        }
        /// <summary>
        /// One flag per mute group, rebuilt on each read: true when that group's Mute_Group_Data
        /// holds true at this channel's index. An index beyond a group's data count reads as false
        /// instead of throwing.
        /// </summary>
        public ObservableCollection<bool> MuteGroup_Is_Mute
        {
            get
            {
                ObservableCollection<bool> TEMP = new ObservableCollection<bool>();
                for (int i = 0; i < Parent_Device.Mute_Group_Classes.Count; i++)
                {
                    bool IS_MUTE = false;
                   
                        if (Channel_Local < Parent_Device.Mute_Group_Classes[i].Mute_Group_Data.Count)
                        {
                            if (Parent_Device.Mute_Group_Classes[i].Mute_Group_Data[Channel_Local])
                                IS_MUTE = true;
                        }
                        TEMP.Add(IS_MUTE);
                    
                }
                return TEMP;
            }
            set
            {
                OnPropertyChanged("MuteGroup_Is_Mute");
            }
        }
        /// <summary>
        /// Always 16 entries; the first DCA_NUM are Visible and the rest Collapsed. DCA_NUM is 16
        /// by default, 8 for Appid 94, 114 or 127 and 12 for Appid 93, so Appid 93 shows 12 and
        /// collapses 4.
        /// </summary>
        public ObservableCollection<Visibility> DCA_Visibilities
        {
            get
            {
                ObservableCollection<Visibility> TEMP = new ObservableCollection<Visibility>();
                int DCA_NUM = 16;
                if (Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                    DCA_NUM = 8;
                if (Parent_Device.Appid == 93)
                    DCA_NUM = 12;
          

                for (int i = 0; i < 16; i++)
                {
                    if (i < DCA_NUM)
                    {
                        TEMP.Add(Visibility.Visible);
                    }
                    else
                    {
                        TEMP.Add(Visibility.Collapsed);
                    }
                }
                return TEMP;
            }
            set
            {
                OnPropertyChanged("DCA_Visibilities");
            }
        }
        /// <summary>
        /// One flag per DCA group, true when that group's DCA_Group_Data includes this channel;
        /// indexes past the data count read as false, as in MuteGroup_Is_Mute.
        /// </summary>
        public ObservableCollection<bool> DCAGroup_Is_DCA
        {
            get
            {
                ObservableCollection<bool> TEMP = new ObservableCollection<bool>();
                for (int i = 0; i < Parent_Device.DCA_Classes.Count; i++)
                {
                    bool IS_MUTE = false;
                   
                        if (Channel_Local < Parent_Device.DCA_Classes[i].DCA_Group_Data.Count)
                        {
                            if (Parent_Device.DCA_Classes[i].DCA_Group_Data[Channel_Local])
                                IS_MUTE = true;
                    }
                        TEMP.Add(IS_MUTE);
                    
                }
                return TEMP;
            }
            set
            {
                OnPropertyChanged("DCAGroup_Is_DCA");
            }
        }
        /// <summary>
        /// Re-raises both group membership lists and asks each DCA fader to refresh its name
        /// colour, because a membership change here can change whether a DCA has any members.
        /// </summary>
        public void Refersh_DCA_Mute()
        {
            OnPropertyChanged("DCAGroup_Is_DCA");
            OnPropertyChanged("MuteGroup_Is_Mute");
            foreach (var item in Parent_Device.DCA_Channel_DataS)
            {
                item.Refresh_Is_Has_DCA_Data();
            }

        }
        /// <summary>
        /// Recomputes the patch source name from Parent_Device.PATCH_Datas on every read and, as a
        /// side effect, sets PREAMP_Visibility (and DC48V_Path_Visibility on the second device
        /// family). The checks are separate ifs in order, so a later match overwrites an earlier
        /// one. Example on Appid 50: Channel_Local 50 reads PATCH_Datas[1][2].
        /// </summary>
        public string PATCH
        {
            get
            {
                if (Parent_Device.Appid == 50)
                {
                    // Input channels 0–47 read their own row of the input patch table.
                    if (Channel_Local < 48)
                    {
                        _PATCH = Parent_Device.PATCH_Datas[0][Channel_Local].Current_Value;
                        int Tbox_Current_Index = Parent_Device.PATCH_Datas[0][Channel_Local].Select_Index;
                        // Select_Index 32 to 63 hides the preamp controls; e.g. 40 hides them,
                        // while 10 or 64 leave them shown. An "OFF" patch then hides them
                        // regardless.
                        PREAMP_Visibility = Tbox_Current_Index > 31 && Tbox_Current_Index < 64 ? Visibility.Collapsed : Visibility.Visible;
                        if (_PATCH=="OFF")
                            PREAMP_Visibility = Visibility.Collapsed;
                    }
                    // Checked after the input block, so for the TB/OSC strip this row 48 source
                    // and its OFF rule decide the result.
                    if (Channel_Local == Parent_Device.TBOSC_Channel_Num)//TB CHANNEL
                    {
                        _PATCH = Parent_Device.PATCH_Datas[0][48].Current_Value;
                        PREAMP_Visibility = _PATCH == "OFF" ? Visibility.Collapsed : Visibility.Visible;
                    }
                    // Channels 48–63 read the second table, shifted so 48 maps to entry 0.
                    if (Channel_Local >= 48 && Channel_Local <= 63)
                    {
                        _PATCH = Parent_Device.PATCH_Datas[1][Channel_Local - 48].Current_Value;
                    }
                    // The main strip and channels 68–75 all read entry 17 of the second table.
                    if (Channel_Local == Parent_Device.Main_Channel_Num)
                    {
                        _PATCH = Parent_Device.PATCH_Datas[1][17].Current_Value;
                    }
                    if (Channel_Local >= 68 && Channel_Local <= 75)
                    {
                        _PATCH = Parent_Device.PATCH_Datas[1][17].Current_Value;
                    }
                }
                else if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                {
                    // Inputs 0–23: Select_Index 24 to 63 hides both preamp and 48V controls, and
                    // an "OFF" patch hides both as well.
                    if (Channel_Local < 24)
                    {
                        int Tbox_Current_Index = Parent_Device.PATCH_Datas[0][Channel_Local].Select_Index;
                        PREAMP_Visibility = Tbox_Current_Index > 23 && Tbox_Current_Index < 64 ? Visibility.Collapsed : Visibility.Visible;
                        DC48V_Path_Visibility = Tbox_Current_Index > 23 && Tbox_Current_Index < 64 ? Visibility.Collapsed : Visibility.Visible;
                        _PATCH = Parent_Device.PATCH_Datas[0][Channel_Local].Current_Value;

                        if (_PATCH == "OFF")
                        {
                            DC48V_Path_Visibility = Visibility.Collapsed;
                            PREAMP_Visibility = Visibility.Collapsed;
                        }
                    }
                    // The TB/OSC strip reads row 24 and shows preamp and 48V unless that patch is
                    // "OFF".
                    if (Channel_Local == Parent_Device.TBOSC_Channel_Num)//TB CHANNEL
                    {
                        _PATCH = Parent_Device.PATCH_Datas[0][24].Current_Value;

                        DC48V_Path_Visibility = _PATCH == "OFF" ? Visibility.Collapsed : Visibility.Visible;
                        PREAMP_Visibility = _PATCH == "OFF" ? Visibility.Collapsed : Visibility.Visible;
                    }
                    // Channels 26–33 read the second table from entry 0; the main strip reads
                    // entry 9.
                    if (Channel_Local >= 26 && Channel_Local <= 33)
                    {
                        _PATCH = Parent_Device.PATCH_Datas[1][Channel_Local - 26].Current_Value;
                    }
                    if (Channel_Local == Parent_Device.Main_Channel_Num)
                    {
                        _PATCH = Parent_Device.PATCH_Datas[1][9].Current_Value;
                    }
                }

                return _PATCH;
            }
            // Ignores the value; setting or Refresh_PATCH only makes the view re-run the getter.
            set
            {
                OnPropertyChanged("PATCH");
            }
        }
        public void Refresh_PATCH()
        {
            OnPropertyChanged("PATCH");
        }
        /// <summary>
        /// Side-chain source names offered to this channel, rebuilt on each read and formatted with
        /// "#00" so 1 becomes "01". Appid 50 offers the channel's own input block (CH01–16,
        /// CH17–32, CH33–40 or CH41–48), BUS01–16 for channels 48–63, and MTX01–08 plus MAIN for
        /// 68–75 or the main strip. The other device families offer CH01–24 to inputs and BUS01–08,
        /// MTX01–06 and MAIN to channels 26–40. Other channels get an empty list.
        /// </summary>
        public ObservableCollection<string> COMP_Side_Chain_STRS
        {
            get
            {
                ObservableCollection<string> TEMP = new ObservableCollection<string>();
                if (Parent_Device.Appid == 50)
                {
                    if (Channel_Local < 16)
                    {
                        for (int i = 0; i < 16; i++)
                        {
                            TEMP.Add("CH" + (i + 1).ToString("#00"));
                        }
                    }

                    if (Channel_Local > 15 && Channel_Local < 32)
                    {
                        for (int i = 16; i < 32; i++)
                        {
                            TEMP.Add("CH" + (i + 1).ToString("#00"));
                        }
                    }

                    if (Channel_Local > 31 && Channel_Local < 40)
                    {
                        for (int i = 32; i < 40; i++)
                        {
                            TEMP.Add("CH" + (i + 1).ToString("#00"));
                        }
                    }

                    if (Channel_Local > 39 && Channel_Local < 48)
                    {
                        for (int i = 40; i < 48; i++)
                        {
                            TEMP.Add("CH" + (i + 1).ToString("#00"));
                        }
                    }

                    if (Channel_Local > 47 && Channel_Local < 64)
                    {
                        for (int i = 0; i < 16; i++)
                        {
                            TEMP.Add("BUS" + (i + 1).ToString("#00"));
                        }
                    }

                    // Matrix strips and the main strip share the same source list.
                    if ((Channel_Local > 67 && Channel_Local < 76) || Channel_Local == Parent_Device.Main_Channel_Num)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            TEMP.Add("MTX" + (i + 1).ToString("#00"));
                        }
                        TEMP.Add("MAIN");

                    }
                }
                else if (Parent_Device.Appid == 94 || Parent_Device.Appid == 93)
                {
                    if (Channel_Local < 24)
                    {
                        for (int i = 0; i < 24; i++)
                        {
                            TEMP.Add("CH" + (i + 1).ToString("#00"));
                        }
                    }
                    if (Channel_Local > 25 && Channel_Local < 41)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            TEMP.Add("BUS" + (i + 1).ToString("#00"));
                        }
                        for (int i = 0; i < 6; i++)
                        {
                            TEMP.Add("MTX" + (i + 1).ToString("#00"));
                        }
                        TEMP.Add("MAIN");
                    }

                }
                else if (Parent_Device.Appid == 114)
                {
                    if (Channel_Local < 24)
                    {
                        for (int i = 0; i < 24; i++)
                        {
                            TEMP.Add("CH" + (i + 1).ToString("#00"));
                        }
                    }
                    if (Channel_Local > 25 && Channel_Local < 41)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            TEMP.Add("BUS" + (i + 1).ToString("#00"));
                        }
                        for (int i = 0; i < 6; i++)
                        {
                            TEMP.Add("MTX" + (i + 1).ToString("#00"));
                        }
                        TEMP.Add("MAIN");
                    }

                }
                else if (Parent_Device.Appid == 127)
                {
                    if (Channel_Local < 24)
                    {
                        for (int i = 0; i < 24; i++)
                        {
                            TEMP.Add("CH" + (i + 1).ToString("#00"));
                        }
                    }
                    if (Channel_Local > 25 && Channel_Local < 41)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            TEMP.Add("BUS" + (i + 1).ToString("#00"));
                        }
                        for (int i = 0; i < 6; i++)
                        {
                            TEMP.Add("MTX" + (i + 1).ToString("#00"));
                        }
                        TEMP.Add("MAIN");
                    }

                }
                return TEMP;
            }

        }
        /// <summary>
        /// Displayed delay text; the Delay setter replaces it with the table entry for the new
        /// index.
        /// </summary>
        public string Delay_Time_M
        {
            get
            {
                return _Delay_Time_M;
            }
            set
            {
                _Delay_Time_M = value;
                OnPropertyChanged("Delay_Time_M");
            }
        }
        /// <summary>
        /// Each read first calls Effect_Page_ViewModel.VM.Effect_Refresh(), so every binding
        /// evaluation refreshes the effect page data before the content is returned.
        /// </summary>
        public object Effect_Page_Content
        {
            get
            {
                Effect_Page_ViewModel.VM.Effect_Refresh();
                return _Effect_Page_Content;
            }
            set
            {
                _Effect_Page_Content = value;
                OnPropertyChanged("Effect_Page_Content");
            }
        }
        public Visibility REC_INPUT_Visibility
        {
            get
            {
                return _REC_INPUT_Visibility;
            }
            set
            {
                _REC_INPUT_Visibility = value;
                OnPropertyChanged("REC_INPUT_Visibility");
            }
        }
        public Visibility CTRL_Room_Visibility
        {
            get
            {
                return _CTRL_Room_Visibility;
            }
            set
            {
                _CTRL_Room_Visibility = value;
                OnPropertyChanged("CTRL_Room_Visibility");
            }
        }
        public Visibility Talk_BackDimmer_Visibility
        {
            get
            {
                return _Talk_BackDimmer_Visibility;
            }
            set
            {
                _Talk_BackDimmer_Visibility = value;
                OnPropertyChanged("Talk_BackDimmer_Visibility");
            }
        }
        public Visibility BUS_Is_Main_Visibility
        {
            get
            {
                return _BUS_Is_Main_Visibility;
            }
            set
            {
                _BUS_Is_Main_Visibility = value;
                OnPropertyChanged("BUS_Is_Main_Visibility");
            }
        }
        public Visibility Dyn_ON_Visibility
        {
            get
            {
                return _Dyn_ON_Visibility;
            }
            set
            {
                _Dyn_ON_Visibility = value;
                OnPropertyChanged("Dyn_ON_Visibility");
            }
        }
        public Visibility Is_Main_Visibility
        {
            get
            {
                return _Is_Main_Visibility;
            }
            set
            {
                _Is_Main_Visibility = value;
                OnPropertyChanged("Is_Main_Visibility");
            }
        }
        public Visibility Oscillator_Visibility
        {
            get
            {
                return _Oscillator_Visibility;
            }
            set
            {
                _Oscillator_Visibility = value;
                OnPropertyChanged("Oscillator_Visibility");
            }
        }
        public Visibility Effect_Page_Visibility
        {
            get
            {
                return _Effect_Page_Visibility;
            }
            set
            {
                _Effect_Page_Visibility = value;
                OnPropertyChanged("Effect_Page_Visibility");
            }
        }
        public Visibility Link_Visibility
        {
            get
            {
                return _Link_Visibility;
            }
            set
            {
                _Link_Visibility = value;
                OnPropertyChanged("Link_Visibility");
            }
        }
        public Visibility EQ_Visibility
        {
            get
            {
                return _EQ_Visibility;
            }
            set
            {
                _EQ_Visibility = value;
                OnPropertyChanged("EQ_Visibility");
            }
        }
        /// <summary>
        /// Collapsed only for MTX strips on Appid 93, 94, 114 or 127 at SAMPLING_RATE 1; every
        /// other case, including Appid 50 and unknown Appids, is Visible.
        /// </summary>
        public Visibility HL_EQ_Visibility
        {
            get
            {
                Visibility TEMP_V = Visibility.Visible;
                if (Parent_Device.Appid == 50)
                {
                    TEMP_V = Visibility.Visible;
                }
                else if (Parent_Device.Appid == 94 || Parent_Device.Appid == 93 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                {
                    if (CT == Channel_Type.MTX&& Parent_Device.SAMPLING_RATE == 1)
                        TEMP_V = Visibility.Collapsed;
                }
                return TEMP_V;
            }
            set
            {
                OnPropertyChanged("HL_EQ_Visibility");
            }
        }
        public void Refresh_HL_EQ_Visibility()
        {
            OnPropertyChanged("HL_EQ_Visibility");
        }
        public Visibility Solo_Visibility
        {
            get
            {
                return _Solo_Visibility;
            }
            set
            {
                _Solo_Visibility = value;
                OnPropertyChanged("Solo_Visibility");
            }
        }
        public Visibility Mute_Visibility
        {
            get
            {
                return _Mute_Visibility;
            }
            set
            {
                _Mute_Visibility = value;
                OnPropertyChanged("Mute_Visibility");
            }
        }
        public Visibility PATCH_Visibility
        {
            get
            {
                return _PATCH_Visibility;
            }
            set
            {
                _PATCH_Visibility = value;
                OnPropertyChanged("PATCH_Visibility");
            }
        }
        public Visibility COMP_Gate_Visibility
        {
            get
            {
                return _COMP_Gate_Visibility;
            }
            set
            {
                _COMP_Gate_Visibility = value;
                OnPropertyChanged("COMP_Gate_Visibility");
            }
        }
        public Visibility Gate_Visibility
        {
            get
            {
                return _Gate_Visibility;
            }
            set
            {
                _Gate_Visibility = value;
                OnPropertyChanged("Gate_Visibility");
            }
        }
        public Visibility Delay_Visibility
        {
            get
            {
                return _Delay_Visibility;
            }
            set
            {
                _Delay_Visibility = value;
                OnPropertyChanged("Delay_Visibility");
            }
        }
        public Visibility FBC_Exist
        {
            get
            {
                return _FBC_Exist;
            }
            set
            {
                _FBC_Exist = value;
                OnPropertyChanged("FBC_Exist");
            }
        }
        public Visibility INS_Exist
        {
            get
            {
                return _INS_Exist;
            }
            set
            {
                _INS_Exist = value;
                OnPropertyChanged("INS_Exist");
            }
        }
        public Visibility Phase_Visibility
        {
            get
            {
                return _Phase_Visibility;
            }
            set
            {
                _Phase_Visibility = value;
                OnPropertyChanged("Phase_Visibility");
            }
        }
        /// <summary>
        /// On Appid 50 for inputs 0–47 the getter recomputes from the patch Select_Index: below 32
        /// Visible, 32–63 Hidden (space kept), and the last list entry Hidden. Any other index, and
        /// every other device or channel, returns the stored value, which the PATCH getter writes
        /// on the second device family.
        /// </summary>
        public Visibility DC48V_Path_Visibility
        {
            get
            {
                if (Parent_Device.Appid == 50)
                {
                    if (Channel_Local < 48)
                    {
                        if (Parent_Device.PATCH_Datas[0][Channel_Local].Select_Index < 32)
                        {
                            _DC48V_Path_Visibility = Visibility.Visible;
                        }
                        else if (Parent_Device.PATCH_Datas[0][Channel_Local].Select_Index < 64)
                        {
                            _DC48V_Path_Visibility = Visibility.Hidden;
                        }
                        else if (Parent_Device.PATCH_Datas[0][Channel_Local].Select_Index == Parent_Device.PATCH_Datas[0][Channel_Local].Select_ItemSource.Count - 1)
                        {
                            _DC48V_Path_Visibility = Visibility.Hidden;
                        }
                    }
                }

                return _DC48V_Path_Visibility;
            }
            set
            {
                _DC48V_Path_Visibility = value;
                OnPropertyChanged("DC48V_Path_Visibility");
            }
        }
        public Visibility PAN_Visibility
        {
            get
            {
                return _PAN_Visibility;
            }
            set
            {
                _PAN_Visibility = value;
                OnPropertyChanged("PAN_Visibility");
            }
        }
        public Visibility PREAMP_Visibility
        {
            get
            {
                return _PREAMP_Visibility;
            }
            set
            {
                _PREAMP_Visibility = value;
                OnPropertyChanged("PREAMP_Visibility");
            }
        }
        public Visibility Talk_Back_Visibility
        {
            get
            {
                return _Talk_Back_Visibility;
            }
            set
            {
                _Talk_Back_Visibility = value;
                OnPropertyChanged("Talk_Back_Visibility");
            }
        }
        public Visibility Real_Talk_Back_Visibility
        {
            get
            {
                return _Real_Talk_Back_Visibility;
            }
            set
            {
                _Real_Talk_Back_Visibility = value;
                OnPropertyChanged("Real_Talk_Back_Visibility");
            }
        }
        public Visibility MAIN_LEVEL_TB_Visibility
        {
            get
            {
                return _MAIN_LEVEL_TB_Visibility;
            }
            set
            {
                _MAIN_LEVEL_TB_Visibility = value;
                OnPropertyChanged("MAIN_LEVEL_TB_Visibility");
            }
        }
        public Visibility Assign_OSC_Set_Visibility
        {
            get
            {
                return _Assign_OSC_Set_Visibility;
            }
            set
            {
                _Assign_OSC_Set_Visibility = value;
                OnPropertyChanged("Assign_OSC_Set_Visibility");
            }
        }
        public Visibility Assign_OSC_Set_Visibility_24_12
        {
            get
            {
                return _Assign_OSC_Set_Visibility_24_12;
            }
            set
            {
                _Assign_OSC_Set_Visibility_24_12 = value;
                OnPropertyChanged("Assign_OSC_Set_Visibility_24_12");
            }
        }
        public Visibility Send_Level_Part_Visibility
        {
            get
            {
                return _Send_Level_Part_Visibility;
            }
            set
            {
                _Send_Level_Part_Visibility = value;
                OnPropertyChanged("Send_Level_Part_Visibility");
            }
        }
        public Visibility Mute_Clear_Visibility
        {
            get
            {
                return _Mute_Clear_Visibility;
            }
            set
            {
                _Mute_Clear_Visibility = value;
                OnPropertyChanged("Mute_Clear_Visibility");
            }
        }
        #endregion
        #region Integor or bool
        /// <summary>
        /// Index of this strip in the device numbering; it indexes PATCH_Datas and the group tables
        /// and addresses every Send_Datas call made by this class.
        /// </summary>
        public int Channel_Local = 0;

        public string Channel_Stand_Names_FX
        {
            get
            {
                return _Channel_Stand_Names_FX;
            }
            set
            {
                _Channel_Stand_Names_FX = value;
                OnPropertyChanged("Channel_Stand_Names_FX");
            }
        }
        /// <summary>
        /// Broadcasts "UpDate_Channel_Name" before raising its own change so other views can reload
        /// names; the FX standard name setter above does not broadcast.
        /// </summary>
        public string Channel_Stand_Names
        {
            get
            {
                return _Channel_Stand_Names;
            }
            set
            {
                _Channel_Stand_Names = value;
                DM_Messenger_Comm.Notify("UpDate_Channel_Name");
                OnPropertyChanged("Channel_Stand_Names");
            }
        }
        public string Channel_Names_FX
        {
            get
            {
                return _Channel_Names_FX;
            }
            set
            {
                _Channel_Names_FX = value;
                DM_Messenger_Comm.Notify("UpDate_Channel_Name");
                OnPropertyChanged("Channel_Names_FX");
            }
        }
        /// <summary>
        /// BT and OTG strips always store "BT" or "OTG", whatever value is assigned, before the
        /// name broadcast.
        /// </summary>
        public string Channel_Names
        {
            get
            {
                return _Channel_Names;
            }
            set
            {
                _Channel_Names = value;
                if (CT == Channel_Type.BT)
                    _Channel_Names = "BT";
                if (CT == Channel_Type.OTG)
                    _Channel_Names = "OTG";

                DM_Messenger_Comm.Notify("UpDate_Channel_Name");
                OnPropertyChanged("Channel_Names");
            }
        }
        public string Digital_Output_Channel_Names
        {
            get
            {
                return _Digital_Output_Channel_Names;
            }
            set
            {
                _Digital_Output_Channel_Names = value;
                OnPropertyChanged("Digital_Output_Channel_Names");
            }
        }
        public string Digital_Input_Channel_Names
        {
            get
            {
                return _Digital_Input_Channel_Names;
            }
            set
            {
                _Digital_Input_Channel_Names = value;
                OnPropertyChanged("Digital_Input_Channel_Names");
            }
        }
        public bool Digital_Output_On_OFF
        {
            get
            {
                return _Digital_Output_On_OFF;
            }
            set
            {
                _Digital_Output_On_OFF = value;
                OnPropertyChanged("Digital_Output_On_OFF");
            }
        }
        public bool Digital_Input_On_OFF
        {
            get
            {
                return _Digital_Input_On_OFF;
            }
            set
            {
                _Digital_Input_On_OFF = value;
                OnPropertyChanged("Digital_Input_On_OFF");
            }
        }

        public int TBOSC_Level_Show_Threshold
        {
            get
            {
                return _TBOSC_Level_Show_Threshold;
            }
            set
            {
                _TBOSC_Level_Show_Threshold = value;
                OnPropertyChanged("TBOSC_Level_Show_Threshold");
            }
        }
        public int SOscillator_Freq
        {
            get
            {
                return _SOscillator_Freq;
            }
            set
            {
                _SOscillator_Freq = value;
                OnPropertyChanged("SOscillator_Freq");
            }
        }
        /// <summary>
        /// A DCA fader (Is_DAC) always stores colour 0; other strips store the given value.
        /// </summary>
        public int Channel_Color_Num
        {
            get
            {
                return _Channel_Color_Num;
            }
            set
            {
                _Channel_Color_Num = Is_DAC ? 0 : value;
                OnPropertyChanged("Channel_Color_Num");
            }
        }
        private int _Channel_Color_Num = 0;

        public int Digital_Output_Num
        {
            get
            {
                return _Digital_Output_Num;
            }
            set
            {
                _Digital_Output_Num = value;
                OnPropertyChanged("Digital_Output_Num");
            }
        }
        public int Digital_Input_Num
        {
            get
            {
                return _Digital_Input_Num;
            }
            set
            {
                _Digital_Input_Num = value;
                OnPropertyChanged("Digital_Input_Num");
            }
        }
       
        /// <summary>
        /// Also derives PAN_STR: 0 gives "C", -12 gives "L12", 7 gives "R7".
        /// </summary>
        public int Channel_Show_PAN_Num
        {
            get
            {
                return _Channel_Show_PAN_Num;
            }
            set
            {
                _Channel_Show_PAN_Num = value;
                if (_Channel_Show_PAN_Num == 0)
                    PAN_STR = "C";
                else if (_Channel_Show_PAN_Num < 0)
                    PAN_STR = "L" + Math.Abs(_Channel_Show_PAN_Num);
                else if (_Channel_Show_PAN_Num > 0)
                    PAN_STR = "R" + Math.Abs(_Channel_Show_PAN_Num);
                OnPropertyChanged("Channel_Show_PAN_Num");
            }
        }
        public int Channel_Send_PAN_Num
        {
            get
            {
                return _Channel_Send_PAN_Num;
            }
            set
            {
                _Channel_Send_PAN_Num = value;
                OnPropertyChanged("Channel_Send_PAN_Num");
            }
        }
        public int Channel_Send_Gain_Num
        {
            get
            {
                return _Channel_Send_Gain_Num;
            }
            set
            {
                _Channel_Send_Gain_Num = value;
                OnPropertyChanged("Channel_Send_Gain_Num");
            }
        }
        public int Channel_Show_Gain_Num
        {
            get
            {
                return _Channel_Show_Gain_Num;
            }
            set
            {
                _Channel_Show_Gain_Num = value;
                OnPropertyChanged("Channel_Show_Gain_Num");
            }
        }
        public int Channel_GRMeter
        {
            get
            {
                return _Channel_GRMeter;
            }
            set
            {
                _Channel_GRMeter = value;
                OnPropertyChanged("Channel_GRMeter");
            }
        }
        public int Channel_Meter
        {
            get
            {
                return _Channel_Meter;
            }
            set
            {

                _Channel_Meter = value;
                OnPropertyChanged("Channel_Meter");
            }
        }
        public int Channel_Meter1
        {
            get
            {
                return _Channel_Meter1;
            }
            set
            {

                _Channel_Meter1 = value;
                OnPropertyChanged("Channel_Meter1");
            }
        }
        public int Channel_Meter2
        {
            get
            {
                return _Channel_Meter2;
            }
            set
            {

                _Channel_Meter2 = value;
                OnPropertyChanged("Channel_Meter2");
            }
        }
        public int Channel_Meter3
        {
            get
            {
                return _Channel_Meter3;
            }
            set
            {

                _Channel_Meter3 = value;
                OnPropertyChanged("Channel_Meter3");
            }
        }
        /// <summary>
        /// Order matters: the value is stored before DCA_Select_Mute is re-raised, because that
        /// getter reads Channel_Mute. The device then recalculates whether any mute is active, and
        /// a DCA fader also pushes its mute state down to member channels.
        /// </summary>
        public bool Channel_Mute
        {
            get
            {
                return _Channel_Mute;
            }
            set
            {
                
                _Channel_Mute = value;
                
                OnPropertyChanged("DCA_Select_Mute");                
                Parent_Device.Refersh_Is_Exist_Mute();
                OnPropertyChanged("Channel_Mute");
                if (Is_DAC)
                {
                    Parent_Device.Refresh_DCA_Mute_Group_To_Channel();
                }
            }
        }
        /// <summary>
        /// After storing, the device recalculates whether any solo is active so its indicator
        /// follows.
        /// </summary>
        public bool Channel_Solo
        {
            get
            {
                return _Channel_Solo;
            }
            set
            {
                _Channel_Solo = value;
                Parent_Device.Refersh_Is_Exist_Solo();
                OnPropertyChanged("Channel_Solo");
            }
        }
        public bool IS_Flicker
        {
            get
            {
                return _IS_Flicker;
            }
            set
            {
                _IS_Flicker = value;
                OnPropertyChanged("IS_Flicker");
            }
        }
        /// <summary>
        /// Every send entry re-evaluates its bus-select state before the selection change itself is
        /// announced.
        /// </summary>
        public bool Channel_Select
        {
            get
            {
                return _Channel_Select;
            }
            set
            {
                _Channel_Select = value;
                for (int i = 0; i < Level_DataContent.Count; i++)
                {
                    Level_DataContent[i].Refresh_BUS_Select();
                }
                OnPropertyChanged("Channel_Select");
            }
        }
        private bool _DCA_Select_Mute = false;
        /// <summary>
        /// Computed on each read: true only when this strip is not muted itself, is not a DCA
        /// fader, its index is within the mute-group data range, and some DCA fader i is muted
        /// while DCA group i contains this channel. Example: channel 3 unmuted, DCA 2 muted,
        /// DCA_Classes[2].DCA_Group_Data[3] true gives true.
        /// </summary>
        public bool DCA_Select_Mute
        {
            get
            {
                _DCA_Select_Mute = false;
                if (Channel_Mute == false)
                {
                    // Needs at least one mute group. The range comes from group 0's data length,
                    // replaced by 42 on Appid 93, 94, 114 or 127.
                    int MuteGroupCount = Parent_Device.Mute_Group_Classes[0].Mute_Group_Data.Count;
                    if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                        MuteGroupCount = 42;
                    if (Channel_Local < MuteGroupCount && Channel_Local >= 0)
                    {
                        // Indexes DCA_Classes with the DCA fader index, so DCA_Classes needs an
                        // entry for every DCA fader.
                        for (int i = 0; i < Parent_Device.DCA_Channel_DataS.Length; i++)
                        {
                            if (Parent_Device.DCA_Channel_DataS[i].Channel_Mute && Parent_Device.DCA_Classes[i].DCA_Group_Data[Channel_Local])
                            {
                                _DCA_Select_Mute = true;
                            }
                        }
                    }
                    else
                    {
                        _DCA_Select_Mute = false;
                    }
                }
                else
                {
                    _DCA_Select_Mute = false;
                }
                if (Is_DAC)
                    _DCA_Select_Mute = false;
                return _DCA_Select_Mute;
            }
            // The stored value is overwritten on the next read; the setter only serves to raise
            // the notification.
            set
            {
                _DCA_Select_Mute = value;
                OnPropertyChanged("DCA_Select_Mute");
            }
        }
        public void Refresh_DCA_Select_Mute()
        {
            OnPropertyChanged("DCA_Select_Mute");
        }


        /// <summary>
        /// Oscillator selection as a number. On Appid 50 it is 1 when flag 0 is on, 2 when flag 4
        /// is on (flag 4 wins), else 0, the same mapping Oscillator_Change sends. Elsewhere it is
        /// the 1-based index of the first true flag, or 0. Example: flags
        /// [false,false,true,false,false] give 3 elsewhere but 0 on Appid 50.
        /// </summary>
        public int OSC_Freq
        {
            get
            {
                if (Parent_Device.Appid == 50)
                {
                    int TEMP = 0;
                    if (Oscillator_On[0])
                        TEMP = 1;
                    if (Oscillator_On[4])
                        TEMP = 2;
                    return TEMP;
                }
                else
                {
                    int TEMP = 0;
                    for (int i = 0; i < Oscillator_On.Count; i++)
                    {
                        if (Oscillator_On[i])
                        {
                            TEMP = i + 1;
                            break;
                        }
                    }
                    return TEMP;
                }
            }
        }
        /// <summary>
        /// Main_L and Main_R both read this field, so the setter notifies all three names.
        /// </summary>
        public bool Main_L_OR_R
        {
            get
            {
                return _Main_L_OR_R;
            }
            set
            {
                _Main_L_OR_R = value;
                OnPropertyChanged("Main_L_OR_R");
                OnPropertyChanged("Main_L");
                OnPropertyChanged("Main_R");
            }
        }
        public bool Main_L
        {
            get
            {
                return _Main_L_OR_R;
            }
            set
            {
                OnPropertyChanged("Main_L");
            }
        }
        public bool Main_R
        {
            get
            {
                return !_Main_L_OR_R;
            }
            set
            {
                OnPropertyChanged("Main_R");
            }
        }

        public ObservableCollection<ObservableCollection<string>> FBC_Data_STR
        {
            get
            {
                return _FBC_Data_STR;
            }
            set
            {
                _FBC_Data_STR = value;
                OnPropertyChanged("FBC_Data_STR");
            }
        }
        public ObservableCollection<bool> Oscillator_On
        {
            get
            {
                return _Oscillator_On;
            }
            set
            {
                _Oscillator_On = value;
                OnPropertyChanged("Oscillator_On");
            }
        }
        public ObservableCollection<int> Level_Bus_Gain_Num
        {
            get
            {
                return _Level_Bus_Gain_Num;
            }
            set
            {
                _Level_Bus_Gain_Num = value;
                OnPropertyChanged("Level_Bus_Gain_Num");
            }
        }

        public ObservableCollection<bool> TB_OSC_Assign_Inputs
        {
            get
            {
                return _TB_OSC_Assign_Inputs;
            }
            set
            {
                _TB_OSC_Assign_Inputs = value;
                OnPropertyChanged("TB_OSC_Assign_Inputs");
            }
        }
        public bool FBC_ON_OFF
        {
            get
            {
                return _FBC_ON_OFF;
            }
            set
            {
                _FBC_ON_OFF = value;
                OnPropertyChanged("FBC_ON_OFF");
            }
        }
        public string PAN_STR
        {
            get
            {
                return _PAN_STR;
            }
            set
            {
                _PAN_STR = value;
                OnPropertyChanged("PAN_STR");
            }
        }
        public string Delay_STR
        {
            get
            {
                return _Delay_STR;
            }
            set
            {
                _Delay_STR = value;
                OnPropertyChanged("Delay_STR");
            }
        }
        public int COMP_Meter
        {
            get
            {
                return _COMP_Meter;
            }
            set
            {
                _COMP_Meter = value;
                OnPropertyChanged("COMP_Meter");
            }
        }

        //GATE 发送值设置
        public int GATE_Send_Threshold
        {
            get
            {
                return _GATE_Send_Threshold;
            }
            set
            {
                _GATE_Send_Threshold = value;
                OnPropertyChanged("GATE_Send_Threshold");
            }
        }
        public int GATE_Send_Attack
        {
            get
            {
                return _GATE_Send_Attack;
            }
            set
            {
                _GATE_Send_Attack = value;
                OnPropertyChanged("GATE_Send_Attack");
            }
        }
        public int GATE_Send_Release
        {
            get
            {
                return _GATE_Send_Release;
            }
            set
            {
                _GATE_Send_Release = value;
                OnPropertyChanged("GATE_Send_Release");
            }
        }
        public int GATE_Depth
        {
            get
            {
                return _GATE_Depth;
            }
            set
            {
                _GATE_Depth = value;
                OnPropertyChanged("GATE_Depth");
            }
        }

        //COMP 发送值设置
        public int COMP_Send_Threshold
        {
            get
            {
                return _COMP_Send_Threshold;
            }
            set
            {
                _COMP_Send_Threshold = value;
                OnPropertyChanged("COMP_Send_Threshold");
            }
        }
        public int COMP_Send_Attack
        {
            get
            {
                return _COMP_Send_Attack;
            }
            set
            {
                _COMP_Send_Attack = value;
                OnPropertyChanged("COMP_Send_Attack");
            }
        }
        public int COMP_Send_Release
        {
            get
            {
                return _COMP_Send_Release;
            }
            set
            {
                _COMP_Send_Release = value;
                OnPropertyChanged("COMP_Send_Release");
            }
        }
        public int COMP_Send_Depth
        {
            get
            {
                return _COMP_Send_Depth;
            }
            set
            {
                _COMP_Send_Depth = value;
                OnPropertyChanged("COMP_Send_Depth");
            }
        }
        public int COMP_Send_Side_Chain
        {
            get
            {
                return _COMP_Send_Side_Chain;
            }
            set
            {
                _COMP_Send_Side_Chain = value;
                OnPropertyChanged("COMP_Send_Side_Chain");
            }
        }
        public int COMP_Send_Ratio
        {
            get
            {
                return _COMP_Send_Ratio;
            }
            set
            {
                _COMP_Send_Ratio = value;
                OnPropertyChanged("COMP_Send_Ratio");
            }
        }
        public int COMP_Send_Gain
        {
            get
            {
                return _COMP_Send_Gain;
            }
            set
            {
                _COMP_Send_Gain = value;
                OnPropertyChanged("COMP_Send_Gain");
            }
        }


        //GATE 显示设置
        public int GATE_Show_Threshold
        {
            get
            {
                return _GATE_Show_Threshold;
            }
            set
            {
                _GATE_Show_Threshold = value;
                OnPropertyChanged("GATE_Show_Threshold");
            }
        }
        public int Gate_Mode_Select
        {
            get
            {
                return _Gate_Mode_Select;
            }
            set
            {
                _Gate_Mode_Select = value;
                OnPropertyChanged("Gate_Mode_Select");
            }
        }
        public bool COMP_Mode_Select
        {
            get
            {
                return _COMP_Mode_Select;
            }
            set
            {
                _COMP_Mode_Select = value;
                OnPropertyChanged("COMP_Mode_Select");
            }
        }
        public int GATE_Show_Attack
        {
            get
            {
                return _GATE_Show_Attack;
            }
            set
            {
                _GATE_Show_Attack = value;
                OnPropertyChanged("GATE_Show_Attack");
            }
        }
        public int GATE_Show_Release
        {
            get
            {
                return _GATE_Show_Release;
            }
            set
            {
                _GATE_Show_Release = value;
                OnPropertyChanged("GATE_Show_Release");
            }
        }
        //COMP 显示设置
        public int COMP_Show_Threshold
        {
            get
            {
                return _COMP_Show_Threshold;
            }
            set
            {
                _COMP_Show_Threshold = value;
                OnPropertyChanged("COMP_Show_Threshold");
            }
        }
        public int COMP_Show_Attack
        {
            get
            {
                return _COMP_Show_Attack;
            }
            set
            {
                _COMP_Show_Attack = value;
                OnPropertyChanged("COMP_Show_Attack");
            }
        }
        public int COMP_Show_Release
        {
            get
            {
                return _COMP_Show_Release;
            }
            set
            {
                _COMP_Show_Release = value;
                OnPropertyChanged("COMP_Show_Release");
            }
        }
        public int COMP_Show_Depth
        {
            get
            {
                return _COMP_Show_Depth;
            }
            set
            {
                _COMP_Show_Depth = value;
                OnPropertyChanged("COMP_Show_Depth");
            }
        }
        public int COMP_Show_Side_Chain
        {
            get
            {
                return _COMP_Show_Side_Chain;
            }
            set
            {
                _COMP_Show_Side_Chain = value;
                OnPropertyChanged("COMP_Show_Side_Chain");
            }
        }
        public int COMP_Show_Side_Chain_Type
        {
            get
            {
                return _COMP_Show_Side_Chain_Type;
            }
            set
            {
                _COMP_Show_Side_Chain_Type = value;
                OnPropertyChanged("COMP_Show_Side_Chain_Type");
            }
        }
        public int COMP_Show_Side_Chain_Q
        {
            get
            {
                return _COMP_Show_Side_Chain_Q;
            }
            set
            {
                _COMP_Show_Side_Chain_Q = value;
                OnPropertyChanged("COMP_Show_Side_Chain_Q");
            }
        }
        public int COMP_Show_Side_Chain_Freq
        {
            get
            {
                return _COMP_Show_Side_Chain_Freq;
            }
            set
            {
                _COMP_Show_Side_Chain_Freq = value;
                OnPropertyChanged("COMP_Show_Side_Chain_Freq");
            }
        }
        public int COMP_Show_Side_Chain_Gain
        {
            get
            {
                return _COMP_Show_Side_Chain_Gain;
            }
            set
            {
                _COMP_Show_Side_Chain_Gain = value;
                OnPropertyChanged("COMP_Show_Side_Chain_Gain");
            }
        }
        public int COMP_Show_Ratio
        {
            get
            {
                return _COMP_Show_Ratio;
            }
            set
            {
                _COMP_Show_Ratio = value;
                OnPropertyChanged("COMP_Show_Ratio");
            }
        }
        public int COMP_Show_Gain
        {
            get
            {
                return _COMP_Show_Gain;
            }
            set
            {
                _COMP_Show_Gain = value;
                OnPropertyChanged("COMP_Show_Gain");
            }
        }
        public int Send_Delay
        {
            get
            {
                return _Send_Delay;
            }
            set
            {
                _Send_Delay = value;
                OnPropertyChanged("Send_Delay");
            }
        }
        /// <summary>
        /// The new index picks the Delay_Time_M text from Const_P.Delay_STR_M, so it has to lie
        /// within that table.
        /// </summary>
        public int Delay
        {
            get
            {
                return _Delay;
            }
            set
            {
                _Delay = value; Delay_Time_M = Const_P.Delay_STR_M[_Delay];
                OnPropertyChanged("Delay");
            }
        }
        public int Send_PRE_AMP
        {
            get
            {
                return _Send_PRE_AMP;
            }
            set
            {
                _Send_PRE_AMP = value;
                OnPropertyChanged("Send_PRE_AMP");
            }
        }
        public int PRE_AMP
        {
            get
            {
                return _PRE_AMP;
            }
            set
            {
                _PRE_AMP = value;
                // With no device yet, the value is stored but no notification is raised.
                if (Parent_Device==null)
                {
                    return;
                }
                if(Parent_Device.Appid==50)
                {
                    // When the TB/OSC patch row (48 on Appid 50, 24 on the other family) selects
                    // this channel, the device's TB/OSC view model gets the same preamp value.
                    if (Parent_Device.PATCH_Datas[0][48].Select_Index == Channel_Local)
                    {
                        Parent_Device.TB_CPV.PRE_AMP = _PRE_AMP;
                    }
                }
                else if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                {
                    if (Parent_Device.PATCH_Datas[0][24].Select_Index == Channel_Local)
                    {
                        Parent_Device.TB_CPV.PRE_AMP = _PRE_AMP;
                    }

                }
                OnPropertyChanged("PRE_AMP");
            }
        }

        /// <summary>
        /// Stored in the device's Panel_SETUP_Dates[4], so every strip of the device shares one
        /// link mode; Copy_Link copies a narrow set for mode 1 and a wide set for mode 0.
        /// </summary>
        public int Link_Mode
        {
            get
            {
                return Parent_Device.Panel_SETUP_Dates[4];
            }
            set
            {
                Parent_Device.Panel_SETUP_Dates[4] = value;
                OnPropertyChanged("Link_Mode");
            }
        }
        /// <summary>
        /// Re-raises Link_Mode after the shared panel setup value changes elsewhere.
        /// </summary>
        public void Refresh_Link_Model()
        {
            OnPropertyChanged("Link_Mode");
        }
        public int Send_Link_Mode
        {
            get
            {
                return _Send_Link_Mode;
            }
            set
            {
                _Send_Link_Mode = value;
                OnPropertyChanged("Send_Link_Mode");
            }
        }

        public bool Is_GATE_B_ON
        {
            get
            {
                return _Is_GATE_B_ON;
            }
            set
            {
                _Is_GATE_B_ON = value;
                OnPropertyChanged("Is_GATE_B_ON");
            }
        }
        public bool Is_Dyn_ON
        {
            get
            {
                return _Is_Dyn_ON;
            }
            set
            {
                _Is_Dyn_ON = value;
                OnPropertyChanged("Is_Dyn_ON");
            }
        }
        public bool Is_GATE_ON
        {
            get
            {
                return _Is_GATE_ON;
            }
            set
            {
                _Is_GATE_ON = value;
                OnPropertyChanged("Is_GATE_ON");
            }
        }
        public bool Is_COMP_ON
        {
            get
            {
                return _Is_COMP_ON;
            }
            set
            {
                _Is_COMP_ON = value;
                OnPropertyChanged("Is_COMP_ON");
            }
        }
        public bool Is_EQ_ON
        {
            get
            {
                return _Is_EQ_ON;
            }
            set
            {
                _Is_EQ_ON = value;
                OnPropertyChanged("Is_EQ_ON");
                OnPropertyChanged("EQ_Line_Brush");
            }
        }
        public bool Is_INS_Pre
        {
            get
            {
                return _Is_INS_Pre;
            }
            set
            {
                _Is_INS_Pre = value;
                OnPropertyChanged("Is_INS_Pre");
            }
        }
        public bool Is_INS_ON
        {
            get
            {
                return _Is_INS_ON;
            }
            set
            {
                _Is_INS_ON = value;
                OnPropertyChanged("Is_INS_ON");
            }
        }
        public bool Is_INS_Enable
        {
            get
            {
                return _Is_INS_Enable;
            }
            set
            {
                _Is_INS_Enable = value;
                OnPropertyChanged("Is_INS_Enable");
            }
        }
        /// <summary>
        /// Device-wide PFL solo flag held on Parent_Device, shared by every strip.
        /// </summary>
        public bool Solo_PFL
        {
            get
            {
                return Parent_Device._Solo_PFL;
            }
            set
            {
                Parent_Device._Solo_PFL = value;
                OnPropertyChanged("Solo_PFL");
            }
        }
        public void Refresh_Solo_PFL()
        {
            OnPropertyChanged("Solo_PFL");
        }
        public bool Is_MainAss
        {
            get
            {
                return _Is_MainAss;
            }
            set
            {
                _Is_MainAss = value;
                // Starts the bus mixer's refresh timer when it is not already running, so the bus
                // mixer view picks up the new main assignment on its next tick.
                if(BusMixer_Page_ViewModel.BMPV.Refresh_ALL_OPERATE_Timer.Enabled==false)
                BusMixer_Page_ViewModel.BMPV.Refresh_ALL_OPERATE_Timer.Start();
                OnPropertyChanged("Is_MainAss");
            }
        }
        public bool Is_Phase
        {
            get
            {
                return _Is_Phase;
            }
            set
            {
                _Is_Phase = value;
                OnPropertyChanged("Is_Phase");
            }
        }
        /// <summary>
        /// Mirrors to the TB/OSC view model under the same patch rule as PRE_AMP, and likewise
        /// raises no notification when Parent_Device is null.
        /// </summary>
        public bool Is_48V
        {
            get
            {
                return _Is_48V;
            }
            set
            {
                _Is_48V = value;
                if (Parent_Device == null)
                {
                    return;
                }
                if (Parent_Device.Appid == 50)
                {
                    if (Parent_Device.PATCH_Datas[0][48].Select_Index == Channel_Local)
                    {
                        Parent_Device.TB_CPV.Is_48V = _Is_48V;
                    }
                }
                else if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                {
                    if (Parent_Device.PATCH_Datas[0][24].Select_Index == Channel_Local)
                    {
                        Parent_Device.TB_CPV.Is_48V = _Is_48V;
                    }

                }
                OnPropertyChanged("Is_48V");
            }
        }
        public bool Is_Link
        {
            get
            {
                return _Is_Link;
            }
            set
            {
                _Is_Link = value;
                // TB/OSC and FX strips never keep a link, whatever value is assigned.
                if (Is_TBOSC || CT == Channel_Type.FX)
                {
                    _Is_Link = false;
                }
                if (CT == Channel_Type.MTX)
                {
                    // A matrix shows its pan control only while linked; Hidden keeps the layout
                    // space.
                    PAN_Visibility = _Is_Link ? Visibility.Visible : Visibility.Hidden;
                }
                // An unlinked strip stops flickering.
                if (_Is_Link == false)
                {
                    IS_Flicker = false;
                }

                OnPropertyChanged("Is_Link");
            }
        }
        public bool Is_Delay_ON
        {
            get
            {
                return _Is_Delay_ON;
            }
            set
            {
                _Is_Delay_ON = value;
                OnPropertyChanged("Is_Delay_ON");
            }
        }

        /// <summary>
        /// One entry per bus pair, padded to 8 with Collapsed: Visible when the even bus of the
        /// pair is linked. Appid 50 checks buses 48, 50 … 62; the other family checks 26, 28, 30
        /// and 32 for channels 0–25. Example on the other family: channel 5 with bus 28 linked
        /// gives Collapsed, Visible, then six Collapsed.
        /// </summary>
        public ObservableCollection<Visibility> Level_BUS_Set_Visibility
        {
            get
            {
                ObservableCollection<Visibility> TEMP = new ObservableCollection<Visibility>();
                if (Parent_Device.Appid == 50)
                {
                    // Because && binds tighter than ||, this accepts channels 0–47, 64–67 and
                    // exactly 68; all others get only padding.
                    if (!(Channel_Local >= 48 && Channel_Local <= 63) && !(Channel_Local >= 68) || Channel_Local == 68)
                    {
                        for (int i = 48; i < 64; i += 2)
                        {
                            if (Parent_Device.Get_Channel_Data_By_Dev_Num(i).Is_Link)
                            {
                                TEMP.Add(Visibility.Visible);
                            }
                            else
                            {
                                TEMP.Add(Visibility.Collapsed);
                            }
                        }
                    }
                }
                else if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                {
                    if (Channel_Local < 26)
                    {
                        for (int i = 26; i < 34; i += 2)
                        {
                            if (Parent_Device.Get_Channel_Data_By_Dev_Num(i).Is_Link)
                            {
                                TEMP.Add(Visibility.Visible);
                            }
                            else
                            {
                                TEMP.Add(Visibility.Collapsed);
                            }
                        }
                    }
                }
                while (TEMP.Count< 8)
                {
                    TEMP.Add(Visibility.Collapsed);
                }
                return TEMP;
            }
            set
            {
                OnPropertyChanged("Level_BUS_Set_Visibility");
            }
        }
        public void Refresh_Level_BUS_Set_Visibility()
        {
            OnPropertyChanged("Level_BUS_Set_Visibility");
        }
        #endregion
        #region EQ
        /// <summary>
        /// Ten EQ entries: 0 and 1 are the high and low filters, 2–5 the four bands, 6–9 disabled.
        /// Offline handlers replace single entries or the whole collection.
        /// </summary>
        public ObservableCollection<EQ_Parameter> Show_EQS
        {
            get
            {
                return _Show_EQS;
            }
            set
            {
                _Show_EQS = value;
                OnPropertyChanged("Show_EQS");
            }
        }
        #endregion
        #region MyCommand
        /// <summary>
        /// Commands bound by the views; the constructor creates each one around a handler of this
        /// class.
        /// </summary>
        public My_Command<object> Bool_P_Change_Command { get; set; }
        public My_Command<object> BUS_Mix_Main_Command { get; set; }
        public My_Command<object> BTN_Clcik_Change_Command { get; set; }
        public My_Command<object> TB_OSC_Assign_Inputs_Click_Command { get; set; }
        public My_Command<object> TB_OSC_Assign_Outputs_Click_Command { get; set; }
        public My_Command<object> GATE_COMP_Change_Command { get; set; }
        public My_Command EQ_Flat_Command { get; set; }
        public My_Command PAN_Value_Change_Command { get; set; }
        public My_Command PRE_AMP_Change_Command { get; set; }
        public My_Command Delay_Change_Command { get; set; }
        public My_Command<object> TBOSC_Level_Change_Command { get; set; }
        public My_Command<object> SOscillator_Freq_Change_Command { get; set; }
        public My_Command<object> FBC_ON_OFF_Change_Command { get; set; }
        public My_Command Link_Mode_Change_Command { get; set; }
        public My_Command<object> Digital_Gain_Change_Command { get; set; }
        public My_Command<object> Digital_Gain_On_OFF_Command { get; set; }
        public My_Command<object> Oscillator_Change_Command { get; set; }
        public My_Command<object> Group_Bool_Btn_ChangeCommand { get; set; }
        #endregion
        /// <summary>
        /// 构造函数
        /// </summary>
        public Channel_Page_ViewModel()
        {
            // Builds 28 send entries that point back at this view model; only the first 20 are
            // given names and types below.
            for (int i = 0; i < 28; i++)
            {
                _Level_DataContent.Add(new Level_Class { Parent_Channel = this, Num = i });
            }
            for (int i = 0; i < 16; i++)
            {
                // BUS entries use 1-based numbers: index 0 becomes "BUS1" with Channel_Type_Num 1.
                _Level_DataContent[i].Level_Names = "BUS" + (i + 1);
                _Level_DataContent[i].Level_Gain_Num = 0;
                _Level_DataContent[i].Send_Level_Gain_Num = 0;
                _Level_DataContent[i].Level_On = false;
                _Level_DataContent[i].Level_POST = false;
                _Level_DataContent[i].CT = Channel_Type.BUS;
                _Level_DataContent[i].Channel_Type_Num = i + 1;
            }
            for (int i = 16; i < 20; i++)
            {
                // FX entries are numbered from 1 with two digits: index 16 becomes "FX01" with
                // Channel_Type_Num 1.
                _Level_DataContent[i].Level_Names = "FX" + (i - 15).ToString("00");
                _Level_DataContent[i].Level_Gain_Num = 0;
                _Level_DataContent[i].Send_Level_Gain_Num = 0;
                _Level_DataContent[i].Level_On = false;
                _Level_DataContent[i].Level_POST = false;
                _Level_DataContent[i].CT = Channel_Type.FX;
                _Level_DataContent[i].Channel_Type_Num = i - 15;
            }
            // Eight bus gain slots; Copy_Link and Level_Bus_Change index them by position.
            for (int i = 0; i < 8; i++)
            {
                _Level_Bus_Gain_Num.Add(0);
            }

            // 24 TB/OSC input flags and a 4 by 3 FBC grid initialised to "-", the same text the
            // offline FBC switch writes back.
            for (int i = 0; i < 24; i++)
            {
                _TB_OSC_Assign_Inputs.Add(false);
            }
            for (int i = 0; i < 4; i++)
            {
                _FBC_Data_STR.Add(new ObservableCollection<string>());
                for (int j = 0; j < 3; j++)
                {
                    _FBC_Data_STR[i].Add("-");
                }
            }
            // Entries 0 and 1 are filters with type 2 at frequency indexes 0 and 480; entries 2–5
            // are bands with Q index 15, gain index 30 and frequency indexes 95, 188, 282 and 383;
            // entries 6–9 are created disabled. EQ_Falt_State reuses the band values.
            for (int i = 0; i < 10; i++)
            {
                if (i < 2)//High and Low
                {
                    EQ_Parameter TEMP = EQ_Parameter_Dev.GetNewEQ_Parameter();
                    TEMP.If_Disable_Channel = false; 
                    TEMP.Filter_Type = 2;
                    TEMP.Gain = 0;
                    Show_EQS.Add(TEMP);
                    if (i == 0) Show_EQS[i].Set_Freq_By_Index(0);
                    if (i == 1) Show_EQS[i].Set_Freq_By_Index(480);
                }
                else if (i < 6)//Eq1-4
                {
                    EQ_Parameter TEMP = EQ_Parameter_Dev.GetNewEQ_Parameter();
                    TEMP.If_Disable_Channel = false; 
                    TEMP.Gain = 0;
                    Show_EQS.Add(TEMP);
                    Show_EQS[i].Set_Q_By_Index(15);
                    Show_EQS[i].Set_Gain_By_Index(30);
                    if (i == 2) Show_EQS[i].Set_Freq_By_Index(95);
                    if (i == 3) Show_EQS[i].Set_Freq_By_Index(188);
                    if (i == 4) Show_EQS[i].Set_Freq_By_Index(282);
                    if (i == 5) Show_EQS[i].Set_Freq_By_Index(383);
                }
                else
                {
                    EQ_Parameter TEMP = EQ_Parameter_Dev.GetNewEQ_Parameter();
                    TEMP.If_Disable_Channel = true;
                    TEMP.Gain = 0;
                    Show_EQS.Add(TEMP);
                }
            }
            // The first 20 send entries show their level and POST controls; Change_Sample_Rate can
            // later collapse entries 18 and 19.
            for (int i = 0; i < 20; i++)
            {
                _Level_DataContent[i].Level_Set_Visibility = Visibility.Visible;
                _Level_DataContent[i].Level_POST_Set_Visibility = Visibility.Visible;
            }
            _Level_DataContent[19].Level_Set_Visibility = Visibility.Visible;
            _Level_DataContent[18].Level_Set_Visibility = Visibility.Visible;

            // Five oscillator flags; OSC_Freq on Appid 50 reads index 4, so at least five are
            // required.
            for (int i = 0; i < 5; i++)
            {
                _Oscillator_On.Add(false);
            }

            Bool_P_Change_Command = new My_Command<object>(Bool_P_Change);
            BUS_Mix_Main_Command = new My_Command<object>(BUS_Mix_Main_Change);
            BTN_Clcik_Change_Command = new My_Command<object>(BTN_Click_Change);
            TB_OSC_Assign_Inputs_Click_Command = new My_Command<object>(TB_OSC_Assign_Inputs_Click);
            TB_OSC_Assign_Outputs_Click_Command = new My_Command<object>(TB_OSC_Assign_Outputs_Click);
            EQ_Flat_Command = new My_Command(EQ_Flat);
            PAN_Value_Change_Command = new My_Command(PAN_Value_Change);
            PRE_AMP_Change_Command = new My_Command(PRE_AMP_Change);
            Delay_Change_Command = new My_Command(Delay_Change);
            GATE_COMP_Change_Command = new My_Command<object>(GATE_COMP_Change);
            FBC_ON_OFF_Change_Command = new My_Command<object>(FBC_ON_OFF_Change);
            Link_Mode_Change_Command = new My_Command(Link_Mode_Change);
            Digital_Gain_Change_Command = new My_Command<object>(Digital_Gain_Change);
            Digital_Gain_On_OFF_Command = new My_Command<object>(Digital_Gain_On_OFF_Change);
            TBOSC_Level_Change_Command = new My_Command<object>(TBOSC_Level_Change);
            SOscillator_Freq_Change_Command = new My_Command<object>(SOscillator_Freq_Change);
            Oscillator_Change_Command = new My_Command<object>(Oscillator_Change);
            Group_Bool_Btn_ChangeCommand = new My_Command<object>(Group_Bool_Btn_Click);
        }
        #region
        /// <summary>
        /// Ctrl carries a Source that is a Button_bool tagged "M_n" for mute group n or "D_n" for
        /// DCA group n; e.g. "D_3" toggles this channel in DCA group 3. A tag without a number
        /// after the underscore makes int.Parse throw.
        /// </summary>
        private void Group_Bool_Btn_Click(object Ctrl)
        {
            Button_bool BBL = (Button_bool)((dynamic)Ctrl).Source;
            string Tag_Ctrl = (string)BBL.Tag;
            string GorD = Tag_Ctrl.Split('_')[0];
            int Group_Num = int.Parse(Tag_Ctrl.Split('_')[1]);

            if (GorD == "M")
            {
                // Connected, only the change is sent. Offline, the membership table is written
                // directly and the currently selected channel and the group page are refreshed.
                if (MainViewModel.Is_Connect)
                {
                    Dm48.Bean.Send_Datas.SD.Send_Mute_Group_Change_Channel_Data(Group_Num, Channel_Local, BBL.Send_Bool);
                }
                else
                {
                    Parent_Device.Mute_Group_Classes[Group_Num].Mute_Group_Data[Channel_Local] = BBL.Send_Bool;
                    GainViewModel.GVM.Current_Channel_Data.Refersh_DCA_Mute();
                    DCA_Mute_Group_Page_ViewModel.VM.Refresh_Current_Data();
                }
            }
            if (GorD == "D")
            {
                if (MainViewModel.Is_Connect)
                {
                    Dm48.Bean.Send_Datas.SD.Send_DCA_Change_Channel_Datas(Group_Num, Channel_Local, BBL.Send_Bool);
                }
                else
                {
                    Parent_Device.DCA_Classes[Group_Num].DCA_Group_Data[Channel_Local] = BBL.Send_Bool;
                    GainViewModel.GVM.Current_Channel_Data.Refersh_DCA_Mute();
                    DCA_Mute_Group_Page_ViewModel.VM.Refresh_Current_Data();
                }
            }
        }
        /// <summary>
        /// Change_Type "G" sends or applies fader gain, "O" the main assignment, and "S" sends a
        /// channel change only when connected; other types do nothing.
        /// </summary>
        public void BUS_Mix_Main_Change(object Obj)
        {
            BusMixer_Ctrl_V BusMixer_Ctrl = (BusMixer_Ctrl_V)Obj;
            switch (BusMixer_Ctrl.Bus_Ctrl.Change_Type)
            {
                case "G":
                    if (MainViewModel.Is_Connect)
                        Dm48.Bean.Send_Datas.SD.Send_Fader_Gain(Channel_Local, BusMixer_Ctrl.Bus_Ctrl.Slider_Ctrl.Send_Num);
                    else
                        Channel_Show_Gain_Num = BusMixer_Ctrl.Bus_Ctrl.Slider_Ctrl.Send_Num;
                    break;
                case "O":
                    if (MainViewModel.Is_Connect)
                        Dm48.Bean.Send_Datas.SD.Send_MainFlag(Channel_Local, BusMixer_Ctrl.Bus_Ctrl.Is_ON_BTN.Send_Bool);
                    else
                        Is_MainAss = BusMixer_Ctrl.Bus_Ctrl.Is_ON_BTN.Send_Bool;
                    break;
                case "S":
                    if (MainViewModel.Is_Connect)
                        Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Channel(Channel_Local);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// The tag is an int bus number. Connected sends the assignment; offline only mirrors the
        /// button press.
        /// </summary>
        public void TB_OSC_Assign_Outputs_Click(object Obj)
        {
            Button_bool TEMP = (Button_bool)Obj;
            int Num = (int)TEMP.Tag;
            if (MainViewModel.Is_Connect)
            {
                Dm48.Bean.Send_Datas.SD.Send_BUS_Assign(Channel_Local, Num, TEMP.Send_Bool);
            }
            else
            {
                TEMP.Is_Press = TEMP.Send_Bool;
            }
        }
        /// <summary>
        /// On Appid 50 the button number is shifted by 16 to reach the device channel, so tag 2
        /// addresses channel 18; the other family uses the number as is. The channel's delay state
        /// is sent along with the new flag.
        /// </summary>
        public void TB_OSC_Assign_Inputs_Click(object Obj)
        {
            Button_bool TEMP = (Button_bool)Obj;
            int Num = (int)TEMP.Tag;

            if (MainViewModel.Is_Connect)
            {
                if (Parent_Device.Appid == 50)
                {
                    Dm48.Bean.Send_Datas.SD.Send_Delay_On_OFF(Num + 16, Parent_Device.Get_Channel_Data_By_Dev_Num(Num + 16).Is_Delay_ON, TEMP.Send_Bool);
                }
                else if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                {
                    Dm48.Bean.Send_Datas.SD.Send_Delay_On_OFF(Num, Parent_Device.Get_Channel_Data_By_Dev_Num(Num).Is_Delay_ON, TEMP.Send_Bool);
                }
            }
            else
            {
                TEMP.Is_Press = TEMP.Send_Bool;
            }
        }

        /// <summary>
        /// Re-raises the properties whose text depends on the language, then has each send entry
        /// refresh its POST label.
        /// </summary>
        public void Language_Change()
        {
            OnPropertyChanged("Link_Modes");
            OnPropertyChanged("Is_INS_Pre");
            OnPropertyChanged("COMP_Mode_Select");
            for (int i = 0; i < Level_DataContent.Count; i++)
            {
                Level_DataContent[i].Refresh_Level_POST();
            }
        }
        #endregion
        #region

        /// <summary>
        /// On Appid 50, for inputs 0–47, send entries 18 and 19 (FX03 and FX04) are shown at
        /// SAMPLING_RATE 0 and collapsed at any other rate.
        /// </summary>
        private void Change_Sample_Rate()
        {
            if (Parent_Device == null)
            {
                return;
            }
            if (Parent_Device.Appid == 50)
            {
                if (Channel_Local < 48)
                {
                    if (Parent_Device.SAMPLING_RATE == 0)
                    {
                        Level_DataContent[18].Level_Set_Visibility = Visibility.Visible;
                        Level_DataContent[19].Level_Set_Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Level_DataContent[18].Level_Set_Visibility = Visibility.Collapsed;
                        Level_DataContent[19].Level_Set_Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
        #region Ctrl
        /// <summary>
        /// Refused with a message while talkback is on. Offline the button mirrors its press; if
        /// the pressed number's flag is already on it becomes the only flag on, otherwise all flags
        /// clear.
        /// </summary>
        private void Oscillator_Change(object OBJ)
        {
            Button_bool TEMP = (Button_bool)OBJ;
            int Num = int.Parse((string)TEMP.Tag);
            if (Parent_Device.Is_Talk_Back)
            {
                MessageBox.Show("Please close talkback ON!");
                return;
            }
            if (MainViewModel.Is_Connect == false)
            {
                TEMP.Is_Press = TEMP.Send_Bool;
                if (Oscillator_On[Num] == true)
                {
                    for (int i = 0; i < Oscillator_On.Count; i++)
                    {
                        Oscillator_On[i] = false;
                    }
                    Oscillator_On[Num] = true;
                }
                else
                {
                    for (int i = 0; i < Oscillator_On.Count; i++)
                    {
                        Oscillator_On[i] = false;
                    }
                }
            }
            else
            {
                // Connected, button 0 sends frequency code 1, button 4 sends 2, and any other
                // button or switching off sends 0, the mapping OSC_Freq reads back on Appid 50.
                int OSC_Freq = 0;
                if (TEMP.Send_Bool == true)
                {
                    if (Num == 0) OSC_Freq = 1;
                    if (Num == 4) OSC_Freq = 2;
                }
                Dm48.Bean.Send_Datas.SD.Send_OSC_Freq(OSC_Freq);
            }
        }
        /// <summary>
        /// Connected, sends the current level together with the frequency looked up by the new
        /// index; offline only stores the index.
        /// </summary>
        private void SOscillator_Freq_Change(object OBJ)
        {
            Textbox_UD_V1 TEMP = (Textbox_UD_V1)OBJ;
            if (MainViewModel.Is_Connect)
            {
                Dm48.Bean.Send_Datas.SD.Send_OSC_Level_Freq(TBOSC_Level_Show_Threshold, Const_P.SOscillator_adjst_Freq_Dou[TEMP.Send_Num]);
            }
            else
            {
                SOscillator_Freq = TEMP.Send_Num;
            }
        }
        /// <summary>
        /// Level counterpart of SOscillator_Freq_Change: offline it only stores the new level.
        /// </summary>
        private void TBOSC_Level_Change(object OBJ)
        {
            Textbox_UD_V1 TEMP = (Textbox_UD_V1)OBJ;
            if (MainViewModel.Is_Connect)
            {
                // The level change takes its frequency from SOscillator_Freq, which while
                // connected follows the mixer's echo (Echo_Release).
                Dm48.Bean.Send_Datas.SD.Send_OSC_Level_Freq(TEMP.Send_Num, Const_P.SOscillator_adjst_Freq_Dou[SOscillator_Freq]);
            }
            else
            {
                TBOSC_Level_Show_Threshold = TEMP.Send_Num;
            }


        }
        /// <summary>
        /// The tag is "IN_n" or "OUT_n". Connected, IN sends direction 0 and any other prefix 1,
        /// then requests page 9 for that direction. Offline, only an exact "IN" or "OUT" prefix
        /// updates a value.
        /// </summary>
        private void Digital_Gain_Change(object OBJ)
        {
            Digital_Gain_Ctrl1 TEMP = (Digital_Gain_Ctrl1)OBJ;
            string[] SEQ = ((string)TEMP.Tag).Split('_');
            int Num = int.Parse(SEQ[1]);
            string IO_Num = SEQ[0];
            if (MainViewModel.Is_Connect)
            {
                Dm48.Bean.Send_Datas.SD.Send_Digital_Gain_Setup(Channel_Local, IO_Num == "IN" ? 0 : 1, TEMP.Slider_Ctrl.Send_Num);
                Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(9, IO_Num == "IN" ? 0 : 1, 0);
            }
            else
            {
                if (IO_Num == "IN")
                {
                    Digital_Input_Num = TEMP.Slider_Ctrl.Send_Num;
                }
                else if (IO_Num == "OUT")
                {
                    Digital_Output_Num = TEMP.Slider_Ctrl.Send_Num;
                }
            }
        }
        /// <summary>
        /// Same tag scheme as Digital_Gain_Change; connected it sends the on/off state and requests
        /// page 9, offline it only mirrors the button press.
        /// </summary>
        private void Digital_Gain_On_OFF_Change(object OBJ)
        {
            Digital_Gain_Ctrl1 TEMP = (Digital_Gain_Ctrl1)OBJ;
            string[] SEQ = ((string)TEMP.Tag).Split('_');
            int Num = int.Parse(SEQ[1]);
            string IO_Num = SEQ[0];
            if (MainViewModel.Is_Connect)
            {
                Dm48.Bean.Send_Datas.SD.Send_Digital_ON_OFF_Setup(Channel_Local, IO_Num == "IN" ? 0 : 1, TEMP.Channel_ON_OFF_BTN.Send_Bool);
                Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(9, IO_Num == "IN" ? 0 : 1, 0);
            }
            else
            {
                TEMP.Channel_ON_OFF_BTN.Is_Press = TEMP.Channel_ON_OFF_BTN.Send_Bool;
            }
        }
        /// <summary>
        /// Routed event from a fader whose Tag is the int channel number passed to
        /// "Change_Channel"; the event's Change_Type picks the action.
        /// </summary>
        public void Channel_Value_Change(object Sender, RoutedEventArgs e)
        {
            FaderUserControl TEMP = (FaderUserControl)Sender;
            int Num = (int)TEMP.Tag;
            FaderUserControl.FaderUserControl_RoutedEventArgs TEMP_E = e as FaderUserControl.FaderUserControl_RoutedEventArgs;
            switch (TEMP_E.Change_Type)
            {
                case "SELECT":
                    // Selecting the channel that is already current does nothing.
                    if (GainViewModel.GVM.Current_Channel_Data.Channel_Local == Channel_Local) return;
                    DM_Messenger_Comm.Notify("Change_Channel", Num.ToString());
                    break;
                case "GAIN":
                    if (MainViewModel.Is_Connect)
                    {
                        // A DCA fader sends its whole record (name, gain, mute, solo, colour) even
                        // when only the gain moved.
                        if (Is_DAC)
                        {
                            Dm48.Bean.Send_Datas.SD.Send_DCA_Name(Channel_Local, Channel_Names, Channel_Send_Gain_Num, Channel_Mute, Channel_Solo, Channel_Color_Num);
                        }
                        else
                        {
                            // When panel setup slot 0 is 1, touching another channel's fader first
                            // selects it, then the gain is sent.
                            if (Parent_Device.Panel_SETUP_Dates[0] == 1)
                            if (GainViewModel.GVM.Current_Channel_Data.Channel_Local != Channel_Local)
                            {
                               
                                    DM_Messenger_Comm.Notify("Change_Channel", Num.ToString());
                            }
                            Dm48.Bean.Send_Datas.SD.Send_Fader_Gain(Channel_Local);
                        }
                    }
                    else
                    {
                        Channel_Show_Gain_Num = Channel_Send_Gain_Num;
                    }
                    break;
                case "MUTE":
                    // Offline the local mute is set first; the send that follows runs in both
                    // modes.
                    if (MainViewModel.Is_Connect == false)
                    {
                        Channel_Mute = TEMP.Mute_Btn.Send_Bool;
                    }
                    if (Is_DAC)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_DCA_Name(Channel_Local, Channel_Names, Channel_Send_Gain_Num, TEMP.Mute_Btn.Send_Bool, Channel_Solo, Channel_Color_Num);
                    }
                    else
                    {
                        // On the second device family the TB/OSC mute button drives talkback
                        // instead of a fader mute.
                        if (Is_TBOSC && (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127))
                        {
                            Dm48.Bean.Send_Datas.SD.Send_Talk_Back(TEMP.Mute_Btn.Send_Bool);
                        }
                        else
                        {
                            Dm48.Bean.Send_Datas.SD.Send_Fader_Mute(Channel_Local, TEMP.Mute_Btn.Send_Bool);
                        }
                    }
                    break;
                case "SOLO":
                    // As with mute, offline applies locally and the send runs in both modes.
                    if (MainViewModel.Is_Connect == false)
                    {
                        Channel_Solo = TEMP.Solo_Btn.Send_Bool;
                    }
                    if (Is_DAC)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_DCA_Group_Solo(Channel_Local, TEMP.Solo_Btn.Send_Bool);
                    }
                    else
                    {
                        Dm48.Bean.Send_Datas.SD.Send_Fader_Solo(Channel_Local, TEMP.Solo_Btn.Send_Bool);
                    }
                    break;
                case "PAN":
                    if (MainViewModel.Is_Connect)
                        Dm48.Bean.Send_Datas.SD.Send_PAN(Channel_Local);
                    else
                        Channel_Show_PAN_Num = Channel_Send_PAN_Num;
                    break;
                // Gain steps are sent in both modes with direction 0 for down and 1 for up;
                // nothing is applied locally.
                case "Step_Down":
                    Dm48.Bean.Send_Datas.SD.Fader_Gain_Step(Channel_Local, 0);
                    break;
                case "Step_UP":
                    Dm48.Bean.Send_Datas.SD.Fader_Gain_Step(Channel_Local, 1);
                    break;
                default:
                    break;
            }
        }
        public void Channel_Name_Change_ACT(object Sender, RoutedEventArgs e)
        {
            // BT and OTG strips have fixed names, so the rename dialog is not opened for them.
            if (CT == Channel_Type.OTG || CT == Channel_Type.BT) return;
            FaderUserControl TEMP = (FaderUserControl)Sender;
            int Num = (int)TEMP.Tag;
            // The strip GainViewModel returns for the selected type and this fader's tag; the
            // offline rename of a non-DCA strip writes to it rather than to this instance.
            Channel_Page_ViewModel TEMP_Local = GainViewModel.GVM.Get_Channel_Data(GainViewModel.GVM.Select_Channel_Type, Num);
            Channel_Name_Change_Win Wins = new Channel_Name_Change_Win(Channel_Names, 8, 0);
            if (Wins.ShowDialog() == true)
            {
                if (Is_DAC)
                {
                    if (MainViewModel.Is_Connect)
                    {
                        // A DCA rename goes out as a full DCA record carrying the shown gain and
                        // current mute, solo and colour.
                        Dm48.Bean.Send_Datas.SD.Send_DCA_Name(Channel_Local, Wins.New_Name, Channel_Show_Gain_Num, Channel_Mute, Channel_Solo, Channel_Color_Num);
                    }
                    else
                    {
                        Channel_Names = Wins.New_Name;
                    }
                
                }
                else
                {
                    if (MainViewModel.Is_Connect)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_Channel_Name(Channel_Local, Wins.New_Name);
                    }
                    else
                    {
                        TEMP_Local.Channel_Names = Wins.New_Name;
                    }
                }
            }
        }
        #endregion
        #region Link
    
        /// <summary>
        /// Copies the chosen mode into the shared panel setup and sends that slot, in both modes.
        /// </summary>
        private void Link_Mode_Change()
        {
            Link_Mode = Send_Link_Mode;
            Dm48.Bean.Send_Datas.SD.Send_Panel_Setup(4);
        }
        #endregion
        #region Change_Eventin
        /// <summary>
        /// Connected sends the new FBC state. Offline mirrors the button and resets all 12 FBC
        /// texts to "-".
        /// </summary>
        public void FBC_ON_OFF_Change(object Ctrl_Tag)
        {
            Button_bool TEMP = (Button_bool)Ctrl_Tag;
            string Tag_STR = (string)TEMP.Tag;
            if (MainViewModel.Is_Connect)
            {
                Dm48.Bean.Send_Datas.SD.Send_FBC_ON_OFF(Channel_Local, TEMP.Send_Bool);
            }
            else
            {
                TEMP.Is_Press = TEMP.Send_Bool;
                for (int i = 0; i < 4; i++)
                {
                    FBC_Data_STR[i][1] = "-";
                    FBC_Data_STR[i][0] = "-";
                    FBC_Data_STR[i][2] = "-";
                }
            }
        }
        /// <summary>
        /// The tag names one gate or compressor parameter. A gate threshold is sent only when below
        /// the compressor's shown threshold, a compressor threshold only when above the gate's
        /// shown threshold; e.g. gate -20 against compressor -20 is not sent.
        /// </summary>
        public void GATE_COMP_Change(object tag)
        {
            string Tag_STR = (string)tag;
            if (MainViewModel.Is_Connect)
            {
                switch (Tag_STR)
                {
                    case "GATE_Threshold":
                        if (GATE_Send_Threshold >= COMP_Show_Threshold) return;
                        Dm48.Bean.Send_Datas.SD.Send_GATE_Threshold(Channel_Local);
                        break;
                    case "GATE_Attack":
                        Dm48.Bean.Send_Datas.SD.Send_GATE_Attack(Channel_Local);
                        break;
                    case "GATE_Release":
                        Dm48.Bean.Send_Datas.SD.Send_GATE_Release(Channel_Local, GATE_Send_Release);
                        break;
                    case "COMP_Release":
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Release(Channel_Local);
                        break;
                    case "COMP_Threshold":
                        if (COMP_Send_Threshold <= GATE_Show_Threshold) return;
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Threshold(Channel_Local, -1);
                        break;
                    case "COMP_Attack":
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Attack(Channel_Local);
                        break;
                    case "COMP_Ratio":
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Ratio(Channel_Local);
                        break;
                    case "COMP_Gain":
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Gain(Channel_Local);
                        break;
                    case "COMP_Side_Chain":
                        // The side-chain source uses selector 0 of the depth message;
                        // GATE_COMP_Change_Event uses selectors 1 to 4 for the other side-chain
                        // values.
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Side_Chain_Data_Depth(Channel_Local, COMP_Send_Side_Chain, 0);
                        break;
                }
            }
            else
            {
                // Offline every Send_ value is copied to its Show_ twin at once, whatever the tag;
                // GATE_Depth and the side-chain detail values are not part of this copy.
                GATE_Show_Threshold = GATE_Send_Threshold;
                GATE_Show_Attack = GATE_Send_Attack;
                GATE_Show_Release = GATE_Send_Release;
                COMP_Show_Threshold = COMP_Send_Threshold;
                COMP_Show_Attack = COMP_Send_Attack;
                COMP_Show_Release = COMP_Send_Release;
                COMP_Show_Depth = COMP_Send_Depth;
                COMP_Show_Ratio = COMP_Send_Ratio;
                COMP_Show_Gain = COMP_Send_Gain;
                COMP_Show_Side_Chain = COMP_Send_Side_Chain;
            }
        }
        /// <summary>
        /// Tags map to selectors: SideChainQ_Type 1, SideChainGain 2, SideChainFreq 3,
        /// SideChain_Type 4, while GATE_Depth has its own message; unknown tags send nothing.
        /// Offline the control just echoes its value.
        /// </summary>
        public void GATE_COMP_Change_Event(object sender, RoutedEventArgs e)
        {
            Textbox_UD_V1 TEMP = (Textbox_UD_V1)sender;
            string Tag_STR = (string)(TEMP as Textbox_UD_V1).Tag;
            if (MainViewModel.Is_Connect)
            {
                switch (Tag_STR)
                {
                    case "GATE_Depth":
                        Dm48.Bean.Send_Datas.SD.Send_GATE_Depth(Channel_Local, TEMP.Send_Num);
                        break;
                    case "SideChainQ_Type":
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Side_Chain_Data_Depth(Channel_Local, TEMP.Send_Num, 1);
                        break;
                    case "SideChainFreq":
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Side_Chain_Data_Depth(Channel_Local, TEMP.Send_Num, 3);
                        break;
                    case "SideChainGain":
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Side_Chain_Data_Depth(Channel_Local, TEMP.Send_Num, 2);
                        break;
                    case "SideChain_Type":
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Side_Chain_Data_Depth(Channel_Local, TEMP.Send_Num, 4);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                TEMP.Show_Num = TEMP.Send_Num;
            }
        }
        /// <summary>
        /// Connected sends this channel's delay; offline applies Send_Delay, which also updates
        /// Delay_Time_M.
        /// </summary>
        public void Delay_Change()
        {
            if (MainViewModel.Is_Connect)
            {
                Dm48.Bean.Send_Datas.SD.Send_Delay(Channel_Local);
            }
            else
            {
                Delay = Send_Delay;
            }
        }
        public void PRE_AMP_Change()
        {
            if (MainViewModel.Is_Connect)
            {
                // The TB/OSC strip is addressed by its fixed number, 48 on Appid 50 and by
                // default, 24 on Appid 93, 94, 114 or 127.
                if (Is_TBOSC)
                {
                    int TB_OSC_Num = 48;
                    if (Parent_Device.Appid == 50)
                        TB_OSC_Num = 48;
                    if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                        TB_OSC_Num = 24;

                    Dm48.Bean.Send_Datas.SD.Send_Pre_AMP(TB_OSC_Num, Send_PRE_AMP);
                }
                else
                {
                    Dm48.Bean.Send_Datas.SD.Send_Pre_AMP(Channel_Local, Send_PRE_AMP);
                }
            }
            else
            {
                PRE_AMP = Send_PRE_AMP;
            }
        }
        /// <summary>
        /// Same connected/offline split as the fader's PAN case.
        /// </summary>
        public void PAN_Value_Change()
        {
            if (MainViewModel.Is_Connect)
                Dm48.Bean.Send_Datas.SD.Send_PAN(Channel_Local);
            else
                Channel_Show_PAN_Num = Channel_Send_PAN_Num;
        }
        /// <summary>
        /// After confirmation only the flat request is sent, in both modes; the local flat layout
        /// is applied by EQ_Falt_State.
        /// </summary>
        public void EQ_Flat()
        {
            if (MessageBox.Show("Are you sure flat this channel PEQ?", "WARNING", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                Dm48.Bean.Send_Datas.SD.Send_EQ_Falt(Channel_Local);
            }
        }
        /// <summary>
        /// The sent band number and the Show_EQS index are both EQ_NUM + 1. Q goes out as Q_Index +
        /// 2 and type as Filter_Type - 1; offline the whole parameter replaces that entry.
        /// </summary>
        public void EQ_N_Change(object sender, RoutedEventArgs e)
        {
            EQ_P1_RoutedEventArgs TEMP = e as EQ_P1_RoutedEventArgs;
            if (MainViewModel.Is_Connect)
            {
                if (TEMP.Change_Type == "F")
                {
                    Dm48.Bean.Send_Datas.SD.Send_EQ_Freq(Channel_Local, TEMP.EQ_NUM + 1, TEMP.EQ_P.F_Index);
                }

                if (TEMP.Change_Type == "Q")
                {
                    Dm48.Bean.Send_Datas.SD.Send_Q_or_Type(Channel_Local, TEMP.EQ_NUM + 1, TEMP.EQ_P.Q_Index + 2);
                }

                if (TEMP.Change_Type == "G")
                {
                    Dm48.Bean.Send_Datas.SD.Send_EQ_Gain(Channel_Local, TEMP.EQ_NUM + 1, TEMP.EQ_P.G_Index);
                }
                if (TEMP.Change_Type == "T")
                {
                    Dm48.Bean.Send_Datas.SD.Send_Q_or_Type(Channel_Local, TEMP.EQ_NUM + 1, TEMP.EQ_P.Filter_Type - 1);
                }
            }
            else
            {
                Show_EQS[TEMP.EQ_NUM + 1] = TEMP.EQ_P;
            }
        }
        public void FFT_Draw_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// Compares the dragged set with Show_EQS at the same index and sends only fields that
        /// differ, using the index directly as the band number. A frequency change on entries 0 or
        /// 1 also schedules the delayed page refresh.
        /// </summary>
        public void Draw_EQ_Change(object sender, RoutedEventArgs e)
        {

            EQ_P_RoutedEventArgs TEMP = e as EQ_P_RoutedEventArgs;
            if (MainViewModel.Is_Connect)
            {
                EQ_Parameter TEMP_D = TEMP.EQ_Ps[TEMP.Current_Channel];
                if (TEMP_D.F_Index != Show_EQS[TEMP.Current_Channel].F_Index)
                {
                    Dm48.Bean.Send_Datas.SD.Send_EQ_Freq(Channel_Local, TEMP.Current_Channel, TEMP_D.F_Index);
                    if (TEMP.Current_Channel < 2)
                    {
                        // The task sleeps 200 ms on a pool thread and then requests page 0; while
                        // one is pending, further edits do not start another.
                        if (EQ_HL_Refresh == null || EQ_HL_Refresh.IsCompleted)
                            EQ_HL_Refresh = Task.Factory.StartNew(() =>
                            {
                                System.Threading.Thread.Sleep(200);
                                Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(0, 0, 1);
                            }
                            );
                    }
                }
                if (TEMP_D.Q_Index != Show_EQS[TEMP.Current_Channel].Q_Index)
                {
                    Dm48.Bean.Send_Datas.SD.Send_Q_or_Type(Channel_Local, TEMP.Current_Channel, TEMP_D.Q_Index + 2);
                }
                if (TEMP_D.G_Index != Show_EQS[TEMP.Current_Channel].G_Index)
                {
                    Dm48.Bean.Send_Datas.SD.Send_EQ_Gain(Channel_Local, TEMP.Current_Channel, TEMP_D.G_Index);
                }
            }
            else
            {
                // Offline the whole collection is replaced by the event's list, so views bound to
                // Show_EQS rebind.
                Show_EQS = TEMP.EQ_Ps;
            }
        }
        
        /// <summary>
        /// HOL "H" addresses filter 0 and anything else filter 1. Frequency, type and bypass
        /// changes are each followed by the same delayed page refresh; the type is sent as
        /// Filter_Type without offset.
        /// </summary>
        public void EQ_HL_Change(object sender, RoutedEventArgs e)
        {
            EQ_P2_RoutedEventArgs TEMP = e as EQ_P2_RoutedEventArgs;
            if (MainViewModel.Is_Connect)
            {
                if (TEMP.Change_Type == "F")
                {
                    Dm48.Bean.Send_Datas.SD.Send_EQ_Freq(Channel_Local, TEMP.HOL == "H" ? 0 : 1, TEMP.EQ_P.F_Index);
                    if (EQ_HL_Refresh == null || EQ_HL_Refresh.IsCompleted)
                        EQ_HL_Refresh = Task.Factory.StartNew(() =>
                        {
                            System.Threading.Thread.Sleep(200);
                            Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(0, 0, 1);
                        }
                        );
                }
                else if (TEMP.Change_Type == "T")
                {
                    Dm48.Bean.Send_Datas.SD.Send_Q_or_Type(Channel_Local, TEMP.HOL == "H" ? 0 : 1, TEMP.EQ_P.Filter_Type);
                    if (EQ_HL_Refresh == null || EQ_HL_Refresh.IsCompleted)
                        EQ_HL_Refresh = Task.Factory.StartNew(() =>
                        {
                            System.Threading.Thread.Sleep(200);
                            Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(0, 0, 1);
                        }
                        );
                }
                else if (TEMP.Change_Type == "C")
                {
                    Dm48.Bean.Send_Datas.SD.Send_HL_Bypass(Channel_Local, TEMP.HOL == "H" ? 0 : 1, TEMP.EQ_P.If_Disable_Channel);
                    if (EQ_HL_Refresh == null || EQ_HL_Refresh.IsCompleted)
                        EQ_HL_Refresh = Task.Factory.StartNew(() =>
                        {
                            System.Threading.Thread.Sleep(200);
                            Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(0, 0, 1);
                        }
                        );
                }
            }
            else
            {
                // Offline the edited filter replaces entry 0 or 1 directly.
                Show_EQS[TEMP.HOL == "H" ? 0 : 1] = TEMP.EQ_P;
            }

        }
        public void Nslider_Hor_Value_Change(object sender, RoutedEventArgs e)
        {
            Nslider_Hor TEMP = (Nslider_Hor)sender;
            // The slider simply displays the value it produced; nothing is sent.
            TEMP.Show_Value = TEMP.Change_Value;
        }
        #endregion
        #region BTN_Click
        /// <summary>
        /// "Solo Clear" sends a clear when connected, or clears solo on every channel and DCA view
        /// model offline; "Mute Clear" is broadcast as a message in both modes.
        /// </summary>
        private void BTN_Click_Change(object Ctrl_Tag)
        {
            string Tag_STR = (string)Ctrl_Tag;
            switch (Tag_STR)
            {
                case "Solo Clear":
                    bool TEMP = false;
                    if (MainViewModel.Is_Connect)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_Solo_Clear();
                    }
                    else
                    {
                        foreach (var item in Parent_Device.Channel_DataS)
                        {
                            item.Channel_Solo = TEMP;
                        }
                        foreach (var item in Parent_Device.DCA_Channel_DataS)
                        {
                            item.Channel_Solo = TEMP;
                        }
                    }
                    break;
                case "Mute Clear":
                    DM_Messenger_Comm.Notify("Clear_Mute");
                    break;
            }


        }
        #endregion
        #region Bool_BTN_Change
        /// <summary>
        /// MAIN-L and MAIN-R are handled and return before the generic offline press echo below.
        /// Most later cases call the sender whatever MainViewModel.Is_Connect is.
        /// </summary>
        private void Bool_P_Change(object Ctrl_Tag)
        {
            Button_bool TEMP = (Button_bool)Ctrl_Tag;
            string Tag_STR = (string)(TEMP as Button_bool).Tag;
            switch (Tag_STR)
            {
                case "MAIN-L":
                    if (MainViewModel.Is_Connect)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_MAIN_L_OR_R(true);
                    }
                    else
                    {
                        Main_L_OR_R = true;
                    }
                    return;
                case "MAIN-R":
                    if (MainViewModel.Is_Connect)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_MAIN_L_OR_R(false);
                    }
                    else
                    {
                        Main_L_OR_R = false;
                    }
                    return;
            }
            // Offline the button shows its new state immediately; connected it waits for its bound
            // value to change.
            if (MainViewModel.Is_Connect == false)
            {
                TEMP.Is_Press = TEMP.Send_Bool;
            }
            switch (Tag_STR)
            {
                case "INS_POSITION":
                    Dm48.Bean.Send_Datas.SD.Send_InsPost(Channel_Local, TEMP.Send_Bool);
                    break;
                case "INS_SW":
                    Dm48.Bean.Send_Datas.SD.Send_InsONOFF(Channel_Local, TEMP.Send_Bool);
                    break;
                case "Talk_Back":
                    // The TB/OSC strip refuses talkback while its patch is off or any oscillator
                    // runs, and resets the device talkback flag.
                    if (Is_TBOSC)
                    {
                        if(Parent_Device.Is_Patch_OFF)
                        {
                            Parent_Device.Is_Talk_Back = false;
                            MessageBox.Show("Please open TB/OSC channel patch!");
                            return;
                        }
                        for (int i = 0; i < Oscillator_On.Count; i++)
                        {
                            if (Oscillator_On[i])
                            {
                                Parent_Device.Is_Talk_Back = false;
                                MessageBox.Show("Please close Oscillator!");
                                return;
                            }
                        }

                    }
                    Dm48.Bean.Send_Datas.SD.Send_Talk_Back(TEMP.Send_Bool);
                    break;
                case "MainAss":
                    Dm48.Bean.Send_Datas.SD.Send_MainFlag(Channel_Local, TEMP.Send_Bool);
                    break;
                case "Phase":
                    Dm48.Bean.Send_Datas.SD.Send_Phase(Channel_Local, TEMP.Send_Bool);
                    break;
                case "48V":
                    // Offline nothing is sent, although the press echo above has already changed
                    // the button. Switching phantom power on requires confirming the localized
                    // warning.
                    if (MainViewModel.Is_Connect == false) return;
                    if (TEMP.Send_Bool == true)
                    {
                        if (MessageBox.Show(Library_For_All.LocalizationXamlManager.GetString("DC48_Warning"), "", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                        {
                            return;
                        }
                    }
                    if (Is_TBOSC)
                    {
                        int TB_OSC_num = 48;
                        if (Parent_Device.Appid == 50)
                            TB_OSC_num = 48;
                        if (Parent_Device.Appid == 93 || Parent_Device.Appid == 94 || Parent_Device.Appid == 114 || Parent_Device.Appid == 127)
                            TB_OSC_num = 24;

                        Dm48.Bean.Send_Datas.SD.Send_DV48(TB_OSC_num, TEMP.Send_Bool);
                    }
                    else
                    {
                        Dm48.Bean.Send_Datas.SD.Send_DV48(Channel_Local, TEMP.Send_Bool);
                    }
                    break;
                case "Link":
                    if (MainViewModel.Is_Connect)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_Fader_Link(Channel_Local, TEMP.Send_Bool);
                    }
                    else
                    {

                        // Strips link in pairs: n = floor(Channel_Local / 2), and channels 2n and
                        // 2n+1 get the same flag; e.g. channel 5 links 4 and 5.
                        int n = (int)Math.Floor(Channel_Local / 2.0);
                        int Channel1 = n * 2 + 1;
                        int Channel2 = n * 2;
                        Parent_Device.Get_Channel_Data_By_Dev_Num(Channel1).Is_Link = Parent_Device.Get_Channel_Data_By_Dev_Num(Channel2).Is_Link = TEMP.Send_Bool;
                        // For a bus or matrix, every strip's send entry that refers to it (same CT
                        // and Channel_Type_Num) redraws its link state.
                        if (CT == Channel_Type.BUS || CT == Channel_Type.MTX)
                        {
                            for (int i = 0; i < Parent_Device.Channel_DataS.Length; i++)
                            {
                                for (int j = 0; j < Parent_Device.Get_Channel_Data_By_Dev_Num(i).Level_DataContent.Count; j++)
                                {
                                    if (CT == Parent_Device.Get_Channel_Data_By_Dev_Num(i).Level_DataContent[j].CT && Channel_Type_Num == Parent_Device.Get_Channel_Data_By_Dev_Num(i).Level_DataContent[j].Channel_Type_Num)
                                    {
                                        Parent_Device.Get_Channel_Data_By_Dev_Num(i).Level_DataContent[j].Refresh_Link();
                                    }
                                }
                            }
                        }
                    }
                    break;
                case "Delay_ON":
                    // Also passes this channel's TB/OSC input assignment, or false when the index
                    // lies beyond that list.
                    Dm48.Bean.Send_Datas.SD.Send_Delay_On_OFF(Channel_Local, TEMP.Send_Bool, Channel_Local < Parent_Device.TB_CPV.TB_OSC_Assign_Inputs.Count ? Parent_Device.TB_CPV.TB_OSC_Assign_Inputs[Channel_Local] : false);
                    break;
                case "EQ_ON":
                    Dm48.Bean.Send_Datas.SD.Send_EQ_ON_OFF(Channel_Local, TEMP.Send_Bool);
   
                    break;
                case "Dyn_ON":
                    Dm48.Bean.Send_Datas.SD.Send_Dyn_ON_OFF(Channel_Local);
                    break;
                case "GATE_ON":
                    Dm48.Bean.Send_Datas.SD.Send_Gate_or_COMP_Dyn(Channel_Local, TEMP.Send_Bool, true);
                    break;
                case "COMP_ON":
                    Dm48.Bean.Send_Datas.SD.Send_Gate_or_COMP_Dyn(Channel_Local, TEMP.Send_Bool, false);
                    break;
                case "Solo":
                    // Offline the device resyncs solo between DCA faders and their channels after
                    // the send.
                    if (Is_DAC)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_DCA_Group_Solo(Channel_Local, TEMP.Send_Bool);
                        if (MainViewModel.Is_Connect == false)Parent_Device.Refresh_SOLO_Group_To_Channel(Channel_Local);
                    }
                    else
                    {
                        Dm48.Bean.Send_Datas.SD.Send_Fader_Solo(Channel_Local, TEMP.Send_Bool);
                        if (MainViewModel.Is_Connect == false) Parent_Device.Refresh_SOLO_Channel_To_Group();
                    }
                    break;
                case "Mute":
                    // The TB/OSC mute button drives talkback under the same patch and oscillator
                    // guards, setting the device flag before sending.
                    if (Is_TBOSC)
                    {
                        if (Parent_Device.Is_Patch_OFF)
                        {
                            MessageBox.Show("Please open TB/OSC channel patch!");
                            return;
                        }
                        for (int i = 0; i < Oscillator_On.Count; i++)
                        {
                            if (Oscillator_On[i])
                            {
                                MessageBox.Show("Please close Oscillator!");
                                return;
                            }
                        }
                        Parent_Device.Is_Talk_Back = TEMP.Send_Bool;
                        Dm48.Bean.Send_Datas.SD.Send_Talk_Back(TEMP.Send_Bool);
                    }
                    else
                    {
                        if (Is_DAC)
                        {
                            Dm48.Bean.Send_Datas.SD.Send_DCA_Name(Channel_Local, Channel_Names, Channel_Send_Gain_Num, TEMP.Send_Bool, Channel_Solo, Channel_Color_Num);
                        }
                        else
                        {
                            Dm48.Bean.Send_Datas.SD.Send_Fader_Mute(Channel_Local, TEMP.Send_Bool);
                            if (MainViewModel.Is_Connect == false) Parent_Device.Refresh_MUTE_Channel_To_Group();
                        }
                    }
                    break;
                case "Solo_PFL":
                    // Offline the device refreshes its PFL state before the setup is sent.
                    if (MainViewModel.Is_Connect == false) Parent_Device.Refersh_Solo_PFL();
                    Dm48.Bean.Send_Datas.SD.Send_Solo_PFL_Setup(TEMP.Send_Bool);
                    break;
                case "Solo Clear":
                    bool TEMP_b = false;
                    if (MainViewModel.Is_Connect)
                    {
                        Dm48.Bean.Send_Datas.SD.Send_Solo_Clear();
                    }
                    else
                    {
                        // Offline the clear button also releases itself after every solo is
                        // cleared.
                        TEMP.Is_Press =false;
                        foreach (var item in Parent_Device.Channel_DataS)
                        {
                            item.Channel_Solo = TEMP_b;
                        }
                        foreach (var item in Parent_Device.DCA_Channel_DataS)
                        {
                            item.Channel_Solo = TEMP_b;
                        }
                    }
                    break;
                case "Mute Clear":
                    DM_Messenger_Comm.Notify("Clear_Mute");
                    break;
                case "COMP_Model":
                    // Only when connected, and only while the compressor threshold is above the
                    // gate's; the mode is sent through the threshold message as 0 when pressed and
                    // 1 otherwise.
                    if (MainViewModel.Is_Connect)
                    {
                        if (COMP_Send_Threshold <= GATE_Show_Threshold) return;
                        Dm48.Bean.Send_Datas.SD.Send_COMP_Threshold(Channel_Local, TEMP.Send_Bool ? 0 : 1);
                    }
                    else
                    {

                    }
                    break;
                case "RTA_ON":
                    // Writes the shared analyzer switch and lets the GEQ page refresh its own
                    // view.
                    RTA_ON = TEMP.Send_Bool;
                    GEQ_Page_ViewModel.GEQPVM.RTA_ON_OFF_Refresh();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Hovering the gate or compressor area asks the device for page 0 with 0 for "GATE" and 1
        /// otherwise, plus 1 or 0 from MainViewModel.Device_Show_EQS_Or_HL.
        /// </summary>
        public void COMP_GATE_UI_CHANGE(object sender, MouseEventArgs e)
        {
            Grid TEMP = (Grid)sender;
            string Tag_STR = (string)(TEMP as Grid).Tag;
            Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(0, Tag_STR == "GATE" ? 0 : 1, MainViewModel.Device_Show_EQS_Or_HL ? 1 : 0);
        }
        #endregion
        /// <summary>
        /// Applies the flat layout locally: both filters type 3, the low one at frequency index 0
        /// and the high one at the last FreqTable index, bands reset to the constructor values.
        /// Entries 6–9 are untouched.
        /// </summary>
        public void EQ_Falt_State()
        {
            Show_EQS[0].Filter_Type = 3;
            Show_EQS[0].Set_Freq_By_Index(0);
            Show_EQS[1].Filter_Type = 3;
            Show_EQS[1].Set_Freq_By_Index(FFTConstaint.FreqTable.Length - 1);
            for (int i = 2; i < 6; i++)
            {
                Show_EQS[i].Set_Q_By_Index(15);
                Show_EQS[i].Set_Gain_By_Index(30);
            }
            Show_EQS[2].Set_Freq_By_Index(95);
            Show_EQS[3].Set_Freq_By_Index(188);
            Show_EQS[4].Set_Freq_By_Index(282);
            Show_EQS[5].Set_Freq_By_Index(383);
        }
        /// <summary>
        /// PATCH设置界面窗口逻辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// 
        public void Patch_Set(object sender, MouseButtonEventArgs e)
        {
            // The static PW blocks a second window. Data and page 13 are requested before the
            // modal dialog opens; the static is cleared once it closes.
            if (View.PATCH_Win.PW != null) return;
            View.PATCH_Win.PW = new PATCH_Win();
            View.PATCH_Win.PW.DataContext = PATCH_Win_ViewModel.VM;
            PATCH_Win_ViewModel.VM.Refersh_Data(0);
            Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(13, 0, 0);
            View.PATCH_Win.PW.ShowDialog();
            View.PATCH_Win.PW = null;
        }
        public void Level_Bus_Change(object sender, RoutedEventArgs e)
        {
            // The string tag is the bus pair index into Level_Bus_Gain_Num, which holds 8 slots.
            Bus_Link_Ctrl TEMP = (Bus_Link_Ctrl)sender;
            int Num = int.Parse((string)TEMP.Tag);
            if (MainViewModel.Is_Connect)
            {
                Dm48.Bean.Send_Datas.SD.Send_Level_Bus(Channel_Local, Num, TEMP.Send_PAN_Num);
            }
            else
            {
                Level_Bus_Gain_Num[Num] = TEMP.Send_PAN_Num;
            }
        }

        /// <summary>
        /// White when this DCA has any member, black otherwise; Refresh_Is_Has_DCA_Data re-raises
        /// it and the setter only notifies.
        /// </summary>
        public Brush Is_Has_DCA_Data_Foreground
        {
            get
            {
                return Is_Has_DCA_Data ? Brushes.White : Brushes.Black;
            }
            set
            {

                OnPropertyChanged("Is_Has_DCA_Data_Foreground");
            }
        }
        public bool Is_Has_DCA_Data
        {
            get
            {
                return Is_Has_DCA_Data_Return();
            }
        }
        public void Refresh_Is_Has_DCA_Data()
        {
            OnPropertyChanged("Is_Has_DCA_Data_Foreground");
        }
        /// <summary>
        /// Meaningful only for a DCA fader, whose Channel_Local indexes DCA_Classes. Appid 50 scans
        /// 76 members, skipping 66 and 67 at SAMPLING_RATE 1; other devices scan 40. Example: a DCA
        /// whose only member is 66 reads false at SAMPLING_RATE 1.
        /// </summary>
        public bool Is_Has_DCA_Data_Return()
        {
            bool TEMP = false;
            if (Is_DAC)
            {
                if (Parent_Device.Appid == 50)
                {
                    int NUM = 76;
                    for (int i = 0; i < NUM; i++)
                    {
                        if (Parent_Device.SAMPLING_RATE == 1 && (i > 65 && i < 68))
                        {
                            continue;
                        }
                        if (Parent_Device.DCA_Classes[Channel_Local].DCA_Group_Data[i])
                            TEMP = true;
                    }

                }
                else
                {
                    int NUM = 40;
                    for (int i = 0; i < NUM; i++)
                    {
                        if (Parent_Device.DCA_Classes[Channel_Local].DCA_Group_Data[i])
                            TEMP = true;
                    }
                }
            }
            return TEMP;
        }
        public void Copy_Link(Channel_Page_ViewModel CPV)
        {
            // Mode 1 copies gain, solo, mute, processing switches and link from the partner.
            // Writes go to backing fields, so no change notifications or setter side effects
            // occur. Other modes copy nothing.
            if (Link_Mode == 1)
            {
                _Channel_Send_Gain_Num = CPV.Channel_Send_Gain_Num;
                _Channel_Show_Gain_Num = CPV.Channel_Show_Gain_Num;

                _Channel_Solo = CPV.Channel_Solo;
                _Channel_Mute = CPV.Channel_Mute;
                _Is_COMP_ON = CPV.Is_COMP_ON;
                _Is_GATE_ON = CPV.Is_GATE_ON;
                _Is_EQ_ON = CPV.Is_EQ_ON;

                _Is_Link = CPV.Is_Link;

            }
            else if (Link_Mode == 0)
            {
                Console.WriteLine("開始時間{0}", DateTime.Now.ToLongTimeString());
                // Mode 0 copies almost every channel setting by field. Only PRE_AMP, GATE_Depth
                // and the side-chain Show_ values go through setters, so they alone notify and
                // PRE_AMP may mirror to the TB/OSC view model.
                _COMP_Mode_Select = CPV.COMP_Mode_Select;
                _Gate_Mode_Select = CPV.Gate_Mode_Select;
                _Channel_Solo = CPV.Channel_Solo;
                _Is_48V = CPV.Is_48V;
                _Is_MainAss = CPV.Is_MainAss;

                // Loops over this strip's counts; the partner needs at least as many bus gains and
                // TB/OSC inputs, which the constructor gives both.
                for (int i = 0; i < Level_Bus_Gain_Num.Count; i++)
                {
                    _Level_Bus_Gain_Num[i] = CPV.Level_Bus_Gain_Num[i];
                }
                _Digital_Input_Num = CPV.Digital_Input_Num;
                _Channel_Send_Gain_Num = CPV.Channel_Send_Gain_Num;
                _Channel_Show_Gain_Num = CPV.Channel_Show_Gain_Num;
                _Channel_Mute = CPV.Channel_Mute;
                _Delay_Time_M = CPV.Delay_Time_M;
                _Is_COMP_ON = CPV.Is_COMP_ON;
                _Is_GATE_ON = CPV.Is_GATE_ON;
                _Is_EQ_ON = CPV.Is_EQ_ON;
                _Send_Delay = CPV.Send_Delay;
                _Delay = CPV.Delay;
                _Delay_STR = CPV.Delay_STR;
                _GATE_Show_Threshold = CPV.GATE_Show_Threshold;
                _GATE_Show_Attack = CPV.GATE_Show_Attack;
                _GATE_Show_Release = CPV.GATE_Show_Release;
                _GATE_Send_Threshold = CPV.GATE_Send_Threshold;
                _GATE_Send_Attack = CPV.GATE_Send_Attack;
                _GATE_Send_Release = CPV.GATE_Send_Release;
                _COMP_Show_Threshold = CPV.COMP_Show_Threshold;
                _COMP_Show_Attack = CPV.COMP_Show_Attack;
                _COMP_Show_Release = CPV.COMP_Show_Release;
                _COMP_Show_Depth = CPV.COMP_Show_Depth;
                _COMP_Show_Ratio = CPV.COMP_Show_Ratio;
                _COMP_Show_Gain = CPV.COMP_Show_Gain;

                _COMP_Send_Threshold = CPV.COMP_Send_Threshold;
                _COMP_Send_Attack = CPV.COMP_Send_Attack;
                _COMP_Send_Release = CPV.COMP_Send_Release;
                _COMP_Send_Depth = CPV.COMP_Send_Depth;
                _COMP_Send_Ratio = CPV.COMP_Send_Ratio;
                _COMP_Send_Gain = CPV.COMP_Send_Gain;

                PRE_AMP = CPV.PRE_AMP;
                _Is_GATE_B_ON = CPV.Is_GATE_B_ON;
                _Is_Dyn_ON = CPV.Is_Dyn_ON;

                _Is_Phase = CPV.Is_Phase;
                _Is_Link = CPV.Is_Link;
                _Is_Delay_ON = CPV.Is_Delay_ON;
                GATE_Depth = CPV.GATE_Depth;
                COMP_Show_Side_Chain_Freq = CPV.COMP_Show_Side_Chain_Freq;
                COMP_Show_Side_Chain_Q = CPV.COMP_Show_Side_Chain_Q;
                COMP_Show_Side_Chain_Gain = CPV.COMP_Show_Side_Chain_Gain;
                COMP_Show_Side_Chain_Type = CPV.COMP_Show_Side_Chain_Type;

                // Each EQ entry is a new object copied from the partner, so the two strips never
                // share EQ_Parameter instances.
                for (int i = 0; i < Show_EQS.Count; i++)
                {
                    EQ_Parameter TEMP_EQ = EQ_Parameter_Dev.GetNewEQ_Parameter();
                    TEMP_EQ.Copy(CPV.Show_EQS[i]);
                    _Show_EQS[i] = TEMP_EQ;
                }
                for (int i = 0; i < TB_OSC_Assign_Inputs.Count; i++)
                {
                    _TB_OSC_Assign_Inputs[i] = CPV.TB_OSC_Assign_Inputs[i];
                }
                Console.WriteLine("結束時間{0}", DateTime.Now.ToLongTimeString());
            }
        }
        /// <summary>
        /// Connected does nothing here; offline the combobox value becomes the gate mode.
        /// </summary>
        public void Gate_Mode_Select_Change(object sender, RoutedEventArgs e)
        {
            if (MainViewModel.Is_Connect)
            {

            }
            else
            {
                Combobox_V1 TEMP = (Combobox_V1)sender;
                Gate_Mode_Select = TEMP.Send_Num;
            }
        }
        /// <summary>
        /// 获取BUS通道的控件
        /// </summary>
        /// <returns>Level_Class</returns>
        public Level_Class Get_Level_DataContent_by_Num(int Num)
        {
            // Linear search by Num; when nothing matches a new, unattached Level_Class is returned
            // instead of null.
            Level_Class TEMP = new Level_Class();
            for (int i = 0; i < Level_DataContent.Count; i++)
            {
                if (Level_DataContent[i].Num == Num)
                {
                    TEMP = Level_DataContent[i];
                    break;
                }
            }
            return TEMP;
        }



        public void REC_INPUT_Change(object sender, RoutedEventArgs e)
        {
            // The combobox shows its new value and the audio setup slot 3 is sent, in both modes.
            Combobox_V1 TEMP = (Combobox_V1)sender;
            TEMP.Show_Num = TEMP.Send_Num;
            Dm48.Bean.Send_Datas.SD.Send_Audio_Setup(3);
        }
        /// <summary>
        /// Entering either EQ panel requests page 0 with the gate/comp selector from MainViewModel;
        /// this panel passes 1 and the filter panel below passes 0.
        /// </summary>
        public void EQ_P1_Enter(object sender, MouseEventArgs e)
        {
            Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(0, MainViewModel.Device_Show_Gate_Or_Comp ? 1 : 0, 1);
        }
        public void EQ_P2_Enter(object sender, MouseEventArgs e)
        {
            Dm48.Bean.Send_Datas.SD.Send_Bytes_Change_Page(0, MainViewModel.Device_Show_Gate_Or_Comp ? 1 : 0, 0);
        }
        #endregion
    }
}
