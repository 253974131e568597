/*
 * Turns user actions into mixer command frames and sends them in short batches. Each public Send_*
 * method packs its arguments, or values read from the current device and channel view models, into
 * a payload. Build_Frame wraps the payload, and Enqueue adds the frame under Send_Lock to one of
 * three lists and starts a 10 ms one-shot timer. When that timer fires, Send_Timer_Elapsed empties
 * all three lists in one locked step, keeps only the newest EQ frequency and gain frame per
 * channel and band, and writes the batch to TCP_Comm_Client.TCPCC outside the lock. A separate
 * one-second heartbeat counts the ACKs it sends, and it reports a lost connection once the count
 * reaches the limit.
 */
using System;
using System.Collections.Generic;
using System.Timers;
using Dm48.ViewModel;
using Library_For_All;
using static Library_For_All.Communication_Class;

namespace Dm48.Bean
{
    /// <summary>
    /// 发送数据：每个 Send_* 组一帧（格式见 Send_Datas.Codes.cs），经 TCP_Comm_Client.TCPCC 发给调音台。
    /// 连接时界面只发送，状态等调音台回显后由 MainViewModel.Handler_D 写回。
    /// No field of this class has a WPF type, so the class loads without WPF (tests on Linux).
    /// </summary>
    public partial class Send_Datas
    {
        /// <summary>
        /// Static instance created when the type is first used; its constructor wires both timer
        /// handlers but starts neither timer.
        /// </summary>
        public static Send_Datas SD = new Send_Datas();

        /// <summary>
        /// 心跳：每秒发一次 ACK；调音台的 ACK 回复把 ACK_Count 清零，连续 ACK_Lost_Times 次没有回复即断线。
        /// </summary>
        public Timer ACK_Timer = new Timer(1000);
        /// <summary>
        /// Incremented on each heartbeat tick before the ACK is queued, and set back to 0 when the
        /// limit is hit; it is public, so other code can clear it.
        /// </summary>
        public int ACK_Count = 0;
        /// <summary>
        /// With the 1000 ms interval, ticks 1 to 5 after a reset raise the count to 5 and each
        /// sends an ACK; tick 6 sees 5 &gt;= 5 and disconnects, about six seconds without a reset.
        /// </summary>
        private const int ACK_Lost_Times = 5;

        /// <summary>
        /// 发送队列：一般 / EQ 频率 / EQ 增益。频率和增益旋钮转得快，10 ms 内同一通道同一段只发最后一个值。
        /// </summary>
        public List<byte[]> Send_BS_List = new List<byte[]>();
        /// <summary>
        /// Holds EQ frequency frames only, so a flush can drop superseded values for the same
        /// channel and band.
        /// </summary>
        public List<byte[]> Send_BS_F_List = new List<byte[]>();
        /// <summary>
        /// Holds EQ gain frames and is thinned the same way as the frequency list.
        /// </summary>
        public List<byte[]> Send_BS_G_List = new List<byte[]>();
        /// <summary>
        /// One-shot timer: the first Enqueue after a flush starts it, and everything queued before
        /// it fires goes out in the same batch.
        /// </summary>
        private Timer Send_Timer = new Timer(10);
        /// <summary>
        /// Guards all three lists, which are touched both by the callers that enqueue and by the
        /// timer callback on a pool thread.
        /// </summary>
        private readonly object Send_Lock = new object();

        public Send_Datas()
        {
            // ACK_Timer keeps the default AutoReset, so once started it repeats every second until
            // ACK_Timer_Elapsed stops it.
            ACK_Timer.Elapsed += ACK_Timer_Elapsed;
            // Without AutoReset, Send_Timer fires once per Start, so it runs only while frames are
            // waiting instead of every 10 ms.
            Send_Timer.AutoReset = false;
            Send_Timer.Elapsed += Send_Timer_Elapsed;
        }

        #region 发送
        private void ACK_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The count is checked before it is incremented, so the limit is reached only after
            // ACK_Lost_Times heartbeats were sent with no reset in between.
            if (ACK_Count >= ACK_Lost_Times)
            {
                // Stopping the timer and zeroing the count before Lost_Connect means a later
                // restart of ACK_Timer begins a fresh count.
                ACK_Timer.Stop();
                ACK_Count = 0;
                MainViewModel.VM.Lost_Connect();
                return;
            }
            ACK_Count++;
            // The heartbeat uses the normal queue, so it goes out at the next 10 ms flush like any
            // other command.
            Send_Cmd(CMD_ACK);
        }

        private void Send_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The lists are copied and cleared inside the same lock, so a frame queued while this
            // batch is being written lands in the next batch and is neither lost nor sent twice.
            List<byte[]> Out = new List<byte[]>();
            lock (Send_Lock)
            {
                // Batch order is all general frames in queue order, then EQ frequency frames, then
                // EQ gain frames, so an EQ change can go out after a general command that was
                // queued later.
                Out.AddRange(Send_BS_List);
                Out.AddRange(Last_Per_Channel_Band(Send_BS_F_List));
                Out.AddRange(Last_Per_Channel_Band(Send_BS_G_List));
                Send_BS_List.Clear();
                Send_BS_F_List.Clear();
                Send_BS_G_List.Clear();
            }
            TCP_Comm_Client TCP = TCP_Comm_Client.TCPCC;
            // Without a client, the frames already taken from the lists are discarded and not put
            // back.
            if (TCP == null) return;
            foreach (byte[] BS in Out)
            {
                // Writing happens outside the lock, so a slow socket write does not hold up
                // callers that are enqueuing.
                TCP.Send(BS);
            }
        }

        /// <summary>
        /// 同一通道([11])同一段([12])只留最新的一帧，保持原来的先后
        /// </summary>
        private static List<byte[]> Last_Per_Channel_Band(List<byte[]> List_BS)
        {
            // A frame is kept only if no later frame in the list has the same bytes 11 and 12; the
            // command code and value are not compared.
            List<byte[]> Result = new List<byte[]>();
            for (int i = 0; i < List_BS.Count; i++)
            {
                bool Newer = false;
                // Example: frames for (ch 3, band 2), (ch 3, band 4), (ch 3, band 2) keep the
                // second and third, in that order.
                for (int j = i + 1; j < List_BS.Count; j++)
                {
                    if (List_BS[j][Payload_Index] == List_BS[i][Payload_Index] && List_BS[j][Payload_Index + 1] == List_BS[i][Payload_Index + 1]) Newer = true;
                }
                if (!Newer) Result.Add(List_BS[i]);
            }
            return Result;
        }

        /// <summary>
        /// The frame is added under the lock, and the one-shot timer is started after the lock is
        /// released.
        /// </summary>
        private void Enqueue(List<byte[]> Queue, byte[] BS)
        {
            lock (Send_Lock)
            {
                Queue.Add(BS);
            }
            Send_Timer.Start();
        }

        /// <summary>
        /// The cast keeps only the low byte of each int, so callers split 16-bit values into high
        /// and low bytes themselves; 300 passed as one value would go out as 44.
        /// </summary>
        private void Send_Cmd(int Code, params int[] Payload)
        {
            List<byte> P = new List<byte>();
            foreach (int V in Payload) P.Add((byte)V);
            // Every frame built here carries Source_PC in byte 5.
            Enqueue(Send_BS_List, Build_Frame(Source_PC, Code, P));
        }

        private void Send_Cmd(int Code, List<byte> Payload)
        {
            Enqueue(Send_BS_List, Build_Frame(Source_PC, Code, Payload));
        }

        /// <summary>
        /// Payload: A at [11], B at [12], then the name as returned by
        /// Byte_Str_Change.StringToBytes for length Len, from byte 13.
        /// </summary>
        private static List<byte> Name_Payload(int A, int B, string Name, int Len)
        {
            List<byte> P = new List<byte> { (byte)A, (byte)B };
            P.AddRange(Byte_Str_Change.StringToBytes(Name, Len));
            return P;
        }

        /// <summary>
        /// Read on every use, so each send follows whichever device MainViewModel currently holds.
        /// </summary>
        private static Device Dev
        {
            get { return MainViewModel.VM.Current_Dev; }
        }

        /// <summary>
        /// Resolves a device channel number to its channel page view model through
        /// Get_Channel_Data_By_Dev_Num.
        /// </summary>
        private static Channel_Page_ViewModel CH(int ch)
        {
            return Dev.Get_Channel_Data_By_Dev_Num(ch);
        }

        private static int B(bool V)
        {
            return V ? 1 : 0;
        }
        #endregion

        #region 连接与页面
        /// <summary> 请求整机设定（调音台回 CMD_SETTING_BLOCK 块） </summary>
        public void Read_Device_Set()
        {
            Send_Cmd(CMD_READ_DEVICE_SET);
        }

        public void Send_Bytes_Change_Page(int Page, int A, int B)
        {
            // Payload is [11] Page, [12] A, [13] B.
            Send_Cmd(CMD_PAGE_CHANGE, Page, A, B);
        }

        public void Send_Bytes_Change_Page_Base_Page_Num(int Page)
        {
            Send_Cmd(CMD_BASE_PAGE, Page);
        }

        public void Send_Bytes_Change_Channel(int ch)
        {
            Send_Cmd(CMD_CHANNEL_CHANGE, ch);
        }
        #endregion

        #region 推子
        public void Send_Fader_Gain(int ch)
        {
            // This overload takes the gain from the channel view model and sends it through the
            // two-argument overload.
            Send_Fader_Gain(ch, CH(ch).Channel_Send_Gain_Num);
        }

        public void Send_Fader_Gain(int ch, int Gain)
        {
            // Byte [12] is 0 and the gain is big-endian in [13..14]; Gain 1000 (0x03E8) goes out
            // as 0x03, 0xE8.
            Send_Cmd(CMD_FADER_GAIN, ch, 0, Gain >> 8, Gain & 0xff);
        }

        /// <summary> Dir 0 = 一格向下, 1 = 一格向上 </summary>
        public void Fader_Gain_Step(int ch, int Dir)
        {
            // Only channel and direction are sent; the step size is not part of the frame.
            Send_Cmd(CMD_FADER_GAIN_STEP, ch, Dir);
        }

        public void Send_Fader_Mute(int ch, bool Mute)
        {
            Send_Cmd(CMD_FADER_MUTE, ch, 0, B(Mute));
        }

        public void Send_Fader_Mute_Clear(int ch)
        {
            Send_Cmd(CMD_FADER_MUTE_CLEAR, ch);
        }

        public void Send_Fader_Solo(int ch, bool Solo)
        {
            Send_Cmd(CMD_FADER_SOLO, ch, 0, B(Solo));
        }

        public void Send_Solo_Clear()
        {
            Send_Cmd(CMD_SOLO_CLEAR);
        }

        public void Send_Solo_PFL_Setup(bool PFL)
        {
            Send_Cmd(CMD_SOLO_PFL, 0, 0, B(PFL));
        }

        public void Send_Fader_Link(int ch, bool Link)
        {
            Send_Cmd(CMD_FADER_LINK, ch, 0, B(Link));
        }

        public void Send_Phase(int ch, bool Phase)
        {
            Send_Cmd(CMD_PHASE, ch, 0, B(Phase));
        }

        /// <summary> 声像偏移 16 发送，16 = 中 </summary>
        public void Send_PAN(int ch)
        {
            // Example: a Channel_Send_PAN_Num of -5 is sent as 11, and 0 is sent as 16.
            Send_Cmd(CMD_PAN, ch, 0, CH(ch).Channel_Send_PAN_Num + 16);
        }

        public void Send_Delay(int ch)
        {
            int D = CH(ch).Send_Delay;
            // The delay is sent big-endian in [13..14].
            Send_Cmd(CMD_DELAY, ch, 0, D >> 8, D & 0xff);
        }

        /// <summary> 一字节：低 4 位延时开关，高 4 位 TB-OSC 分配 </summary>
        public void Send_Delay_On_OFF(int ch, bool Delay_On, bool TB_OSC_Assign)
        {
            // Example: delay on with no assign gives 0x01, and both true give 0x11.
            Send_Cmd(CMD_DELAY_ON, ch, 0, B(Delay_On) | (B(TB_OSC_Assign) << 4));
        }

        public void Send_Pre_AMP(int ch, int V)
        {
            Send_Cmd(CMD_PRE_AMP, ch, 0, V);
        }

        public void Send_DV48(int ch, bool On)
        {
            Send_Cmd(CMD_DV48, ch, 0, B(On));
        }

        public void Send_InsPost(int ch, bool Pre)
        {
            Send_Cmd(CMD_INS_POST, ch, 0, B(Pre));
        }

        public void Send_InsONOFF(int ch, bool On)
        {
            Send_Cmd(CMD_INS_ON, ch, 0, B(On));
        }

        public void Send_FBC_ON_OFF(int ch, bool On)
        {
            Send_Cmd(CMD_FBC_ON, ch, 0, B(On));
        }

        public void Send_MainFlag(int ch, bool On)
        {
            Send_Cmd(CMD_MAIN_FLAG, ch, 0, B(On));
        }

        public void Send_BUS_Assign(int ch, int Bus, bool On)
        {
            Send_Cmd(CMD_BUS_ASSIGN, ch, Bus, B(On));
        }

        /// <summary> 母线声像偏移 16 发送（同设定块） </summary>
        public void Send_Level_Bus(int ch, int Bus, int Pan)
        {
            // Example: Pan -3 is sent as 13.
            Send_Cmd(CMD_LEVEL_BUS, ch, Bus, Pan + 16);
        }

        /// <summary> 一路发送（Level_Class.Num）的电平，2 字节（同设定块）；开关用 Send_BUS_Assign </summary>
        public void Send_Level_Gain(int ch, int Num, int Gain)
        {
            // [12] selects the send and [13..14] carry the level big-endian.
            Send_Cmd(CMD_LEVEL_GAIN, ch, Num, Gain >> 8, Gain & 0xff);
        }

        public void Send_Level_POST(int ch, int Num, bool Post)
        {
            Send_Cmd(CMD_LEVEL_POST, ch, Num, B(Post));
        }

        public void Send_Channel_Name(int ch, string Name)
        {
            // The channel name is encoded at length 8, starting at byte 13.
            Send_Cmd(CMD_CHANNEL_NAME, Name_Payload(ch, 0, Name, 8));
        }
        #endregion

        #region 门限与压缩
        public void Send_GATE_Threshold(int ch)
        {
            // The gate and compressor values below are taken from the channel view model and sent
            // as one byte at [13].
            Send_Cmd(CMD_GATE_THRESHOLD, ch, 0, CH(ch).GATE_Send_Threshold);
        }

        public void Send_GATE_Attack(int ch)
        {
            Send_Cmd(CMD_GATE_ATTACK, ch, 0, CH(ch).GATE_Send_Attack);
        }

        public void Send_GATE_Release(int ch, int V)
        {
            Send_Cmd(CMD_GATE_RELEASE, ch, 0, V);
        }

        public void Send_GATE_Depth(int ch, int V)
        {
            Send_Cmd(CMD_GATE_DEPTH, ch, 0, V);
        }

        /// <summary> Mode -1 只改阈值；0/1 同时改压缩模式（0 = COMP_Mode_Select 为真） </summary>
        public void Send_COMP_Threshold(int ch, int Mode)
        {
            // A negative Mode puts 0xFF in [12] to mean threshold only; Mode -1 gives [12] = 0xFF
            // and Mode 1 gives [12] = 1.
            Send_Cmd(CMD_COMP_THRESHOLD, ch, Mode < 0 ? 0xff : Mode, CH(ch).COMP_Send_Threshold);
        }

        public void Send_COMP_Attack(int ch)
        {
            Send_Cmd(CMD_COMP_ATTACK, ch, 0, CH(ch).COMP_Send_Attack);
        }

        public void Send_COMP_Ratio(int ch)
        {
            Send_Cmd(CMD_COMP_RATIO, ch, 0, CH(ch).COMP_Send_Ratio);
        }

        public void Send_COMP_Gain(int ch)
        {
            Send_Cmd(CMD_COMP_GAIN, ch, 0, CH(ch).COMP_Send_Gain);
        }

        public void Send_COMP_Release(int ch)
        {
            Send_Cmd(CMD_COMP_RELEASE, ch, 0, CH(ch).COMP_Send_Release);
        }

        /// <summary>
        /// Kind 0 侧链源（按设备格式加组基数）, 1 Q, 2 增益, 3 频率（2 字节）, 4 类型
        /// </summary>
        public void Send_COMP_Side_Chain_Data_Depth(int ch, int V, int Kind)
        {
            // Only kind 0 adds Side_Chain_Base for the current device and channel; every kind then
            // sends V big-endian in [13..14].
            if (Kind == 0) V += Side_Chain_Base(Dev, ch);
            Send_Cmd(CMD_COMP_SIDE_CHAIN, ch, Kind, V >> 8, V & 0xff);
        }

        /// <summary> 动态总开关：发送与当前相反的状态 </summary>
        public void Send_Dyn_ON_OFF(int ch)
        {
            // Only the inverted value is sent; Is_Dyn_ON is not changed here.
            Send_Cmd(CMD_DYN_ON, ch, 0, B(!CH(ch).Is_Dyn_ON));
        }

        public void Send_Gate_or_COMP_Dyn(int ch, bool On, bool Is_Gate)
        {
            // Byte [12] is 0 for the gate and 1 for the compressor.
            Send_Cmd(CMD_GATE_COMP_ON, ch, Is_Gate ? 0 : 1, B(On));
        }
        #endregion

        #region EQ
        /// <summary> Band 为 Show_EQS 序号：0 高通, 1 低通, 2..5 参量段 </summary>
        public void Send_EQ_Freq(int ch, int Band, int F_Index)
        {
            // Queued in the frequency list, so rapid knob turns within one flush collapse to the
            // last value per channel and band; F_Index goes out big-endian in [13..14].
            Enqueue(Send_BS_F_List, Build_Frame(Source_PC, CMD_EQ_FREQ, new List<byte> { (byte)ch, (byte)Band, (byte)(F_Index >> 8), (byte)(F_Index & 0xff) }));
        }

        public void Send_EQ_Gain(int ch, int Band, int G_Index)
        {
            // Queued in the gain list for the same per-channel and per-band thinning, with G_Index
            // as a single byte at [13].
            Enqueue(Send_BS_G_List, Build_Frame(Source_PC, CMD_EQ_GAIN, new List<byte> { (byte)ch, (byte)Band, (byte)G_Index }));
        }

        /// <summary> 参量段：Q 序号 + 2，或滤波类型 - 1；高低通：滤波类型 </summary>
        public void Send_Q_or_Type(int ch, int Band, int Code)
        {
            // Code is sent as given; the caller maps Q or filter type as the summary describes.
            Send_Cmd(CMD_EQ_Q_TYPE, ch, Band, Code);
        }

        public void Send_EQ_ON_OFF(int ch, bool On)
        {
            Send_Cmd(CMD_EQ_ON, ch, 0, B(On));
        }

        public void Send_EQ_Falt(int ch)
        {
            Send_Cmd(CMD_EQ_FLAT, ch);
        }

        public void Send_HL_Bypass(int ch, int HL, bool Bypass)
        {
            Send_Cmd(CMD_HL_BYPASS, ch, HL, B(Bypass));
        }
        #endregion

        #region DCA 与静音组
        /// <summary> 整条 DCA：[13..14] 增益 [15] 静音 [16] 独听 [17] 颜色 [18..25] 名称 </summary>
        public void Send_DCA_Name(int n, string Name, int Gain, bool Mute, bool Solo, int Colour)
        {
            // Byte [12] is 0; the name follows the colour at length 8.
            List<byte> P = new List<byte> { (byte)n, 0, (byte)(Gain >> 8), (byte)(Gain & 0xff), (byte)B(Mute), (byte)B(Solo), (byte)Colour };
            P.AddRange(Byte_Str_Change.StringToBytes(Name, 8));
            Send_Cmd(CMD_DCA_RECORD, P);
        }

        public void Send_DCA_Group_Solo(int n, bool Solo)
        {
            Send_Cmd(CMD_DCA_SOLO, n, 0, B(Solo));
        }

        public void Send_DCA_Change_Channel_Datas(int Group, int ch, bool On)
        {
            Send_Cmd(CMD_DCA_MEMBER, Group, ch, B(On));
        }

        /// <summary> 整组成员，每字节两个通道（低 4 位偶数，高 4 位奇数），同设定块 </summary>
        public void Send_DCA_Datas(int Group)
        {
            List<byte> P = new List<byte> { (byte)Group, 0 };
            // The group's member flags are packed two per byte by Pack_Nibbles.
            P.AddRange(Pack_Nibbles(Dev.DCA_Classes[Group].DCA_Group_Data));
            Send_Cmd(CMD_DCA_DATAS, P);
        }

        public void Send_Mute_Group_Change_Channel_Data(int Group, int ch, bool On)
        {
            Send_Cmd(CMD_MUTE_GROUP_MEMBER, Group, ch, B(On));
        }

        public void Send_Mute_Group_Data(int Group)
        {
            List<byte> P = new List<byte> { (byte)Group, 0 };
            P.AddRange(Pack_Nibbles(Dev.Mute_Group_Classes[Group].Mute_Group_Data));
            Send_Cmd(CMD_MUTE_GROUP_DATAS, P);
        }

        public void Send_Mute_Group_Name(int Group, string Name)
        {
            Send_Cmd(CMD_MUTE_GROUP_NAME, Name_Payload(Group, 0, Name, 8));
        }

        public void Send_Mute_Group_ONOFF(int Group, bool On)
        {
            Send_Cmd(CMD_MUTE_GROUP_ON, Group, 0, B(On));
        }

        /// <summary>
        /// Example: flags [T, F, T, T, F] give 0x01, 0x11, 0x00; with an odd count the last byte
        /// uses only the low nibble.
        /// </summary>
        private static List<byte> Pack_Nibbles(IList<bool> Flags)
        {
            List<byte> P = new List<byte>();
            for (int i = 0; i < Flags.Count; i += 2)
            {
                int V = B(Flags[i]);
                if (i + 1 < Flags.Count) V |= B(Flags[i + 1]) << 4;
                P.Add((byte)V);
            }
            return P;
        }
        #endregion

        #region 控制室与系统
        public void Send_Talk_Back(bool On)
        {
            Send_Cmd(CMD_TALK_BACK, 0, 0, B(On));
        }

        /// <summary> 0 关, 1 振荡器, 2 粉红噪声（同系统块） </summary>
        public void Send_OSC_Freq(int Mode)
        {
            Send_Cmd(CMD_OSC_FREQ, 0, 0, Mode);
        }

        public void Send_OSC_Level_Freq(int Level, int Freq_Hz)
        {
            // Level and frequency are each big-endian; Freq_Hz 1000 goes out as 0x03, 0xE8 at
            // [15..16].
            Send_Cmd(CMD_OSC_LEVEL_FREQ, 0, 0, Level >> 8, Level & 0xff, Freq_Hz >> 8, Freq_Hz & 0xff);
        }

        /// <summary> 系统块记 0 为真 </summary>
        public void Send_MAIN_L_OR_R(bool L_OR_R)
        {
            // The flag is inverted on the wire: true is sent as 0 and false as 1.
            Send_Cmd(CMD_MAIN_L_OR_R, 0, 0, L_OR_R ? 0 : 1);
        }

        public void Send_Panel_Setup(int Index)
        {
            // The value is read from Dev.Panel_SETUP_Dates at Index and sent as one byte.
            Send_Cmd(CMD_PANEL_SETUP, Index, 0, Dev.Panel_SETUP_Dates[Index]);
        }

        public void Send_Audio_Setup(int Index)
        {
            Send_Cmd(CMD_AUDIO_SETUP, Index, 0, Dev.Audio_Data[Index]);
        }

        /// <summary> IO 0 = 输入, 1 = 输出 </summary>
        public void Send_Digital_Gain_Setup(int ch, int IO, int V)
        {
            Send_Cmd(CMD_DIGITAL_GAIN, ch, IO, V);
        }

        public void Send_Digital_ON_OFF_Setup(int ch, int IO, bool On)
        {
            Send_Cmd(CMD_DIGITAL_ON, ch, IO, B(On));
        }

        /// <summary> Operate 0 前/后推子, 1 增益复位, 2 开关 </summary>
        public void Send_BUS_Mix_Operate_All(int Operate, int V)
        {
            Send_Cmd(CMD_BUS_MIX_ALL, Operate, 0, V);
        }

        /// <summary> 4 层 × 16 位，每位一字节（同自定义层块） </summary>
        public void Send_User_Layer()
        {
            // Two zero bytes put the layer data at byte 13, layer by layer; layer 1, slot 2 lands
            // at 13 + 16 + 2 = 31.
            List<byte> P = new List<byte> { 0, 0 };
            for (int i = 0; i < 4; i++)
            {
                for (int ii = 0; ii < 16; ii++)
                {
                    P.Add((byte)Dev.User_Layer[i][ii]);
                }
            }
            Send_Cmd(CMD_USER_LAYER, P);
        }

        /// <summary> [11] 键 [13] 功能 (KEY_ITEM) [14] 目标 (KEY_DES) [15..30] 名称 </summary>
        public void Send_User_Key(int Key, string Name)
        {
            // Byte [12] is 0, and the function and target come from the device arrays at the same
            // key index.
            List<byte> P = new List<byte> { (byte)Key, 0, (byte)Dev.KEY_ITEM[Key], (byte)Dev.KEY_DES[Key] };
            P.AddRange(Byte_Str_Change.StringToBytes(Name, 16));
            Send_Cmd(CMD_USER_KEY, P);
        }
        #endregion

        #region 效果器
        /// <summary> [11] 效果器 [12] 效果类型 [13] 参数序号 [14] 设备值（加 Effect_D 偏移，同设定块） </summary>
        public void Send_Effect(int Param, int V)
        {
            // The effect unit is the one selected on the effect page, and Type is that unit's
            // current effect.
            int Unit = Effect_Page_ViewModel.VM.Channel_Select;
            int Type = Dev.Effect_Selects[Unit];
            // The Const_P.Effect_D offset for this type and parameter is added before the byte
            // truncation in Send_Cmd.
            Send_Cmd(CMD_EFFECT_PARAM, Unit, Type, Param, V + Const_P.Effect_D[Type][Param]);
        }

        public void Send_Effect_Default()
        {
            Send_Cmd(CMD_EFFECT_DEFAULT, Effect_Page_ViewModel.VM.Channel_Select);
        }

        public void Send_Effect_Link(int Unit, bool Link)
        {
            Send_Cmd(CMD_EFFECT_LINK, Unit, 0, B(Link));
        }

        public void Send_Effect_ON_OFF(bool On)
        {
            Send_Cmd(CMD_EFFECT_ON, Effect_Page_ViewModel.VM.Channel_Select, 0, B(On));
        }

        /// <summary> 效果类型 + 1（同设定块） </summary>
        public void Send_Turn_Page()
        {
            int Unit = Effect_Page_ViewModel.VM.Channel_Select;
            // The unit's current selection is sent plus one.
            Send_Cmd(CMD_EFFECT_TYPE, Unit, 0, Dev.Effect_Selects[Unit] + 1);
        }
        #endregion

        #region GEQ
        public void Send_GEQ_Falt()
        {
            // The GEQ index comes from the GEQ page's current selection.
            Send_Cmd(CMD_GEQ_FLAT, GEQ_Page_ViewModel.GEQPVM.GEQ_Select_Index);
        }
        #endregion

        #region 自动混音与闪避
        /// <summary> Index 0..15 输入, 16 自动混音开关 </summary>
        public void Send_Auto_Mix_Setup(int Index, bool On)
        {
            Send_Cmd(CMD_AUTO_MIX_SETUP, Index, 0, B(On));
        }

        public void Send_Auto_Mix_Time_Setup(int V)
        {
            Send_Cmd(CMD_AUTO_MIX_TIME, 0, 0, V);
        }

        public void Send_Auto_Mix_Clear_Setup(int ST)
        {
            Send_Cmd(CMD_AUTO_MIX_CLEAR, ST);
        }

        /// <summary> Kind 0 保持时间, 1 释放时间, 2 深度, 3 阈值 </summary>
        public void Send_DUCK_Setup(int Kind, int V)
        {
            Send_Cmd(CMD_DUCK_SETUP, Kind, 0, V);
        }

        public void Send_DUCK_Setup(bool On)
        {
            Send_Cmd(CMD_DUCK_ON, 0, 0, B(On));
        }

        public void Send_DUCK_Select_Setup(int ch, int V)
        {
            Send_Cmd(CMD_DUCK_SELECT, ch, 0, V);
        }
        #endregion

        #region 路由与安全模式
        public void Send_PATCH(int Type, int Num, int V)
        {
            Send_Cmd(CMD_PATCH, Type, Num, V);
        }

        public void Send_PATCH_INS(int Type, int Num, int V)
        {
            Send_Cmd(CMD_PATCH_INS, Type, Num, V);
        }

        /// <summary> 一行的 11 个标志：[13] 位 0..7, [14] 位 8..10（同自定义层块）；其他 9 个标志：[15] 位 0..7, [16] 位 8（同层块 234..235） </summary>
        public void Send_Safe_Mode(int Row)
        {
            Send_Safe_Mode(Row, Dev.Safe_Channel_Setup_Datas[Row], Dev.Safe_Others_Setup_Datas);
        }

        public void Send_Safe_Mode(int Row, IList<bool> Flags, IList<bool> Others)
        {
            int V = 0, O = 0;
            for (int i = 0; i < Flags.Count; i++)
            {
                // Flag i sets bit i, and the Others flags are packed the same way.
                if (Flags[i]) V |= 1 << i;
            }
            for (int i = 0; i < Others.Count; i++)
            {
                if (Others[i]) O |= 1 << i;
            }
            // Both masks go low byte first, unlike the big-endian gains; flags 0 and 9 give V =
            // 0x201, so [13] = 0x01 and [14] = 0x02.
            Send_Cmd(CMD_SAFE_MODE, Row, 0, V & 0xff, V >> 8, O & 0xff, O >> 8);
        }

        public void Send_Safe_Mode(int Row, bool On)
        {
            Send_Cmd(CMD_SAFE_MODE_ON, Row, 0, B(On));
        }

        /// <summary> 0 全清, 1 全设 </summary>
        public void Send_Safe_Mode_All(int Operate)
        {
            Send_Cmd(CMD_SAFE_MODE_ALL, Operate);
        }

        /// <summary> 把 Row 行的标志复制到所有通道 </summary>
        public void Send_Safe_Mode_All_APPLY(int Operate, int Row)
        {
            Send_Cmd(CMD_SAFE_MODE_APPLY, Operate, Row);
        }
        #endregion

        #region 预设
        /// <summary> 名称为空即删除 </summary>
        public void Send_Preset_Save(int Type, int Index, string Name)
        {
            Send_Cmd(CMD_PRESET_SAVE, Name_Payload(Type, Index, Name, 16));
        }

        public void Send_Preset_Load(int Type, int Index)
        {
            Send_Cmd(CMD_PRESET_LOAD, Type, Index);
        }

        /// <summary>
        /// [11] 源通道 [12] 复制哪些部分（Copy_Type 每项一位） [13..] 每个目标通道一字节（按设备通道号）。
        /// 96 kHz 下列表末尾的源序号与预设页相同地加 2。
        /// </summary>
        public void Send_Copy_Channel()
        {
            Preset_Page_ViewModel PPVM = Preset_Page_ViewModel.PPVM;
            int Source = PPVM.Copy_Channel_Select;
            // Shifts only sources above 65, and only when SAMPLING_RATE is 1 and Appid is 0x32; a
            // source of 66 is sent as 68.
            if (Source > 65 && Dev.SAMPLING_RATE == 1 && Dev.Appid == 0x32) Source += 2;
            int Parts = 0;
            for (int i = 0; i < PPVM.Copy_Type.Count; i++)
            {
                // Example: with only the first and third copy types selected, Parts is 0b101 = 5.
                if (PPVM.Copy_Type[i]) Parts |= 1 << i;
            }
            List<byte> P = new List<byte> { (byte)Source, (byte)Parts };
            for (int i = 0; i < PPVM.Copy_Channels.Count; i++)
            {
                // One byte per target channel, 1 if it is selected and 0 if not, in list order.
                P.Add((byte)B(PPVM.Copy_Channels[i]));
            }
            Send_Cmd(CMD_COPY_CHANNEL, P);
        }
        #endregion
    }
}
