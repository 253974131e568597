/*
 * Backs a bus mixer page: for the selected bus index it fills two fixed-size collections, one with
 * per-channel send entries (Level_Class) and one with whole channel view models
 * (Channel_Page_ViewModel), choosing the device channels by Appid and SAMPLING_RATE. Changing
 * Channel_Num only resets the visibility flags, so BUSMixer_Page_Refresh must follow to refill the
 * slots; the refresh ends by raising change notifications for the bulk-button states, which are
 * computed from the loaded entries. Messages for reset, sample-rate change, device-type change and
 * language change each lead to that refresh. Function_Click either sends a bulk operation through
 * Send_Datas.SD when MainViewModel.Is_Connect is set, or applies it to the loaded entries
 * directly. A shared instance is exposed as BMPV, and every device lookup goes through
 * MainViewModel.VM.Current_Dev.
 */
using Dm48.Bean;
using static Dm48.Bean.Send_Datas;
using Library_For_All;
using static Library_For_All.Communication_Class.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Media;

namespace Dm48.ViewModel
{
    /// <summary>
    /// Bus混音页数据
    /// </summary>
    public class BusMixer_Page_ViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// Bus混音页数据
        /// </summary>
        public static BusMixer_Page_ViewModel BMPV = new BusMixer_Page_ViewModel();

        /// <summary>
        /// 正在编辑的通道
        /// </summary>
        private int _Channel_Num;

        /// <summary>
        /// 通道参数
        /// </summary>
        private ObservableCollection<string> _Channel_Items = Const_P.Bus_Mixer_Channel_Selelct_STR;

        /// <summary>
        /// 通道参数
        /// </summary>
        public ObservableCollection<string> Channel_Items { get { return _Channel_Items; } set { _Channel_Items = value; OnPropertyChanged("Channel_Items"); } }

        /// <summary>
        /// PRE和POST选择按钮状态
        /// </summary>
        private Visibility _PRE_POST_Visibility = Visibility.Visible;

        /// <summary>
        /// PRE和POST选择按钮状态
        /// </summary>
        public Visibility PRE_POST_Visibility { get { return _PRE_POST_Visibility; } set { _PRE_POST_Visibility = value; OnPropertyChanged("PRE_POST_Visibility"); } }

        /// <summary>
        /// To0dB按钮状态
        /// </summary>
        private Visibility _To_Zero_Visibility = Visibility.Visible;

        /// <summary>
        /// To0dB按钮状态
        /// </summary>
        public Visibility To_Zero_Visibility { get { return _To_Zero_Visibility; } set { _To_Zero_Visibility = value; OnPropertyChanged("To_Zero_Visibility"); } }

        /// <summary>
        /// 是否是混音通道
        /// </summary>
        private bool _Is_Main_Channel = false;

        /// <summary>
        /// 是否是混音通道
        /// </summary>
        public bool Is_Main_Channel { get { return _Is_Main_Channel; } set { _Is_Main_Channel = value; OnPropertyChanged("Is_Main_Channel"); } }

        /// <summary>
        /// 通道数据
        /// </summary>
        private ObservableCollection<object> _Channel_Data_DataContext = new ObservableCollection<object>();

        /// <summary>
        /// 通道数据
        /// </summary>
        public ObservableCollection<object> Channel_Data_DataContext { get { return _Channel_Data_DataContext; } set { _Channel_Data_DataContext = value; OnPropertyChanged("Channel_Data_DataContext"); } }

        /// <summary>
        /// 通道数据
        /// </summary>
        private ObservableCollection<object> _Channel_Data_DataContext_Another = new ObservableCollection<object>();

        /// <summary>
        /// 通道数据
        /// </summary>
        public ObservableCollection<object> Channel_Data_DataContext_Another { get { return _Channel_Data_DataContext_Another; } set { _Channel_Data_DataContext_Another = value; OnPropertyChanged("Channel_Data_DataContext_Another"); } }

        /// <summary>
        /// 渐变列表
        /// </summary>
        private static List<GradientStop> LGS = new List<GradientStop>() { new GradientStop(Color.FromArgb(80, 255, 255, 255), 0.0), new GradientStop(Color.FromArgb(80, 0, 0, 0), 1.0) };

        /// <summary>
        /// 渐变色集合
        /// </summary>
        private static GradientStopCollection GSC = new GradientStopCollection(LGS);

        /// <summary>
        /// 灰色背景对应的色彩渐变
        /// </summary>
        private static Brush DB = new LinearGradientBrush(GSC, new Point(0.5, 0), new Point(0.5, 1));

        /// <summary>
        /// 用于刷新状态的计时器
        /// </summary>
        public Timer Refresh_ALL_OPERATE_Timer = new Timer(100);

        /// <summary>
        /// ON-OFF按钮状态刷新
        /// </summary>
        public Brush Operate_All_Brush_ON_OFF_Brush
        {
            // Gives Btn_Active_Brush only when no visible entry is switched on, and
            // Btn_Normal_Brush otherwise, so the ON/OFF button reflects whether everything on the
            // page is off.
            get
            {
                Brush Brush_s = Const_P.Btn_Active_Brush;
                // Every index except the last item of Channel_Items reads sends from
                // Channel_Data_DataContext; the last index reads whole channels from
                // Channel_Data_DataContext_Another and checks Is_MainAss instead of Level_On.
                if (Channel_Num < Channel_Items.Count - 1)
                {
                    for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                    {
                        Level_Class LC = (Level_Class)Channel_Data_DataContext[i];
                        // Null slots and hidden placeholders (Level_Set_Visibility Collapsed) are
                        // skipped, so the padding the refresh adds never changes the result.
                        if (LC != null && LC.Level_Set_Visibility == Visibility.Visible)
                        {
                            // One switched-on visible send is enough to drop to the normal brush;
                            // for example, 47 sends off and 1 on gives Btn_Normal_Brush.
                            if (LC.Level_On == true) Brush_s = null;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < Channel_Data_DataContext_Another.Count; i++)
                    {
                        Channel_Page_ViewModel CPVM = (Channel_Page_ViewModel)Channel_Data_DataContext_Another[i];
                        // Only channels with BUS_Is_Main_Visibility Visible count, so the
                        // Collapsed placeholders the refresh pads with are ignored.
                        if (CPVM != null && CPVM.BUS_Is_Main_Visibility == Visibility.Visible)
                        {
                            if (CPVM.Is_MainAss == true) Brush_s = null;
                        }
                    }
                }

                // Brush_s acts only as a flag: null after the loop means some visible entry
                // matched.
                return (Brush_s == null ? Const_P.Btn_Normal_Brush : Const_P.Btn_Active_Brush);
            }
        }

        /// <summary>
        /// Hides the PRE/POST bulk button when the selected item's text contains "MTX". The getter
        /// indexes Channel_Items[Channel_Num], so Channel_Num must lie inside the list.
        /// </summary>
        public Visibility All_Pre_BTN_Visibility
        {
            get
            {
                Visibility visibility = Visibility.Visible;
                string s = Channel_Items[Channel_Num];
                if (s.Contains("MTX"))
                {
                    visibility = Visibility.Collapsed;
                }
                return visibility;
            }

            // The setter discards the assigned value and only raises the change notification, so
            // any assignment makes bindings re-read the getter.
            set
            {
                OnPropertyChanged("All_Pre_BTN_Visibility");
            }
        }

        /// <summary>
        /// POST-PRE按钮状态刷新
        /// </summary>
        public Brush Operate_All_Brush_Pre_Post_Brush
        {
            // Gives Btn_Active_Brush when every visible send has Level_POST true, including the
            // case where none is visible; a single PRE send gives Btn_Normal_Brush. Unlike the
            // ON/OFF brush, it reads only Channel_Data_DataContext, whatever the selected index.
            get
            {
                Brush Brush_s = Const_P.Btn_Active_Brush;
                for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                {
                    Level_Class LC = (Level_Class)Channel_Data_DataContext[i];
                    if (LC != null && LC.Level_Set_Visibility == Visibility.Visible)
                    {
                        if (LC.Level_POST == false) Brush_s = null;
                    }

                }
                return (Brush_s == null ? Const_P.Btn_Normal_Brush : Const_P.Btn_Active_Brush);
            }
        }

        /// <summary>
        /// To0dB按钮状态刷新
        /// </summary>
        public Brush Operate_All_Brush_TO_Zero_Brush
        {
            // Gives Btn_Active_Brush only when every visible send has Level_Gain_Num equal to 823,
            // the value the To0dB operations write; any other gain on a visible send gives
            // Btn_Normal_Brush.
            get
            {
                Brush Brush_s = Const_P.Btn_Active_Brush;
                for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                {
                    Level_Class LC = (Level_Class)Channel_Data_DataContext[i];
                    if (LC != null && LC.Level_Set_Visibility == Visibility.Visible)
                    {
                        if (LC.Level_Gain_Num != 823) Brush_s = null;
                    }
                }
                return (Brush_s == null ? Const_P.Btn_Normal_Brush : Const_P.Btn_Active_Brush);
            }
        }

        /// <summary>
        /// 刷新状态
        /// </summary>
        public void Refresh_Operate_All_State()
        {
            // These four getters compute their value on every read and store nothing, so raising
            // their names here is the only way bindings learn that the loaded sends changed.
            OnPropertyChanged("Operate_All_Brush_ON_OFF_Brush");
            OnPropertyChanged("Operate_All_Brush_Pre_Post_Brush");
            OnPropertyChanged("Operate_All_Brush_TO_Zero_Brush");
            OnPropertyChanged("All_Pre_BTN_Visibility");
        }

        /// <summary>
        /// 正在编辑的通道
        /// </summary>
        public int Channel_Num
        {
            get
            {
                return _Channel_Num;
            }

            // Stores the index and recomputes PRE_POST_Visibility, To_Zero_Visibility and
            // Is_Main_Channel. It loads no data, so callers run BUSMixer_Page_Refresh afterwards.
            set
            {
                _Channel_Num = value;

                // Cleared first, so only the main-bus branches below set it back to true.
                _Is_Main_Channel = false;
                // For Appid 50 the bands depend on sample rate. At rate 0, indexes 0–19 show both
                // buttons, 20–27 show only To0dB, and 28 and up are the main bus. At any other
                // rate the limits move down by two, to 18 and 26. For example, index 19 shows
                // PRE/POST at rate 0 but only To0dB at rate 1.
                if (MVM.Current_Dev.Appid == 50)
                {
                    if (MVM.Current_Dev.SAMPLING_RATE == 0)
                    {
                        if (_Channel_Num < 20)
                        {
                            PRE_POST_Visibility = Visibility.Visible;
                            To_Zero_Visibility = Visibility.Visible;
                        }
                        else if (_Channel_Num < 28)
                        {
                            PRE_POST_Visibility = Visibility.Collapsed;
                            To_Zero_Visibility = Visibility.Visible;
                        }
                        else
                        {
                            PRE_POST_Visibility = Visibility.Collapsed;
                            To_Zero_Visibility = Visibility.Collapsed;
                            _Is_Main_Channel = true;
                        }
                    }
                    else 
                    {
                        if (_Channel_Num < 18)
                        {
                            PRE_POST_Visibility = Visibility.Visible;
                            To_Zero_Visibility = Visibility.Visible;
                        }
                        else if (_Channel_Num < 26)
                        {
                            PRE_POST_Visibility = Visibility.Collapsed;
                            To_Zero_Visibility = Visibility.Visible;
                        }
                        else
                        {
                            PRE_POST_Visibility = Visibility.Collapsed;
                            To_Zero_Visibility = Visibility.Collapsed;
                            _Is_Main_Channel = true;
                        }
                    }
                }
                else {
                    // Other devices treat only the last item of Channel_Items as the main bus;
                    // with 17 items, index 16 collapses both buttons and every lower index shows
                    // both.
                    if (Channel_Items.Count - 1 == Channel_Num)
                    {
                        PRE_POST_Visibility = Visibility.Collapsed;
                        To_Zero_Visibility = Visibility.Collapsed;
                        _Is_Main_Channel = true;
                    }
                    else
                    {
                        PRE_POST_Visibility = Visibility.Visible;
                        To_Zero_Visibility = Visibility.Visible;
                    }
                }

                // Is_Main_Channel was written through its field, so its notification is raised
                // here once, after the value is final. The two visibility properties went through
                // their setters and have already notified.
                OnPropertyChanged("Channel_Num");
                OnPropertyChanged("Is_Main_Channel");
            }
        }

        /// <summary>
        /// 用于控制按钮状态刷新进入计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Refresh_ALL_OPERATE_Timer_Event(object sender, ElapsedEventArgs e)
        {
            // Stopping first means each Start of the 100 ms timer leads to one refresh rather than
            // a repeating one. The refresh itself is handed to Dispatcher_BeginInvoke.Make_Action
            // instead of running in the Elapsed handler.
            Refresh_ALL_OPERATE_Timer.Stop();
            Dispatcher_BeginInvoke.Make_Action(new Action(()=> {
                Refresh_Operate_All_State();
            }
            ));
        }

        /// <summary>
        /// 功能点击命令
        /// </summary>
        public My_Command<object> Function_Click_Command { get; set; }

        /// <summary>
        /// 通道选择改变命令
        /// </summary>
        public My_Command<object> Channel_Select_Change_Command { get; set; }

        /// <summary>
        /// 用于快捷调用
        /// </summary>
        MainViewModel MVM
        {
            // Shorthand for MainViewModel.VM; every Appid, SAMPLING_RATE and channel lookup in
            // this class goes through MVM.Current_Dev.
            get { return MainViewModel.VM; }
        }

        /// <summary>
        /// 初始化实例
        /// </summary>
        public BusMixer_Page_ViewModel()
        {
            // Pre-fills 53 send slots and 68 channel slots, because the refresh assigns by index
            // and ObservableCollection needs an existing slot for that. The counts must stay at
            // least as large as the highest indexes the refresh writes, 52 and 67.
            for (int i = 0; i < 53; i++)
            {
                _Channel_Data_DataContext.Add(new object());
            }
            for (int i = 0; i < 68; i++)
            {
                _Channel_Data_DataContext_Another.Add(new object());
            }

            // Function_Click expects a string key and Channel_Select_Change a boxed int index,
            // each cast straight from the command parameter.
            Function_Click_Command = new My_Command<object>(Function_Click);
            Channel_Select_Change_Command = new My_Command<object>(Channel_Select_Change);

            // Registering in the constructor ties these handlers to each instance, including BMPV.
            // Three messages arrive through DM_Messenger_Comm, and the language change through
            // Messenger_Comm.
            DM_Messenger_Comm.Register("Rest_BUSMixer_Page", Rest_BUSMixer_Page);
            DM_Messenger_Comm.Register("Change_Sample_Rate", Change_Sample_Rate);
            DM_Messenger_Comm.Register("Device_Type_Change", Device_Type_Change);
            Messenger_Comm.Register("Language_Change", Language_Change);

            //用于控制按钮状态刷新
            Refresh_ALL_OPERATE_Timer.Elapsed += Refresh_ALL_OPERATE_Timer_Event;
        }

        /// <summary>
        /// 语言改变时
        /// </summary>
        private void Language_Change()
        {
            // Empties every slot in both collections and then refills them through
            // BUSMixer_Page_Refresh, so each slot the refresh writes is replaced from null with a
            // fresh notification.
            for (int i = 0; i < Channel_Data_DataContext.Count; i++)
            {
                Channel_Data_DataContext[i] = null;
            }
            for (int i = 0; i < Channel_Data_DataContext_Another.Count; i++)
            {
                Channel_Data_DataContext_Another[i] = null;
            }
            BUSMixer_Page_Refresh();
        }

        /// <summary>
        /// 设备类型发生改变时刷新数据
        /// </summary>
        private void Device_Type_Change()
        {
            // Only Appid 93, 94, 114 and 127 switch to the DM24_12 item list; other device types
            // keep their current list.
            if ((MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114) || MVM.Current_Dev.Appid == 127)
            {
                Channel_Items = Const_P.DM24_12_Bus_Mixer_Channel_Selelct_STR;
                // The clamp goes through the Channel_Num setter, so the visibilities are
                // recomputed for index 0; an index still inside the new list is left as it is.
                if (Channel_Num > Channel_Items.Count - 1 || Channel_Num < 0) Channel_Num = 0;
            }
            BUSMixer_Page_Refresh();
        }

        /// <summary>
        ///刷新数据
        /// </summary>
        public void BUSMixer_Page_Refresh()
        {
            if (MVM.Current_Dev.Appid == 50)
            {
                if (Channel_Items.Count - 1 == Channel_Num)
                {
                    int Index = 0;
                    // Main bus on Appid 50: slot i holds device channel i as a whole
                    // Channel_Page_ViewModel, for i from 0 to 67.
                    for (int i = 0; i <= 67; i++)
                    {
                        Channel_Data_DataContext_Another[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i);
                        Index++;
                    }
                    while (Index < Channel_Data_DataContext_Another.Count)
                    {
                        Channel_Data_DataContext_Another[Index++] = new Channel_Page_ViewModel() { BUS_Is_Main_Visibility = Visibility.Collapsed };
                    }
                    //屏蔽混音通道
                    if (MVM.Current_Dev.SAMPLING_RATE == 0) {
                        // At rate 0, the channels whose Channel_Local is 66 or 67 are shown; at
                        // any other rate they are collapsed. Other channels keep their
                        // BUS_Is_Main_Visibility. The cast relies on every slot holding a
                        // Channel_Page_ViewModel, which the fill above provides.
                        for (int i = 0; i < Channel_Data_DataContext_Another.Count; i++)
                        {
                            Channel_Page_ViewModel CPV = (Channel_Page_ViewModel)Channel_Data_DataContext_Another[i];
                            if (CPV.Channel_Local == 66 || CPV.Channel_Local == 67)
                            {
                                CPV.BUS_Is_Main_Visibility = Visibility.Visible;
                            }
                        }
                    } else {
                        for (int i = 0; i < Channel_Data_DataContext_Another.Count; i++)
                        {
                            Channel_Page_ViewModel CPV = (Channel_Page_ViewModel)Channel_Data_DataContext_Another[i];
                            if (CPV.Channel_Local == 66 || CPV.Channel_Local == 67)
                            {
                                CPV.BUS_Is_Main_Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
                else
                {
                    // For buses 0–15, slots 0–47 take this bus's send from device channels 0–47,
                    // and slots 48–51 take it from channels 64–67 (64 + i − 48, so slot 50 reads
                    // channel 66). Slot 52 becomes a hidden placeholder.
                    if (Channel_Num < 16)
                    {
                        for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                        {
                            if (i < 48)
                            {
                                Channel_Data_DataContext[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Level_DataContent[Channel_Num];
                            }
                            else if (i < 52)
                            {
                                Channel_Data_DataContext[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(64 + i - 48).Level_DataContent[Channel_Num];
                            }
                            else if (i < 53)
                            {
                                Channel_Data_DataContext[i] = new Level_Class() { Level_Set_Visibility = Visibility.Collapsed };
                            }
                        }
                    }
                    else if (Channel_Num < 18 || (MVM.Current_Dev.SAMPLING_RATE == 0 && Channel_Num < 20))
                    {
                        // For buses 16–17, or 16–19 at rate 0, only device channels 0–47 supply
                        // sends, and slots 48–52 become hidden placeholders.
                        for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                        {
                            if (i < 48)
                            {
                                Channel_Data_DataContext[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i).Level_DataContent[Channel_Num];
                            }
                            else if (i < 53)
                            {
                                Channel_Data_DataContext[i] = new Level_Class() { Level_Set_Visibility = Visibility.Collapsed };
                            }
                        }
                    }
                    else
                    {
                        // For the remaining non-main indexes, the level index is 20 + Channel_Num
                        // − 20 at rate 0 and 20 + Channel_Num − 18 otherwise. The first such index
                        // (20 at rate 0, 18 at other rates) therefore reads level 20, and each
                        // later index reads the next level.
                        int i = 0;
                        for (int ii = 0; ii < 16; ii++)
                        {
                            // Slots 0–15 read device channels 48–63 (48 + i) through
                            // Get_Level_DataContent_by_Num rather than indexing Level_DataContent.
                            Channel_Data_DataContext[i] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(48 + i).Get_Level_DataContent_by_Num(20 + Channel_Num- ((MVM.Current_Dev.SAMPLING_RATE == 0)?20:18));
                            i++;
                        }
                        // Slots 16 and 17 come from Main_CPV, at the level index and at that index
                        // plus 8; for example, index 21 at rate 0 reads levels 21 and 29. Slots
                        // 18–52 are then padded with hidden placeholders.
                        Channel_Data_DataContext[i++] = MVM.Current_Dev.Main_CPV.Get_Level_DataContent_by_Num(20 + Channel_Num - ((MVM.Current_Dev.SAMPLING_RATE == 0) ? 20 : 18));
                        Channel_Data_DataContext[i++] = MVM.Current_Dev.Main_CPV.Get_Level_DataContent_by_Num(20 + Channel_Num - ((MVM.Current_Dev.SAMPLING_RATE == 0) ? 20 : 18) + 8);
                        while (i < Channel_Data_DataContext.Count)
                        {
                            Channel_Data_DataContext[i++] = new Level_Class() { Level_Set_Visibility = Visibility.Collapsed };
                        }
                    }
                }

                // Applies only to buses 0–15, whose slots 48–51 hold sends from device channels
                // 64–67. Sends whose parent channel is 66 or 67 are shown at rate 0 and collapsed
                // otherwise, matching the main-bus case. Entries with a null Parent_Channel, such
                // as the slot 52 placeholder, are left unchanged.
                if (Channel_Num < 16)
                {
                    if (MVM.Current_Dev.SAMPLING_RATE == 0)
                    {
                        for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                        {
                            if (((Level_Class)Channel_Data_DataContext[i]).Parent_Channel == null)
                            {

                            }
                            else if (((Level_Class)Channel_Data_DataContext[i]).Parent_Channel.Channel_Local == 66 || ((Level_Class)Channel_Data_DataContext[i]).Parent_Channel.Channel_Local == 67)
                            {
                                ((Level_Class)Channel_Data_DataContext[i]).Level_Set_Visibility = Visibility.Visible;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                        {
                            if (((Level_Class)Channel_Data_DataContext[i]).Parent_Channel == null)
                            {

                            }
                            else if (((Level_Class)Channel_Data_DataContext[i]).Parent_Channel.Channel_Local == 66 || ((Level_Class)Channel_Data_DataContext[i]).Parent_Channel.Channel_Local == 67)
                            {
                                ((Level_Class)Channel_Data_DataContext[i]).Level_Set_Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
            }
            else if ((MVM.Current_Dev.Appid == 93 || MVM.Current_Dev.Appid == 94 || MVM.Current_Dev.Appid == 114) || MVM.Current_Dev.Appid == 127)
            {
                // For Appid 93/94/114/127, index 16 loads whole channels into
                // Channel_Data_DataContext_Another in the order 0–23, 26–33, then 24–25, filling
                // slots 0–33. Slots 34–67 get collapsed placeholders.
                if (Channel_Num == 16)
                {
                    int n = 0;
                    for (int i = 0; i < 24; i++) { Channel_Data_DataContext_Another[n++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(i); }
                    for (int i = 0; i < 8; i++) { Channel_Data_DataContext_Another[n++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(26 + i); }
                    for (int i = 0; i < 2; i++) { Channel_Data_DataContext_Another[n++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(24 + i); }

                    while (n < Channel_Data_DataContext_Another.Count)
                    {
                        Channel_Data_DataContext_Another[n++] = new Channel_Page_ViewModel() { BUS_Is_Main_Visibility = Visibility.Collapsed };
                    }
                }
                else
                {
                    // Any other index fills Channel_Data_DataContext from slot 0 and pads the rest
                    // with hidden placeholders.
                    int i = 0;
                    // Indexes 0–1 read send Channel_Num + 8 (8 or 9) from device channels 0–23,
                    // filling 24 slots.
                    if (Channel_Num < 2)
                    {
                        for (int ii = 0; ii < 24; ii++)
                        {
                            Channel_Data_DataContext[i++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(ii).Level_DataContent[Channel_Num + 8];
                        }
                    }
                    else if (Channel_Num < 10)
                    {
                        // Indexes 2–9 read send Channel_Num − 2 (0 to 7) from device channels
                        // 0–25; for example, index 5 reads send 3.
                        int jj = 0;
                        for (int ii = 0; ii < 26; ii++)
                        {
                            Channel_Data_DataContext[i++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(jj++).Level_DataContent[Channel_Num - 2];
                        }
                    }
                    else if (Channel_Num < 16)
                    {
                        // Indexes 10–15 read Get_Level_DataContent_by_Num(Channel_Num) from device
                        // channels 26–33, then two entries from the channel at Main_Channel_Num,
                        // at Channel_Num and Channel_Num + 6; for example, index 12 reads main
                        // levels 12 and 18. An index of 17 or more fills nothing here, so every
                        // slot becomes a placeholder.
                        int jj = 26;
                        for (int ii = 0; ii < 8; ii++)
                        {
                            Channel_Data_DataContext[i++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(jj++).Get_Level_DataContent_by_Num(Channel_Num);
                        }
                        Channel_Data_DataContext[i++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(MVM.Current_Dev.Main_Channel_Num).Get_Level_DataContent_by_Num(Channel_Num);
                        Channel_Data_DataContext[i++] = MVM.Current_Dev.Get_Channel_Data_By_Dev_Num(MVM.Current_Dev.Main_Channel_Num).Get_Level_DataContent_by_Num(Channel_Num + 6);
                    }

                    while (i < Channel_Data_DataContext.Count)
                    {
                        Channel_Data_DataContext[i++] = new Level_Class() { Level_Set_Visibility = Visibility.Collapsed };
                    }
                }
            }

            // Runs on every path, including Appids not handled above, so the bulk-button brushes
            // and the PRE visibility always match what was just loaded.
            Refresh_Operate_All_State();
        }

        /// <summary>
        /// 改变采样率
        /// </summary>
        private void Change_Sample_Rate()
        {
            // Only Appid 50 has rate-specific item lists: Bus_Mixer_Channel_Selelct_STR at rate 0
            // and the _96K list at any other rate.
            if (MVM.Current_Dev.Appid == 50)
            {
                if (MVM.Current_Dev.SAMPLING_RATE == 0)
                {
                    Channel_Items = Const_P.Bus_Mixer_Channel_Selelct_STR;
                }
                else
                {
                    Channel_Items = Const_P.Bus_Mixer_Channel_Selelct_STR_96K;
                }
            }
            // The self-assignment reruns the Channel_Num setter, whose visibility bands depend on
            // SAMPLING_RATE; without it, the flags would keep the previous rate's bands. An index
            // outside the new list is reset to 0.
            if (Channel_Num > Channel_Items.Count - 1 || Channel_Num < 0) Channel_Num = 0;
            else Channel_Num = Channel_Num;
            BUSMixer_Page_Refresh();
        }

        /// <summary>
        /// 重置BUS混音配置页面
        /// </summary>
        public void Rest_BUSMixer_Page()
        {
            // The index is set before the refresh because the refresh reads it to choose which
            // channels to load.
            Dispatcher_BeginInvoke.Make_Action(new Action(() =>
            {
                Channel_Num = 0;
                BUSMixer_Page_Refresh();
            }));
        }

        /// <summary>
        /// 当选择改变时
        /// </summary>
        /// <param name="CN"></param>
        public void Channel_Select_Change(object CN)
        {
            // The setter must run first: it fixes the visibilities, and the refresh then reads the
            // new index to choose the data.
            Channel_Num = (int)CN;
            BUSMixer_Page_Refresh();

            // The page index sent to the device differs from the list index only for Appid 50 at
            // SAMPLING_RATE 1, where an index above 17 gains 2. List index 18 is therefore sent as
            // 20, the index that the first bus past the PRE/POST band has at rate 0.
            int a = Channel_Num;
            if (MVM.Current_Dev.Appid == 50 && MVM.Current_Dev.SAMPLING_RATE == 1 && a > 17)
            {
                a += 2;
            }
            Send_Datas.SD.Send_Bytes_Change_Page(4, a, 0);
        }

        /// <summary>
        /// 全部操作
        /// </summary>
        /// <param name="Operate_Type">操作类型[0:POST PRE,1:调0,2:on/off]</param>
        /// <param name="Operate">操作[0:PRE；1:POST；]</param>
        public void All_Operate(int Operate_Type, int Operate)
        {
            // Applies a bulk operation to every loaded slot, placeholders included. Type 0 sets
            // Level_POST to Operate == 1; type 1 with Operate 1 sets Level_Gain_Num to 823, and
            // with any other Operate it does nothing; type 2 switches entries on when Operate is
            // 0.
            if (0 == Operate_Type)
            {
                for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                {
                    ((Level_Class)Channel_Data_DataContext[i]).Level_POST = (Operate==1);
                }
            }
            else if (1 == Operate_Type && Operate==1)
            {
                for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                {
                    ((Level_Class)Channel_Data_DataContext[i]).Level_Gain_Num = 823;
                }
            }
            else if (2 == Operate_Type)
            {
                // Type 2 uses the same split as the ON/OFF brush: sends below the last item, and
                // Is_MainAss on whole channels for the last item.
                if (Channel_Num < Channel_Items.Count - 1)
                {
                    for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                    {
                        ((Level_Class)Channel_Data_DataContext[i]).Level_On = (Operate == 0);
                    }
                }
                else 
                {
                    for (int i = 0; i < Channel_Data_DataContext_Another.Count; i++)
                    {
                        ((Channel_Page_ViewModel)Channel_Data_DataContext_Another[i]).Is_MainAss = (Operate == 0);
                    }
                }
            }
        }

        /// <summary>
        /// 功能点击命令
        /// </summary>
        public void Function_Click(object function)
        {
            // The command parameter is cast to string; any key other than the three below does
            // nothing.
            switch ((string)function)
            {
                case "All_Pre":
                    // True when the PRE/POST brush is normal, meaning some visible send is PRE;
                    // the click then makes everything POST (1), and otherwise everything PRE (0).
                    // When connected, the request goes to the device with the same type and
                    // operate codes All_Operate uses; offline, the sends are changed here
                    // directly.
                    bool Pre_Post_Bool = Operate_All_Brush_Pre_Post_Brush == Const_P.Btn_Normal_Brush;
                    //发送选择参数
                    if (MainViewModel.Is_Connect)Send_Datas.SD.Send_BUS_Mix_Operate_All(0, (Pre_Post_Bool ? 1 : 0));
                    else for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                        {
                            ((Level_Class)Channel_Data_DataContext[i]).Level_POST = Pre_Post_Bool;
                        }
                    break;
                // Always targets gain 823 on all sends: operation type 1 with operate 1 when
                // connected, or a direct write of Level_Gain_Num offline.
                case "All_To_0dB":
                    //发送选择参数
                    if (MainViewModel.Is_Connect)Send_Datas.SD.Send_BUS_Mix_Operate_All(1, 1);
                    else for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                        {
                            ((Level_Class)Channel_Data_DataContext[i]).Level_Gain_Num = 823;
                        }
                    break;
                case "All_OFF":
                    // Works as a toggle. OFF_ON_Bool is true when the brush is active, meaning no
                    // visible entry is on, so the click switches everything on (operate 0);
                    // otherwise it switches everything off (operate 1). These are the same codes
                    // as type 2 in All_Operate.
                    if (Channel_Num < Channel_Items.Count - 1)
                    {
                        bool OFF_ON_Bool = Operate_All_Brush_ON_OFF_Brush == Const_P.Btn_Active_Brush;
                        //发送选择参数
                        if (MainViewModel.Is_Connect) Send_Datas.SD.Send_BUS_Mix_Operate_All(2, (OFF_ON_Bool ? 0 : 1));
                        else for (int i = 0; i < Channel_Data_DataContext.Count; i++)
                        {
                            ((Level_Class)Channel_Data_DataContext[i]).Level_On = OFF_ON_Bool;
                        }
                        break;
                    }
                    else 
                    {
                        // For the main bus the same request is sent when connected, but offline it
                        // sets Is_MainAss on the whole channels in
                        // Channel_Data_DataContext_Another.
                        bool OFF_ON_Bool = Operate_All_Brush_ON_OFF_Brush == Const_P.Btn_Active_Brush;
                        //发送选择参数
                        if (MainViewModel.Is_Connect) Send_Datas.SD.Send_BUS_Mix_Operate_All(2, (OFF_ON_Bool ? 0 : 1));
                        else for (int i = 0; i < Channel_Data_DataContext_Another.Count; i++)
                        {
                            ((Channel_Page_ViewModel)Channel_Data_DataContext_Another[i]).Is_MainAss = OFF_ON_Bool;
                        }
                        break;
                    }
                    
            }

        }
    }

}
