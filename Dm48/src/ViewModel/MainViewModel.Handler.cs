/*
 * Decodes each frame the mixer sends and writes its values into the current device's view models.
 * Handler_D switches on the command code. Fast-changing reports (page, channel, EQ, fader, DCA and
 * GEQ gain) are stashed or queued for timers that show only the latest value. Setting blocks are
 * collected until complete and then loaded as a whole. Meter frames go to the meter page. Every
 * other code is replayed by Echo_Release on the UI thread, reading [11] as channel or index, [12]
 * as sub-index and [13..] as the value. The EQ queues are shared with the timer threads under
 * locks on the lists themselves.
 */
using System;
using System.Collections.Generic;
using Dm48.Bean;
using Library_For_All;
using static Library_For_All.Communication_Class;
using static Dm48.Bean.Send_Datas;

namespace Dm48.ViewModel
{
    public partial class MainViewModel : Ctrl_PropertyChanged
    {
        /// <summary>
        /// 调音台最近一次报告的通道页：动态页显示门限(false)或压缩(true)，EQ 页显示参量 EQ 或高低通
        /// </summary>
        public static bool Device_Show_Gate_Or_Comp = false;
        /// <summary>
        /// Both flags are set only by a page report for page 0, where byte [12] or [13] equal to 1
        /// selects the second view.
        /// </summary>
        public static bool Device_Show_EQS_Or_HL = false;

        #region 帧分发
        /// <summary>
        /// 处理一帧完整数据（Data_Handler 已检查头、长度与尾），按命令码分发。
        /// 快速变化的值（页面、通道、EQ、推子、DCA、GEQ）先入队列，由各自的定时器只显示最新值；
        /// 其余回显在界面线程写回当前设备。
        /// </summary>
        private void Handler_D(string IP, byte[] Rec_Data)
        {
            // A frame with nothing past the payload start carries no command, so it is dropped
            // before the code is read.
            if (Rec_Data.Length <= Payload_Index) return;
            int Code = Get_Code(Rec_Data);
            switch (Code)
            {
                // An ACK carries no data and only zeroes the counter that SD keeps for it.
                case CMD_ACK:
                    SD.ACK_Count = 0;
                    break;
                case CMD_SETTING_BLOCK:
                    Setting_Block_Received(Rec_Data);
                    break;
                case CMD_PAGE_CHANGE:
                case CMD_BASE_PAGE:
                    // Only the newest frame is kept, and a later report overwrites an earlier one
                    // not yet shown. The timer then shows that single frame.
                    Last_Page_Change_Byte = Rec_Data;
                    Page_Change_Timers.Start();
                    break;
                case CMD_CHANNEL_CHANGE:
                    Last_Channel_Change_Byte = Rec_Data;
                    Channel_Change_Timers.Start();
                    break;
                case CMD_EQ_FREQ:
                    // Sixteen bytes are needed because the refresh reads [11] to [14] as device,
                    // band and a two-byte frequency index.
                    if (Rec_Data.Length < 16) return;
                    // The lock matches the one the timer takes while it copies and clears the
                    // list, so no frame is lost or read twice.
                    lock (Fre_Byte) Fre_Byte.Add(Rec_Data);
                    Fre_Timers.Start();
                    break;
                case CMD_EQ_GAIN:
                    // A gain report needs only fifteen bytes, since its value is the single byte
                    // [13].
                    if (Rec_Data.Length < 15) return;
                    lock (Gain_Byte) Gain_Byte.Add(Rec_Data);
                    Gain_Timers.Start();
                    break;
                case CMD_FADER_GAIN:
                    if (Rec_Data.Length < 16) return;
                    // Gain is big-endian in [13] and [14], e.g. 0x03, 0xE8 gives 3*256+232 = 1000.
                    // The colour number is in [12].
                    Gain_Data_Item Item = new Gain_Data_Item { Gain = Rec_Data[13] * 256 + Rec_Data[14], Color_Num = Rec_Data[12] };
                    int Fader = Rec_Data[11];
                    // Fader numbers below the queue count are shown later by the timer. The rest
                    // are written straight to the channel on the UI thread.
                    if (Fader < Channel_Show_Data_Items.Length)
                    {
                        Channel_Show_Data_Items[Fader].Add(Item);
                        Channel_Show_Last_Data_Timers.Start();
                    }
                    else
                    {
                        // Main (129) and TB/OSC (128) are past the 80 queues: shown at once.
                        Dispatcher_BeginInvoke.Make_Action(() =>
                        {
                            // The lambda captures Item and Fader, so the values shown are those of
                            // this frame even if later frames arrive first.
                            Get_Channel_Data_By_Dev_Num(Fader).Channel_Show_Gain_Num = Item.Gain;
                            Get_Channel_Data_By_Dev_Num(Fader).Channel_Color_Num = Item.Color_Num;
                        });
                    }
                    break;
                case CMD_DCA_RECORD:
                    DCA_Record_Received(Rec_Data);
                    break;
                case CMD_GEQ_GAIN:
                    GEQ_Gain_Received(Rec_Data);
                    break;
                case CMD_METER:
                    // Meter frames are handed over on the receiving thread without marshalling
                    // here.
                    Meter_Page_ViewModel_V1.VM.Meter_Release(Rec_Data);
                    break;
                default:
                    // Every code not handled above, including unknown ones, is replayed on the UI
                    // thread.
                    Dispatcher_BeginInvoke.Make_Action(() =>
                    {
                        Echo_Release(Code, Rec_Data);
                    });
                    break;
            }
        }

        /// <summary>
        /// 设定块：块 0 带块数，开始计数；收齐后交给 Hander_Device_Setting_Datas
        /// </summary>
        private void Setting_Block_Received(byte[] Rec_Data)
        {
            // A block shorter than its data start is ignored entirely, including block 0.
            if (Rec_Data.Length <= Block_Data_Index) return;
            // The block number is big-endian in [11] and [12]. Block 0 also carries the model id
            // and the total block count.
            int Num = Rec_Data[11] * 256 + Rec_Data[12];
            if (Num == 0)
            {
                // The model id is read from [16] and [17], big-endian.
                int Appid = Rec_Data[16] * 256 + Rec_Data[17];
                // As in the announcement (Udp_broadcast_Data_Handler), Appid 0 is the 50 model.
                if (Appid == 0) Appid = 50;
                // When the model does not match, block 0 is dropped and the collecting array is
                // left untouched.
                if (Appid != Current_Dev.Appid)
                {
                    Console.WriteLine("设定块 Appid {0} 与当前设备 {1} 不符", Appid, Current_Dev.Appid);
                    return;
                }
                Ready_For_Reading_Dev_Setting();
                // The total count comes from [14] and [15], e.g. 0x00, 0x40 gives 64 slots,
                // numbered 0 to 63.
                Device_Setting_Byte_Datas = new byte[Rec_Data[14] * 256 + Rec_Data[15]][];
            }
            // Blocks that arrive before any block 0 has set up the array, or whose number exceeds
            // the count, are dropped.
            if (Device_Setting_Byte_Datas == null || Num >= Device_Setting_Byte_Datas.Length) return;
            // A repeated block replaces the stored one but is counted only once, so the count
            // reaches the length only when every slot is filled.
            if (Device_Setting_Byte_Datas[Num] == null) Total_Pack_Count++;
            Device_Setting_Byte_Datas[Num] = Rec_Data;
            if (Total_Pack_Count == Device_Setting_Byte_Datas.Length)
            {
                // The reading timer is stopped and the array is detached and the count zeroed
                // before loading. A block arriving during the load therefore cannot add to this
                // set.
                Reading_Setting_Timer.Stop();
                Log_Setting_Datas = Device_Setting_Byte_Datas;
                Device_Setting_Byte_Datas = null;
                Total_Pack_Count = 0;
                // The load runs on the UI thread and starts at block 1. Block 0 serves only as the
                // header.
                Hander_Device_Setting_Datas(Log_Setting_Datas);
            }
        }

        /// <summary>
        /// DCA 整条：增益与颜色入队列，静音、独听、名称直接写回
        /// </summary>
        private void DCA_Record_Received(byte[] Rec_Data)
        {
            // Twenty-seven bytes cover the eight-byte name at [18] to [25] plus the final byte.
            if (Rec_Data.Length < 27) return;
            int Num = Rec_Data[11];
            // The index must fit both the shown-value queues and the device's DCA strips.
            if (Num >= DCA_Show_Data_Items.Length || Num >= Current_Dev.DCA_Channel_DataS.Length) return;
            // Gain is big-endian in [13] and [14], as for faders, but the colour comes from [17].
            DCA_Show_Data_Items[Num].Add(new Gain_Data_Item { Gain = Rec_Data[13] * 256 + Rec_Data[14], Color_Num = Rec_Data[17] });
            DCA_Show_Last_Data_Timers.Start();
            Dispatcher_BeginInvoke.Make_Action(() =>
            {
                Channel_Page_ViewModel DCA = Current_Dev.DCA_Channel_DataS[Num];
                // The send value is written at once, while the shown gain waits for the queue
                // timer.
                DCA.Channel_Send_Gain_Num = Rec_Data[13] * 256 + Rec_Data[14];
                DCA.Channel_Mute = Rec_Data[15] != 0;
                DCA.Channel_Solo = Rec_Data[16] != 0;
                // The name is stored in both the DCA strip and the DCA group, so both show the
                // same text.
                DCA.Channel_Names = Current_Dev.DCA_Classes[Num].Channel_Names = Name_Of(Rec_Data, 18, 8);
            });
        }

        /// <summary>
        /// GEQ 增益：当前显示的 GEQ 入队列由定时器刷新，其它 GEQ 直接写回
        /// </summary>
        private void GEQ_Gain_Received(byte[] Rec_Data)
        {
            // [11] is the GEQ number, [12] the band and [13] a one-byte gain.
            if (Rec_Data.Length < 15) return;
            int GEQ = Rec_Data[11];
            int Band = Rec_Data[12];
            int Gain = Rec_Data[13];
            // Only the GEQ currently selected on the GEQ page goes through the queue.
            // Geq_Select_Last records the band most recently queued.
            if (GEQ == GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index && Band < GEQ_Gain_Data_Items.Count)
            {
                GEQ_Gain_Data_Items[Band].Add(Gain);
                Geq_Select_Last = Band;
                GEQ_Gain_Show_Last_Data_Timers.Start();
            }
            else
            {
                Dispatcher_BeginInvoke.Make_Action(() =>
                {
                    // Unknown GEQ numbers or bands are skipped here, after being checked against
                    // the device's own lists.
                    if (GEQ < Current_Dev.GPVMs.Length && Band < Current_Dev.GPVMs[GEQ].Gain_Num.Count)
                        Current_Dev.GPVMs[GEQ].Gain_Num[Band] = Gain;
                });
            }
        }

        private static string Name_Of(byte[] Rec_Data, int Index, int Len)
        {
            byte[] N = new byte[Len];
            // Copying stops one byte before the end of the frame, so the final byte never enters a
            // name. A short frame leaves the remaining bytes zero, and the result is trimmed.
            Array.Copy(Rec_Data, Index, N, 0, Math.Min(Len, Rec_Data.Length - 1 - Index));
            return Byte_Str_Change.BytesToString(N, Len).Trim();
        }

        /// <summary>
        /// 页面切换：[11] 页面, [12]/[13] 页内选择（同 Send_Bytes_Change_Page）
        /// </summary>
        public void Handel_Page_Change(byte[] Rec_Data)
        {
            // [11] is the page number. The two selector bytes are read only when the frame is long
            // enough and otherwise count as 0.
            int Page = Rec_Data[11];
            int A = Rec_Data.Length > 13 ? Rec_Data[12] : 0;
            int B = Rec_Data.Length > 14 ? Rec_Data[13] : 0;
            Page_Type = Page;
            switch (Page)
            {
                case 0:
                    Device_Show_Gate_Or_Comp = A == 1;
                    Device_Show_EQS_Or_HL = B == 1;
                    break;
                // The patch page index is kept for the patch window, which is opened with
                // Patch_Num.
                case 13:
                    Patch_Num = A;
                    break;
                // For page 16, A 0 selects the DCA view and any other value the mute-group view,
                // with B as the group index.
                case 16:
                    // Runs on the page timer's thread; the group pages change bound lists, so on the UI thread.
                    Dispatcher_BeginInvoke.Make_Action(() => Messenger.DM_Messenger_Comm.Notify(A == 0 ? "DCA_Change_Channel" : "Mute_Change_Group", B));
                    break;
            }
        }
        #endregion

        #region 回显写回
        /// <summary>
        /// 调音台回显的改变写回当前设备（界面线程）。[11] 通道/序号, [12] 子序号, [13..] 值
        /// </summary>
        private void Echo_Release(int Code, byte[] BS)
        {
            // Sub and V fall back to 0 on short frames. V16 falls back to the single byte V.
            int ch = BS[11];
            int Sub = BS.Length > 13 ? BS[12] : 0;
            int V = BS.Length > 14 ? BS[13] : 0;
            // The two-byte value is big-endian, e.g. [13] 0x01 and [14] 0x2C give 300.
            int V16 = BS.Length > 15 ? BS[13] * 256 + BS[14] : V;
            bool On = V != 0;
            switch (Code)
            {
                case CMD_FADER_MUTE:
                    Get_Channel_Data_By_Dev_Num(ch).Channel_Mute = On;
                    // On the talkback channel, mute is the inverse of talkback, so muted means
                    // talkback off.
                    if (Current_Dev.TBOSC_Channel_Num == ch) Current_Dev.Is_Talk_Back = !On;
                    break;
                case CMD_FADER_SOLO: Get_Channel_Data_By_Dev_Num(ch).Channel_Solo = On; break;
                case CMD_SOLO_CLEAR:
                    for (int i = 0; i < Current_Dev.Channel_DataS.Length; i++) Current_Dev.Channel_DataS[i].Channel_Solo = false;
                    for (int i = 0; i < Current_Dev.DCA_Channel_DataS.Length; i++) Current_Dev.DCA_Channel_DataS[i].Channel_Solo = false;
                    break;
                case CMD_SOLO_PFL: Current_Dev.Solo_PFL = On; break;
                case CMD_FADER_LINK: Get_Channel_Data_By_Dev_Num(ch).Is_Link = On; break;
                case CMD_PHASE: Get_Channel_Data_By_Dev_Num(ch).Is_Phase = On; break;
                // PAN is sent offset by 16, so 16 gives 0 (centre) and 0 gives -16.
                case CMD_PAN: Get_Channel_Data_By_Dev_Num(ch).Channel_Show_PAN_Num = Get_Channel_Data_By_Dev_Num(ch).Channel_Send_PAN_Num = V - 16; break;
                case CMD_DELAY: Get_Channel_Data_By_Dev_Num(ch).Delay = V16; break;
                case CMD_DELAY_ON:
                    // The low nibble of V is the delay switch and the high nibble the TB/OSC
                    // assign flag. For Appid 50, channels 16 to 31 map to assign slots 0 to 15;
                    // other models use channels 0 to 23 directly.
                    Get_Channel_Data_By_Dev_Num(ch).Is_Delay_ON = (V & 0xf) != 0;
                    if (Current_Dev.Appid == 50 && ch > 15 && ch < 32) Current_Dev.TB_CPV.TB_OSC_Assign_Inputs[ch - 16] = (V >> 4) != 0;
                    else if (Current_Dev.Appid != 50 && ch < 24) Current_Dev.TB_CPV.TB_OSC_Assign_Inputs[ch] = (V >> 4) != 0;
                    break;
                case CMD_PRE_AMP: Get_Channel_Data_By_Dev_Num(ch).PRE_AMP = Get_Channel_Data_By_Dev_Num(ch).Send_PRE_AMP = V; break;
                case CMD_DV48: Get_Channel_Data_By_Dev_Num(ch).Is_48V = On; break;
                case CMD_INS_POST: Get_Channel_Data_By_Dev_Num(ch).Is_INS_Pre = On; break;
                case CMD_INS_ON: Get_Channel_Data_By_Dev_Num(ch).Is_INS_ON = On; break;
                case CMD_FBC_ON: Get_Channel_Data_By_Dev_Num(ch).FBC_ON_OFF = On; break;
                case CMD_MAIN_FLAG: Get_Channel_Data_By_Dev_Num(ch).Is_MainAss = On; break;
                case CMD_BUS_ASSIGN:
                    Get_Channel_Data_By_Dev_Num(ch).Get_Level_DataContent_by_Num(Sub).Level_On = On;
                    break;
                // Bus level is offset by 16, like PAN.
                case CMD_LEVEL_BUS: Get_Channel_Data_By_Dev_Num(ch).Level_Bus_Gain_Num[Sub] = V - 16; break;
                case CMD_LEVEL_GAIN:
                    Level_Class Send = Get_Channel_Data_By_Dev_Num(ch).Get_Level_DataContent_by_Num(Sub);
                    Send.Level_Gain_Num = Send.Send_Level_Gain_Num = V16;
                    break;
                case CMD_LEVEL_POST: Get_Channel_Data_By_Dev_Num(ch).Get_Level_DataContent_by_Num(Sub).Level_POST = On; break;
                case CMD_CHANNEL_NAME:
                    Get_Channel_Data_By_Dev_Num(ch).Channel_Names = Name_Of(BS, 13, 8);
                    Messenger.DM_Messenger_Comm.Notify("Refresh_Preset_Name");
                    break;
                case CMD_GATE_THRESHOLD: Get_Channel_Data_By_Dev_Num(ch).GATE_Show_Threshold = Get_Channel_Data_By_Dev_Num(ch).GATE_Send_Threshold = V; break;
                case CMD_GATE_ATTACK: Get_Channel_Data_By_Dev_Num(ch).GATE_Show_Attack = Get_Channel_Data_By_Dev_Num(ch).GATE_Send_Attack = V; break;
                case CMD_GATE_RELEASE: Get_Channel_Data_By_Dev_Num(ch).GATE_Show_Release = Get_Channel_Data_By_Dev_Num(ch).GATE_Send_Release = V; break;
                case CMD_GATE_DEPTH: Get_Channel_Data_By_Dev_Num(ch).GATE_Depth = V; break;
                case CMD_COMP_THRESHOLD:
                    // Sub 0xff leaves the compressor mode as it is. Otherwise Sub 0 selects the
                    // mode as true and any other Sub as false.
                    if (Sub != 0xff) Get_Channel_Data_By_Dev_Num(ch).COMP_Mode_Select = Sub == 0;
                    Get_Channel_Data_By_Dev_Num(ch).COMP_Show_Threshold = Get_Channel_Data_By_Dev_Num(ch).COMP_Send_Threshold = V;
                    break;
                case CMD_COMP_ATTACK: Get_Channel_Data_By_Dev_Num(ch).COMP_Show_Attack = Get_Channel_Data_By_Dev_Num(ch).COMP_Send_Attack = V; break;
                case CMD_COMP_RATIO: Get_Channel_Data_By_Dev_Num(ch).COMP_Show_Ratio = Get_Channel_Data_By_Dev_Num(ch).COMP_Send_Ratio = V; break;
                case CMD_COMP_GAIN: Get_Channel_Data_By_Dev_Num(ch).COMP_Show_Gain = Get_Channel_Data_By_Dev_Num(ch).COMP_Send_Gain = V; break;
                case CMD_COMP_RELEASE: Get_Channel_Data_By_Dev_Num(ch).COMP_Show_Release = Get_Channel_Data_By_Dev_Num(ch).COMP_Send_Release = V; break;
                case CMD_COMP_SIDE_CHAIN:
                    Channel_Page_ViewModel SC = Get_Channel_Data_By_Dev_Num(ch);
                    // Sub 0 to 4 select the side-chain source, Q, gain, frequency or type. Only
                    // the source is shifted by the channel's base from Side_Chain_Base, and any
                    // Sub above 4 changes nothing.
                    if (Sub == 0) SC.COMP_Show_Side_Chain = SC.COMP_Send_Side_Chain = V16 - Side_Chain_Base(Current_Dev, ch);
                    if (Sub == 1) SC.COMP_Show_Side_Chain_Q = V16;
                    if (Sub == 2) SC.COMP_Show_Side_Chain_Gain = V16;
                    if (Sub == 3) SC.COMP_Show_Side_Chain_Freq = V16;
                    if (Sub == 4) SC.COMP_Show_Side_Chain_Type = V16;
                    break;
                case CMD_DYN_ON: Get_Channel_Data_By_Dev_Num(ch).Is_Dyn_ON = On; break;
                case CMD_GATE_COMP_ON:
                    if (Sub == 0) Get_Channel_Data_By_Dev_Num(ch).Is_GATE_ON = On;
                    else Get_Channel_Data_By_Dev_Num(ch).Is_COMP_ON = On;
                    break;
                case CMD_EQ_Q_TYPE:
                    // Sub is the band. Bands 0 and 1 take V as a type index. Other bands treat V 0
                    // or 1 as filter types 1 or 2, and V 2 upward as a Q index, e.g. V 5 gives Q
                    // index 3.
                    User_Ctrl.EQ_Ctrl_P.EQ_Parameter EQ = Get_Channel_Data_By_Dev_Num(ch).Show_EQS[Sub];
                    if (Sub < 2) EQ.Set_T_By_Index(V);
                    else if (V < 2) EQ.Filter_Type = V + 1;
                    else EQ.Set_Q_By_Index(V - 2);
                    break;
                case CMD_EQ_ON: Get_Channel_Data_By_Dev_Num(ch).Is_EQ_ON = On; break;
                case CMD_HL_BYPASS: Get_Channel_Data_By_Dev_Num(ch).Show_EQS[Sub].If_Disable_Channel = On; break;
                case CMD_DCA_SOLO: Current_Dev.DCA_Channel_DataS[ch].Channel_Solo = On; break;
                case CMD_DCA_MEMBER:
                    // Sub is the member channel of DCA ch. The groups are refreshed after each
                    // single change.
                    Current_Dev.DCA_Classes[ch].DCA_Group_Data[Sub] = On;
                    Group_Refresh();
                    break;
                case CMD_DCA_DATAS:
                    // The whole membership list of one DCA arrives packed two flags per byte.
                    Unpack_Nibbles(BS, Current_Dev.DCA_Classes[ch].DCA_Group_Data);
                    Group_Refresh();
                    break;
                case CMD_MUTE_GROUP_MEMBER:
                    Current_Dev.Mute_Group_Classes[ch].Mute_Group_Data[Sub] = On;
                    Group_Refresh();
                    break;
                case CMD_MUTE_GROUP_DATAS:
                    Unpack_Nibbles(BS, Current_Dev.Mute_Group_Classes[ch].Mute_Group_Data);
                    Group_Refresh();
                    break;
                case CMD_MUTE_GROUP_NAME: Current_Dev.Mute_Group_Classes[ch].Channel_Names = Name_Of(BS, 13, 8); break;
                case CMD_MUTE_GROUP_ON:
                    Current_Dev.Mute_Group_Classes[ch].Active = On;
                    Group_Refresh();
                    break;
                case CMD_TALK_BACK: Current_Dev.Is_Talk_Back = On; break;
                case CMD_OSC_FREQ:
                    // All oscillator slots are cleared first, so V 1 lights slot 0, V 2 lights
                    // slot 4, and any other value leaves all of them off.
                    for (int i = 0; i < Current_Dev.TB_CPV.Oscillator_On.Count; i++) Current_Dev.TB_CPV.Oscillator_On[i] = false;
                    if (V == 1) Current_Dev.TB_CPV.Oscillator_On[0] = true;
                    if (V == 2) Current_Dev.TB_CPV.Oscillator_On[4] = true;
                    break;
                case CMD_OSC_LEVEL_FREQ:
                    // This report carries a level in [13..14] and a frequency in [15..16], so
                    // eighteen bytes are needed.
                    if (BS.Length < 18) return;
                    Current_Dev.TB_CPV.TBOSC_Level_Show_Threshold = V16;
                    // The frequency in Hz is matched against the fixed table. An unmatched value
                    // leaves the previous selection.
                    int Hz = BS[15] * 256 + BS[16];
                    for (int i = 0; i < Const_P.SOscillator_adjst_Freq_Dou.Count; i++)
                    {
                        if (Hz == Const_P.SOscillator_adjst_Freq_Dou[i]) Current_Dev.TB_CPV.SOscillator_Freq = i;
                    }
                    break;
                // V 0 means Main_L_OR_R is true.
                case CMD_MAIN_L_OR_R: Current_Dev.Main_CPV.Main_L_OR_R = V == 0; break;
                case CMD_PANEL_SETUP: Current_Dev.Panel_SETUP_Dates[ch] = BS[13]; break;
                case CMD_AUDIO_SETUP: Current_Dev.Audio_Data[ch] = BS[13]; break;
                case CMD_DIGITAL_GAIN:
                    if (Sub == 0) Get_Channel_Data_By_Dev_Num(ch).Digital_Input_Num = V;
                    else Get_Channel_Data_By_Dev_Num(ch).Digital_Output_Num = V;
                    break;
                case CMD_DIGITAL_ON:
                    if (Sub == 0) Get_Channel_Data_By_Dev_Num(ch).Digital_Input_On_OFF = On;
                    else Get_Channel_Data_By_Dev_Num(ch).Digital_Output_On_OFF = On;
                    break;
                case CMD_USER_LAYER:
                    for (int i = 0; i < 4; i++)
                    {
                        for (int ii = 0; ii < 16; ii++)
                        {
                            // Four layers of sixteen slots start at [13]. A slot is filled only if
                            // its byte lies before the final byte, so a short frame leaves the
                            // later slots unchanged.
                            if (13 + i * 16 + ii < BS.Length - 1)
                                Current_Dev.User_Layer[i][ii] = Get_Channel_Num_Data_By_Dev_Num_User(BS[13 + i * 16 + ii]);
                        }
                    }
                    Messenger.DM_Messenger_Comm.Notify("Refresh_User_Layer_Win");
                    break;
                case CMD_USER_KEY:
                    // The key index must exist, and thirty-two bytes are needed for the
                    // sixteen-byte label at [15].
                    if (ch >= System_ViewModel.VM.User_Key_Datas.Count || BS.Length < 32) return;
                    Current_Dev.KEY_ITEM[ch] = BS[13];
                    Current_Dev.KEY_DES[ch] = BS[14];
                    System_ViewModel.VM.User_Key_Datas[ch].Key_Str = Name_Of(BS, 15, 16);
                    System_ViewModel.VM.System_Page_Refresh();
                    break;
                case CMD_EFFECT_PARAM:
                    if (BS.Length < 16) return;
                    // [13] selects the parameter within effect section Sub. The device value is
                    // shifted by the table offset for that parameter to give the selection index.
                    Current_Dev.Effect_Channel_Classes[ch].ECC[Sub][BS[13]].Select_Num = BS[14] - Const_P.Effect_D[Sub][BS[13]];
                    break;
                case CMD_EFFECT_LINK: Current_Dev.Effect_Channel_Classes[ch].Is_Link = On; break;
                case CMD_EFFECT_ON: Current_Dev.Effect_Channel_Classes[ch].Is_ON = On; break;
                case CMD_EFFECT_TYPE:
                    // Effect types are one-based on the wire, so V 1 becomes selection 0.
                    Current_Dev.Effect_Selects[ch] = V - 1;
                    Messenger.DM_Messenger_Comm.Notify("Effect_Refresh");
                    break;
                case CMD_AUTO_MIX_SETUP:
                    // Channels below 16 carry per-input flags. Any higher number sets the overall
                    // activation.
                    if (ch < 16) Current_Dev.AMPVN.Local_Input[ch] = On;
                    else Current_Dev.AMPVN.Is_Activation = On;
                    break;
                case CMD_AUTO_MIX_TIME: Current_Dev.AMPVN.Activation_Time = V; break;
                case CMD_DUCK_SETUP:
                    // Here ch selects which ducker value V sets. Numbers above 3 change nothing.
                    if (ch == 0) Current_Dev.AMPVN.DUCK_HOLD_Time = V;
                    if (ch == 1) Current_Dev.AMPVN.DUCK_REL_Time = V;
                    if (ch == 2) Current_Dev.AMPVN.AUTO_MIX_DUCK_DEPTH = V;
                    if (ch == 3) Current_Dev.AMPVN.AUTO_MIX_DUCK_THRESHOLD = V;
                    break;
                case CMD_DUCK_ON: Current_Dev.AMPVN.Is_DUCK_ON = On; break;
                case CMD_DUCK_SELECT: Current_Dev.AMPVN.DUCK_Select[ch] = V; break;
                case CMD_PATCH:
                case CMD_PATCH_INS:
                    Current_Dev.PATCH_Datas[ch][Sub].Select_Index = V;
                    break;
                case CMD_SAFE_MODE:
                    if (BS.Length < 16) return;
                    // Channel safe flags are little-endian, e.g. [13] 0x05 and [14] 0x00 set flags
                    // 0 and 2.
                    int Flags = BS[13] | (BS[14] << 8);
                    for (int i = 0; i < Current_Dev.Safe_Channel_Setup_Datas[ch].Count; i++)
                        Current_Dev.Safe_Channel_Setup_Datas[ch][i] = ((Flags >> i) & 1) != 0;
                    // [15..16]: the 9 global flags, as in the layer block at 234..235.
                    if (BS.Length < 18) return;
                    int Global = BS[15] | (BS[16] << 8);
                    for (int i = 0; i < Current_Dev.Safe_Others_Setup_Datas.Count; i++)
                        Current_Dev.Safe_Others_Setup_Datas[i] = ((Global >> i) & 1) != 0;
                    break;
                case CMD_SAFE_MODE_ON: Current_Dev.Safe_Mode_On = On; break;
                case CMD_SAFE_MODE_ALL: Messenger.DM_Messenger_Comm.Notify("Safe_Mode_All_Operate", ch); break;
                case CMD_SAFE_MODE_APPLY:
                    // The row of channel Sub is copied onto every channel row, itself included.
                    for (int i = 0; i < Current_Dev.Safe_Channel_Setup_Datas.Count; i++)
                    {
                        for (int j = 0; j < Current_Dev.Safe_Channel_Setup_Datas[i].Count; j++)
                            Current_Dev.Safe_Channel_Setup_Datas[i][j] = Current_Dev.Safe_Channel_Setup_Datas[Sub][j];
                    }
                    break;
                case CMD_PRESET_SAVE:
                    // The wait overlay is hidden whether or not the report passes the checks
                    // below.
                    Waitting_Visibility = System.Windows.Visibility.Collapsed;
                    // [11] type, [12] index, [13..28] the saved name; an empty name is a delete.
                    if (ch < Preset_Page_ViewModel.PPVM.Preset_Select_Items.Length && Sub < Preset_Page_ViewModel.PPVM.Preset_Select_Items[ch].Count && BS.Length > 29)
                    {
                        string Preset_Name = Name_Of(BS, 13, 16);
                        Preset_Page_ViewModel.PPVM.Preset_Select_Items[ch][Sub].Preset_Name = Preset_Name == "" ? "Empty" : Preset_Name;
                    }
                    Messenger.DM_Messenger_Comm.Notify("Refresh_Preset_Name");
                    break;
                // The console changed many values at once: read the whole setting again.
                case CMD_PRESET_LOAD:
                case CMD_COPY_CHANNEL:
                case CMD_EFFECT_DEFAULT:
                case CMD_BUS_MIX_ALL:
                case CMD_AUTO_MIX_CLEAR:
                    // These commands change too much to replay piece by piece, so the whole
                    // setting is requested again.
                    SD.Read_Device_Set();
                    break;
                case CMD_CHANNEL_PRESET_DATA:
                    // The copy starts at [12] and stops one byte short of the end, so the preset
                    // holds [12] up to the byte before last.
                    byte[] Preset = new byte[BS.Length - 13];
                    Array.Copy(BS, 12, Preset, 0, Preset.Length);
                    Handler_Channel_Preset_Datas(Preset, Get_Channel_Data_By_Dev_Num(ch));
                    break;
                default:
                    Console.WriteLine("未处理的命令 0x{0:X4}", Code);
                    break;
            }
        }

        /// <summary> 每字节两个标志（低 4 位在前），数据从 [13] 起 </summary>
        private static void Unpack_Nibbles(byte[] BS, IList<bool> Flags)
        {
            // Flag i comes from byte 13 + i/2 and stops before the frame's final byte. For
            // example, 0x21 gives flags true, true, and 0x10 gives false, true.
            for (int i = 0; i < Flags.Count && 13 + i / 2 < BS.Length - 1; i++)
            {
                int A = BS[13 + i / 2];
                Flags[i] = (i % 2 == 0 ? (A & 0xf) : (A >> 4)) != 0;
            }
        }

        /// <summary>
        /// After any group membership or activation change, the groups are pushed into the
        /// channels, then the current gain-view channel and the DCA/mute page are redrawn.
        /// </summary>
        private void Group_Refresh()
        {
            Current_Dev.Refresh_DCA_Mute_Group_To_Channel();
            GainViewModel.GVM.Current_Channel_Data.Refersh_DCA_Mute();
            DCA_Mute_Group_Page_ViewModel.VM.Refresh_Current_Data();
        }
        #endregion
    }
}
