/*
 * Turns the whole device state into the setting blocks the device stores, and one channel strip
 * into a channel preset. Return_Device_Bytes collects a byte payload from an Encode_* helper for
 * each section, adds a header block that holds the block count, Appid and Devid, and numbers the
 * blocks through Build_Block. Send_All_Device_Setting takes a saved list of such frames, rewrites
 * each frame's source and command so it goes out as a PC write, queues them, and then asks for the
 * settings again. D.Appid decides block counts, section sizes and which fields are written, so
 * each encoder has to match the reader for every model.
 */
using System;
using System.Collections.Generic;
using Dm48.ViewModel;
using Library_For_All;

namespace Dm48.Bean
{
    /// <summary>
    /// 整机设定块与通道预设的编码：每个 Encode_* 是 MainViewModel.Channel_Release/.System_Release 里对应 *_Release 的逆过程，
    /// 块的先后与 Hander_Device_Setting_Datas 读取的先后相同。
    /// </summary>
    public partial class Send_Datas
    {
        #region 整机
        /// <summary>
        /// 整机编码成设定块（完整帧）。块 0 记块数与 Appid，之后：通道、效果器、GEQ、静音组、DCA、路由、
        /// 自定义层、系统；Appid 114/127 最后两个通道块在系统块之后。
        /// </summary>
        public List<List<byte>> Return_Device_Bytes(Device D)
        {
            // Datas holds finished frames. Blocks pairs each type byte with its payload before
            // numbering, so the total count is known before the header block is built.
            List<List<byte>> Datas = new List<List<byte>>();
            List<KeyValuePair<byte, List<byte>>> Blocks = new List<KeyValuePair<byte, List<byte>>>();
            // On Appid 114 and 127 the last two entries of Channel_DataS are held back until after
            // the system block. On other models Channel_Num is the full length, so the loop
            // further down runs zero times.
            bool Last_Two = D.Appid == 114 || D.Appid == 127;
            int Channel_Num = D.Channel_DataS.Length - (Last_Two ? 2 : 0);
            for (int i = 0; i < Channel_Num; i++)
            {
                Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_CHANNEL, Encode_Channel(D, D.Channel_DataS[i])));
            }
            // Encode_Effect indexes Effect_Selects and Effect_Channel_Classes by unit, so both
            // must hold at least this many units: 2 or 4.
            int Effect_Num = (D.Appid == 93 || D.Appid == 94 || D.Appid == 114 || D.Appid == 127) ? 2 : 4;
            for (int i = 0; i < Effect_Num; i++)
            {
                Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_EFFECT, Encode_Effect(D, i)));
            }
            Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_GEQ, Encode_GEQ(D)));
            Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_MUTE_GROUP, Encode_Mute_Group(D)));
            Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_DCA, Encode_DCA(D)));
            Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_PATCH, Encode_Patch(D)));
            Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_LAYER, Encode_Layer(D)));
            Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_SYSTEM, Encode_System(D)));
            // For example, with 20 strips on Appid 114, Channel_Num is 18, so strips 18 and 19 are
            // encoded here.
            for (int i = Channel_Num; i < D.Channel_DataS.Length; i++)
            {
                Blocks.Add(new KeyValuePair<byte, List<byte>>(BLOCK_CHANNEL, Encode_Channel(D, D.Channel_DataS[i])));
            }

            // Total counts the header block as well. For example, 30 section blocks give 31, which
            // is written as 0x00 0x1F.
            int Total = Blocks.Count + 1;
            // The header payload is six bytes: total, Appid and Devid, each written high byte
            // first.
            List<byte> First = new List<byte> { (byte)(Total >> 8), (byte)(Total & 0xff), (byte)(D.Appid >> 8), (byte)(D.Appid & 0xff), (byte)(D.Devid >> 8), (byte)(D.Devid & 0xff) };
            // The header takes index 0 and the section blocks take 1 upward in list order, so
            // changing the order of the Adds above changes how the device numbers every later
            // block.
            Datas.Add(new List<byte>(Build_Block(Source_Device, CMD_SETTING_BLOCK, 0, BLOCK_FIRST, First)));
            for (int i = 0; i < Blocks.Count; i++)
            {
                Datas.Add(new List<byte>(Build_Block(Source_Device, CMD_SETTING_BLOCK, i + 1, Blocks[i].Key, Blocks[i].Value)));
            }
            return Datas;
        }

        /// <summary>
        /// 上传保存的整机设定：每块改为 PC 发出的写命令，最后重新读一次设定。
        /// </summary>
        public void Send_All_Device_Setting(List<List<byte>> Setting)
        {
            // Each saved frame is copied to an array, so the stored list keeps its original source
            // and command bytes.
            foreach (List<byte> Block in Setting)
            {
                byte[] BS = Block.ToArray();
                // A frame no longer than Block_Data_Index carries no payload and is skipped.
                if (BS.Length <= Block_Data_Index) continue;
                // Only the source and the command (CMD_SETTING_WRITE, high byte first) change. The
                // block type, index and payload are sent as saved.
                BS[Source_Index] = Source_PC;
                BS[Code_Index] = (byte)(CMD_SETTING_WRITE >> 8);
                BS[Code_Index + 1] = (byte)(CMD_SETTING_WRITE & 0xff);
                Enqueue(Send_BS_List, BS);
            }
            // Called once, after every block has been queued.
            Read_Device_Set();
        }
        #endregion

        #region 通道
        /// <summary>
        /// 侧链源在设备上是绝对通道号，界面上是组内序号，差值为组的基数
        /// </summary>
        public static int Side_Chain_Base(Device D, int ch)
        {
            // Example: on Appid 50, channel 20 has base 16, so interface index 3 is stored as 19.
            // On other models only channels 26 to 40 have base 26, and every other channel has 0,
            // so the index is stored unchanged.
            int A = 0;
            if (D.Appid == 50)
            {
                if (ch > 15 && ch < 32) A = 16;
                if (ch > 31 && ch < 40) A = 32;
                if (ch > 39 && ch < 48) A = 40;
                if (ch > 47 && ch < 64) A = 48;
                // This test comes last, so the main channel gets base 68 even when its number also
                // falls in an earlier range.
                if ((ch > 67 && ch < 76) || ch == D.Main_Channel_Num) A = 68;
            }
            else
            {
                if (ch > 25 && ch < 41) A = 26;
            }
            return A;
        }

        /// <summary>
        /// Writes send Num's level as two bytes, high byte first. For example, 823 becomes 0x03
        /// 0x37.
        /// </summary>
        private static void Add_Level_Gain(List<byte> P, Channel_Page_ViewModel C, int Num)
        {
            int G = C.Get_Level_DataContent_by_Num(Num).Level_Gain_Num;
            P.Add((byte)(G >> 8));
            P.Add((byte)(G & 0xff));
        }

        /// <summary>
        /// Returns 0 or 1, so the result can be shifted into a nibble next to another flag.
        /// </summary>
        private static int Level_On(Channel_Page_ViewModel C, int Num)
        {
            return C.Get_Level_DataContent_by_Num(Num).Level_On ? 1 : 0;
        }

        private static int Level_POST(Channel_Page_ViewModel C, int Num)
        {
            return C.Get_Level_DataContent_by_Num(Num).Level_POST ? 1 : 0;
        }

        /// <summary> 主输出通道在非 DM36 上把 16..21 放在 10..15 的高 4 位 </summary>
        private static int Level_On_Byte(Device D, Channel_Page_ViewModel C, int i, bool Main_Nibble)
        {
            // Example: for i = 12, with sends 12 and 18 both on, the byte is 0x11. For a main
            // strip, positions 0 to 9 and 16 to 19 write 0.
            if (Main_Nibble && C.CT == Channel_Type.MAIN)
            {
                if (i > 9 && i < 16) return Level_On(C, i) | (Level_On(C, i + 6) << 4);
                return 0;
            }
            return Level_On(C, i);
        }

        /// <summary>
        /// The frequency index is clamped at 0 and written high byte first. The third byte is 0 or
        /// 1 for filter types 1 and 2, and otherwise Q index plus 2. So filter type 2 gives 1, and
        /// filter type 0 with Q_Index 5 gives 7. The gain index is clamped at 0.
        /// </summary>
        private static void Add_EQ_Band(List<byte> P, User_Ctrl.EQ_Ctrl_P.EQ_Parameter EQ)
        {
            int F = Math.Max(EQ.F_Index, 0);
            P.Add((byte)(F >> 8));
            P.Add((byte)(F & 0xff));
            P.Add((byte)((EQ.Filter_Type == 1 || EQ.Filter_Type == 2) ? EQ.Filter_Type - 1 : EQ.Q_Index + 2));
            P.Add((byte)Math.Max(EQ.G_Index, 0));
        }

        private static void Add_HL(List<byte> P, Channel_Page_ViewModel C)
        {
            // Show_EQS entries 0 and 1 take three bytes each: frequency high byte first, then
            // filter type. Entries 2 to 5 go through Add_EQ_Band instead.
            for (int i = 0; i < 2; i++)
            {
                int F = Math.Max(C.Show_EQS[i].F_Index, 0);
                P.Add((byte)(F >> 8));
                P.Add((byte)(F & 0xff));
                P.Add((byte)C.Show_EQS[i].Filter_Type);
            }
        }

        private static void Add_Side_Chain_EQ(List<byte> P, Channel_Page_ViewModel C)
        {
            // Eight bytes: side-chain frequency (two bytes), Q, gain, type, gate depth and two
            // zero bytes. The caller decides where they sit in the block.
            P.Add((byte)(C.COMP_Show_Side_Chain_Freq >> 8));
            P.Add((byte)(C.COMP_Show_Side_Chain_Freq & 0xff));
            P.Add((byte)C.COMP_Show_Side_Chain_Q);
            P.Add((byte)C.COMP_Show_Side_Chain_Gain);
            P.Add((byte)C.COMP_Show_Side_Chain_Type);
            P.Add((byte)C.GATE_Depth);
            P.Add(0);
            P.Add(0);
        }

        private static int TB_OSC_Assign(Device D, int ch)
        {
            // Returns the talkback oscillator assign flag for absolute channel ch. On Appid 50
            // only channels 16 to 31 are looked up, at ch - 16. On Appid 93, 94, 114 and 127
            // channels below 24 are looked up directly. Every other case gives 0.
            if (D.Appid == 50)
            {
                if (ch > 15 && ch < 32) return D.TB_CPV.TB_OSC_Assign_Inputs[ch - 16] ? 1 : 0;
            }
            else if (D.Appid == 93 || D.Appid == 94 || D.Appid == 114 || D.Appid == 127)
            {
                if (ch < 24) return D.TB_CPV.TB_OSC_Assign_Inputs[ch] ? 1 : 0;
            }
            return 0;
        }

        /// <summary>
        /// 单个通道块（数据从 byte 14 起），Single_Channel_Release 的逆过程
        /// </summary>
        private List<byte> Encode_Channel(Device D, Channel_Page_ViewModel C)
        {
            // The order of the Adds below is the field layout itself. Compact (Appid 114 and 127)
            // moves the side-chain bytes, drops several pad bytes and leaves out sends 20 to 27.
            List<byte> P = new List<byte>();
            bool Compact = D.Appid == 114 || D.Appid == 127;
            int ch = C.Channel_Local;
            // The block starts with the strip's channel number. The preset encoding below leaves
            // this byte out.
            P.Add((byte)ch);
            P.Add((byte)B(C.Is_Phase));
            P.Add((byte)(C.Channel_Send_Gain_Num >> 8));
            P.Add((byte)(C.Channel_Send_Gain_Num & 0xff));
            P.Add((byte)B(C.Channel_Mute));
            P.Add((byte)(C.Delay >> 8));
            P.Add((byte)(C.Delay & 0xff));
            // The low nibble is delay on/off and the high nibble is the oscillator assign flag.
            P.Add((byte)(B(C.Is_Delay_ON) | (TB_OSC_Assign(D, ch) << 4)));
            P.Add((byte)C.GATE_Send_Threshold);
            P.Add((byte)C.GATE_Show_Release);
            P.Add((byte)C.GATE_Send_Attack);
            // The low nibble is gate on/off and the high nibble is the gate mode.
            P.Add((byte)(B(C.Is_GATE_ON) | (C.Gate_Mode_Select << 4)));
            for (int i = 0; i < 4; i++)
            {
                Add_EQ_Band(P, C.Show_EQS[i + 2]);
            }
            // In the full layout, the side-chain bytes and 8 zero bytes follow the four EQ bands.
            // In the compact layout, the side-chain bytes come after the send gains instead.
            if (!Compact)
            {
                Add_Side_Chain_EQ(P, C);
                P.AddRange(new byte[8]);
            }
            P.Add((byte)B(C.Is_EQ_ON));
            if (!Compact) P.AddRange(new byte[3]);
            P.Add((byte)C.COMP_Send_Threshold);
            P.Add((byte)C.COMP_Send_Attack);
            P.Add((byte)C.COMP_Send_Release);
            P.Add((byte)C.COMP_Send_Ratio);
            P.Add((byte)C.COMP_Send_Gain);
            // Side_Chain_Base turns the interface index back into the device's absolute channel
            // number.
            P.Add((byte)(C.COMP_Send_Side_Chain + Side_Chain_Base(D, ch)));
            // The high nibble is inverted: COMP_Mode_Select true stores 0, and false stores 1.
            P.Add((byte)(B(C.Is_COMP_ON) | ((C.COMP_Mode_Select ? 0 : 1) << 4)));
            // Pan is stored plus 16, so 0 is written as 16.
            P.Add((byte)(C.Channel_Send_PAN_Num + 16));
            P.Add((byte)B(C.Channel_Solo));
            P.Add(0);
            P.Add((byte)B(C.Is_MainAss));
            // The compact layout has 16 send gains (32 bytes), then the side-chain bytes, then 20
            // on/off bytes with main-strip nibble packing, then 20 pre/post bytes.
            if (Compact)
            {
                for (int i = 0; i < 16; i++) Add_Level_Gain(P, C, i);
                Add_Side_Chain_EQ(P, C);
                for (int i = 0; i < 20; i++) P.Add((byte)Level_On_Byte(D, C, i, true));
                for (int i = 0; i < 20; i++) P.Add((byte)Level_POST(C, i));
            }
            else
            {
                for (int i = 0; i < 20; i++) Add_Level_Gain(P, C, i);
                for (int i = 0; i < 20; i++) P.Add((byte)Level_On(C, i));
                for (int i = 0; i < 20; i++) P.Add((byte)Level_POST(C, i));
                // RTA and Hold come from the shared GEQ page view model, not from D, so every
                // channel block carries the same byte here.
                P.Add((byte)(B(GEQ_Page_ViewModel.GEQPVM.RTA_ON_OFF) | (B(GEQ_Page_ViewModel.GEQPVM.Hold_ON_OFF) << 4)));
            }
            P.Add((byte)B(C.Is_Link));
            P.Add((byte)C.Send_PRE_AMP);
            P.Add((byte)B(C.Is_48V));
            P.Add((byte)B(C.Is_INS_Pre));
            P.Add((byte)B(C.Is_INS_ON));
            if (!Compact) P.Add(0);
            P.Add((byte)B(C.FBC_ON_OFF));
            P.Add(0);
            // The name always takes 8 bytes.
            P.AddRange(Byte_Str_Change.StringToBytes(C.Channel_Names, 8));
            P.Add((byte)C.Channel_Color_Num);
            for (int i = 0; i < 8; i++)
            {
                // A byte is added only on Appid 50, 93, 94, 114 and 127, so this loop writes 8
                // bytes on those models and nothing on the others.
                if (!(D.Appid != 50 && D.Appid != 93 && D.Appid != 94 && D.Appid != 114) || D.Appid == 127)
                    P.Add((byte)(C.Level_Bus_Gain_Num[i] + 16));
            }
            Add_HL(P, C);
            // The full layout adds gains for sends 20 to 27, on/off bytes that pair send 20+i (low
            // nibble) with 28+i (high nibble), and pre/post for 20 to 27.
            if (!Compact)
            {
                for (int i = 0; i < 8; i++) Add_Level_Gain(P, C, i + 20);
                for (int i = 0; i < 8; i++) P.Add((byte)(Level_On(C, i + 20) | (Level_On(C, i + 28) << 4)));
                for (int i = 0; i < 8; i++) P.Add((byte)Level_POST(C, i + 20));
            }
            // Both layouts end with the gains of sends 28 to 35, so Get_Level_DataContent_by_Num
            // must answer Num up to 35.
            for (int i = 0; i < 8; i++) Add_Level_Gain(P, C, i + 28);
            return P;
        }

        /// <summary>
        /// 通道预设（数据从 0 起），Handler_Channel_Preset_Datas 的逆过程；调用方补零到 42 KiB
        /// </summary>
        public List<byte> Return_Channel_Preset_Data(Channel_Page_ViewModel C)
        {
            // Unlike Encode_Channel, there is no channel number or compact variant. Gate attack
            // comes before release, and neither gate mode nor compressor mode is packed into a
            // nibble.
            Device D = C.Parent_Device;
            int ch = C.Channel_Local;
            List<byte> P = new List<byte>();
            P.Add((byte)B(C.Is_Phase));
            P.Add((byte)(C.Channel_Send_Gain_Num >> 8));
            P.Add((byte)(C.Channel_Send_Gain_Num & 0xff));
            P.Add((byte)B(C.Channel_Mute));
            P.Add((byte)(C.Delay >> 8));
            P.Add((byte)(C.Delay & 0xff));
            P.Add((byte)(B(C.Is_Delay_ON) | (TB_OSC_Assign(D, ch) << 4)));
            P.Add((byte)C.GATE_Send_Threshold);
            P.Add((byte)C.GATE_Send_Attack);
            P.Add((byte)C.GATE_Send_Release);
            P.Add((byte)B(C.Is_GATE_ON));
            for (int i = 0; i < 4; i++)
            {
                Add_EQ_Band(P, C.Show_EQS[i + 2]);
            }
            // 16 zero bytes fill the place where a full channel block has the side-chain bytes and
            // their padding.
            P.AddRange(new byte[16]);
            P.Add((byte)B(C.Is_EQ_ON));
            P.AddRange(new byte[3]);
            P.Add((byte)C.COMP_Send_Threshold);
            P.Add((byte)C.COMP_Send_Attack);
            P.Add((byte)C.COMP_Send_Release);
            P.Add((byte)C.COMP_Send_Ratio);
            P.Add((byte)C.COMP_Send_Gain);
            P.Add((byte)(C.COMP_Send_Side_Chain + Side_Chain_Base(D, ch)));
            P.Add((byte)B(C.Is_COMP_ON));
            P.Add((byte)(C.Channel_Send_PAN_Num + 16));
            P.Add((byte)B(C.Channel_Solo));
            P.Add(0);
            P.Add((byte)B(C.Is_MainAss));
            for (int i = 0; i < 20; i++) Add_Level_Gain(P, C, i);
            // Main-strip nibble packing applies on every model except DM36.
            for (int i = 0; i < 20; i++) P.Add((byte)Level_On_Byte(D, C, i, D.Appid != (int)Const_P.Product.DM36));
            return P;
        }
        #endregion

        #region 效果器、GEQ、静音组、DCA
        private List<byte> Encode_Effect(Device D, int Unit)
        {
            List<byte> P = new List<byte>();
            // The selected effect is stored plus one. A 12 by 12 grid follows, so the block is
            // always 146 bytes long.
            P.Add((byte)(D.Effect_Selects[Unit] + 1));
            for (int ic = 0; ic < 12; ic++)
            {
                for (int ich = 0; ich < 12; ich++)
                {
                    // Positions beyond the length of item group ic in Effect_Items_Type are 0. The
                    // others store Select_Num plus that position's offset from Effect_D.
                    if (ich < Const_P.Effect_Items_Type[ic].Length)
                        P.Add((byte)(D.Effect_Channel_Classes[Unit].ECC[ic][ich].Select_Num + Const_P.Effect_D[ic][ich]));
                    else
                        P.Add(0);
                }
            }
            P.Add((byte)B(D.Effect_Channel_Classes[Unit].Is_ON));
            return P;
        }

        private List<byte> Encode_GEQ(Device D)
        {
            // Each GEQ unit takes 33 bytes: 31 band gains, a zero byte and the on flag. So 8 units
            // make 264 bytes and 4 units make 132.
            int Num = (D.Appid == 114 || D.Appid == 127) ? 4 : 8;
            List<byte> P = new List<byte>();
            for (int i = 0; i < Num; i++)
            {
                for (int ic = 0; ic < 31; ic++)
                {
                    P.Add((byte)D.GPVMs[i].Gain_Num[ic]);
                }
                P.Add(0);
                P.Add((byte)B(D.GPVMs[i].GEQ_ON));
            }
            return P;
        }

        private List<byte> Encode_Mute_Group(Device D)
        {
            // Each of the 8 groups takes the active flag, an 8-byte name and exactly Num packed
            // member bytes (20 or 40).
            int Num = (D.Appid == 114 || D.Appid == 127) ? 20 : 40;
            List<byte> P = new List<byte>();
            for (int i = 0; i < 8; i++)
            {
                P.Add((byte)B(D.Mute_Group_Classes[i].Active));
                P.AddRange(Byte_Str_Change.StringToBytes(D.Mute_Group_Classes[i].Channel_Names, 8));
                List<byte> Packed = Pack_Nibbles(D.Mute_Group_Classes[i].Mute_Group_Data);
                for (int ic = 0; ic < Num; ic++)
                {
                    // Missing packed bytes are padded with 0, and bytes beyond Num are dropped, so
                    // every group has the same size.
                    P.Add(ic < Packed.Count ? Packed[ic] : (byte)0);
                }
            }
            return P;
        }

        private List<byte> Encode_DCA(Device D)
        {
            bool Compact = D.Appid == 114 || D.Appid == 127;
            int Groups = Compact ? 8 : 16;
            int Bytes = Compact ? 20 : 40;
            // The last 4 strips (compact) or the last 2 are not offered as DCA members.
            int Members = D.Channel_DataS.Length - (Compact ? 4 : 2);
            List<byte> P = new List<byte>();
            for (int i = 0; i < Groups; i++)
            {
                P.AddRange(Byte_Str_Change.StringToBytes(D.DCA_Classes[i].Channel_Names, 8));
                List<bool> Flags = new List<bool>();
                for (int ic = 0; ic < Members; ic++) Flags.Add(D.DCA_Classes[i].DCA_Group_Data[ic]);
                List<byte> Packed = Pack_Nibbles(Flags);
                for (int ic = 0; ic < Bytes; ic++)
                {
                    P.Add(ic < Packed.Count ? Packed[ic] : (byte)0);
                }
                // After the member bytes, each group carries its DCA strip's colour, fader gain
                // (high byte first), mute and solo.
                Channel_Page_ViewModel C = D.DCA_Channel_DataS[i];
                P.Add((byte)C.Channel_Color_Num);
                P.Add((byte)(C.Channel_Send_Gain_Num >> 8));
                P.Add((byte)(C.Channel_Send_Gain_Num & 0xff));
                P.Add((byte)B(C.Channel_Mute));
                P.Add((byte)B(C.Channel_Solo));
            }
            return P;
        }
        #endregion

        #region 路由、自定义层、系统
        private List<byte> Encode_Patch(Device D)
        {
            List<byte> P = new List<byte>();
            // Six patch tables of fixed size, 183 bytes in all. Missing entries are written as 0,
            // and entries beyond a table's count are ignored.
            int[] Counts = { 49, 20, 18, 32, 32, 32 };
            for (int t = 0; t < Counts.Length; t++)
            {
                for (int i = 0; i < Counts[t]; i++)
                {
                    P.Add((byte)(i < D.PATCH_Datas[t].Count ? D.PATCH_Datas[t][i].Select_Index : 0));
                }
            }
            return P;
        }

        private List<byte> Encode_Layer(Device D)
        {
            List<byte> P = new List<byte>();
            // The four user layers take 16 bytes each, 64 bytes in all.
            for (int i = 0; i < 4; i++)
            {
                for (int ii = 0; ii < 16; ii++)
                {
                    P.Add((byte)D.User_Layer[i][ii]);
                }
            }
            for (int i = 0; i < D.Safe_Channel_Setup_Datas.Count; i++)
            {
                int V = 0;
                for (int ii = 0; ii < D.Safe_Channel_Setup_Datas[i].Count; ii++)
                {
                    // Flag ii sets bit ii, and the mask is written low byte first, unlike most
                    // fields here. Bits above 15 do not fit the two bytes.
                    if (D.Safe_Channel_Setup_Datas[i][ii]) V |= 1 << ii;
                }
                P.Add((byte)(V & 0xff));
                P.Add((byte)(V >> 8));
            }
            while (P.Count < 234 - Block_Data_Index) P.Add(0);
            // The padding above places this mask at frame offset 234 whatever the number of safe
            // channel rows. The mask is also written low byte first, followed by the safe mode
            // flag.
            int Others = 0;
            for (int i = 0; i < D.Safe_Others_Setup_Datas.Count; i++)
            {
                if (D.Safe_Others_Setup_Datas[i]) Others |= 1 << i;
            }
            P.Add((byte)(Others & 0xff));
            P.Add((byte)(Others >> 8));
            P.Add((byte)B(D.Safe_Mode_On));
            return P;
        }

        private static void Add_Zero(List<byte> P, int Count)
        {
            for (int i = 0; i < Count; i++) P.Add(0);
        }

        /// <summary> "V 1.2.3" 的数字，"AA-BB-.." 的字节 </summary>
        private static string Digits(string S)
        {
            string R = "";
            foreach (char c in S)
            {
                if (c >= '0' && c <= '9') R += c;
            }
            return R;
        }

        private List<byte> Encode_System(Device D)
        {
            // IED models and DM36 each add their own audio and link fields below. Other models
            // write neither.
            bool IED = D.Appid == (int)Const_P.Product.IED16 || D.Appid == (int)Const_P.Product.IED24 ||
                D.Appid == (int)Const_P.Product.IED24X || D.Appid == (int)Const_P.Product.IED26;
            bool DM36 = D.Appid == (int)Const_P.Product.DM36;
            List<byte> P = new List<byte>();
            P.Add((byte)D.SAMPLING_RATE);
            // The card type is stored as its index in CARD_TYPE_STR. Text not found there gives 0.
            P.Add((byte)Math.Max(0, new List<string>(Const_P.CARD_TYPE_STR).IndexOf(D.CARD_TYPE)));
            P.Add((byte)D.PEAK_HOLD);
            P.Add(0);
            // Example: Devid 768 gives 768 / 256 - 1 = 2. A Devid below 512 gives 0.
            P.Add((byte)Math.Max(0, D.Devid / 256 - 1));
            Add_Zero(P, 11);
            for (int i = 0; i < 7; i++) P.Add((byte)D.Panel_SETUP_Dates[i]);
            Add_Zero(P, 9);
            for (int i = 0; i < 13; i++) P.Add((byte)D.USER_SETUP_Dates[i]);
            Add_Zero(P, 3);
            string[] MAC = D.MAC_ADDRESS.Split('-');
            for (int i = 0; i < 6; i++)
            {
                // Only parts of exactly two characters are parsed as hex. Other or missing parts
                // give 0. Convert.ToByte throws when a two-character part is not hex.
                P.Add(i < MAC.Length && MAC[i].Length == 2 ? Convert.ToByte(MAC[i], 16) : (byte)0);
            }
            string[] IP = D.IP_STR.Split('.');
            for (int i = 0; i < 4; i++)
            {
                byte V = 0;
                // A missing, non-numeric or over-255 part stays 0, because TryParse sets V to 0
                // when it fails.
                if (i < IP.Length) byte.TryParse(IP[i], out V);
                P.Add(V);
            }
            Add_Zero(P, 4);
            if (DM36)
            {
                for (int i = 0; i < 12; i++) P.Add((byte)D.Audio_Data[i]);
                Add_Zero(P, 4);
            }
            else if (IED)
            {
                for (int i = 0; i < 7; i++) P.Add((byte)D.Audio_Data[i]);
                Add_Zero(P, 9);
            }
            for (int i = 0; i < 16; i++) P.Add((byte)D.KEY_ITEM[i]);
            for (int i = 0; i < 16; i++) P.Add((byte)D.KEY_DES[i]);
            // Oscillator 0 wins over oscillator 4 when both are on. When neither is on, 0 is
            // stored.
            int OSC = D.TB_CPV.Oscillator_On[0] ? 1 : (D.TB_CPV.Oscillator_On[4] ? 2 : 0);
            P.Add((byte)OSC);
            P.Add((byte)(D.TB_CPV.TBOSC_Level_Show_Threshold >> 8));
            P.Add((byte)(D.TB_CPV.TBOSC_Level_Show_Threshold & 0xff));
            Add_Zero(P, 3);
            P.Add((byte)B(D.MAIN_SOLO_AUTO));
            P.Add(0);
            // Writes 0 when MainViewModel.VM has not been set.
            P.Add((byte)(MainViewModel.VM != null ? MainViewModel.VM.Current_Preset_Num : 0));
            P.Add((byte)D.Customer);
            P.Add((byte)B(D.Is_Talk_BackDimmer));
            // Inverted: Main_L_OR_R true is stored as 0.
            P.Add((byte)(D.Main_CPV.Main_L_OR_R ? 0 : 1));
            P.Add(0);
            P.Add((byte)D.Talk_BackDimmer);
            P.Add(0);
            string Ver = Digits(D.VERSION);
            // Example: "V 1.2.3" gives 123, written as 0x00 0x7B. Text without digits gives 0.
            // int.Parse throws when the digits exceed the int range.
            int V_Num = Ver.Length == 0 ? 0 : int.Parse(Ver);
            P.Add((byte)(V_Num >> 8));
            P.Add((byte)(V_Num & 0xff));
            P.Add((byte)B(D.Multi_Channel_Solo));
            P.Add(0);
            // On IED24X and IED26 the two meter bytes are written as zeros.
            if (D.Appid != (int)Const_P.Product.IED24X && D.Appid != (int)Const_P.Product.IED26)
            {
                P.Add((byte)B(D.Meter_Pre_Post_Input));
                P.Add((byte)B(D.Meter_Pre_Post_Output));
            }
            else
            {
                Add_Zero(P, 2);
            }
            P.Add((byte)(D.Monitor_Gain >> 8));
            P.Add((byte)(D.Monitor_Gain & 0xff));
            if (IED)
            {
                P.Add((byte)D.AMPVN.AUTO_MIX_DUCK_DEPTH);
                P.Add((byte)D.AMPVN.AUTO_MIX_DUCK_THRESHOLD);
                for (int i = 0; i < 2; i++) P.Add((byte)B(D.Effect_Channel_Classes[i].Is_Link));
                Add_Zero(P, 8);
                string MP3 = Digits(D.MP3_VERSION);
                // The first three version digits are stored as numbers 0 to 9. Missing digits are
                // stored as 0.
                for (int i = 0; i < 3; i++) P.Add((byte)(i < MP3.Length ? MP3[i] - '0' : 0));
            }
            else if (DM36)
            {
                for (int i = 0; i < D.Effect_Channel_Classes.Count; i++) P.Add((byte)B(D.Effect_Channel_Classes[i].Is_Link));
                Add_Zero(P, 12);
            }
            P.Add((byte)B(D.Solo_PFL));
            for (int i = 0; i < 16; i++) P.Add((byte)B(D.AMPVN.Local_Input[i]));
            P.Add((byte)B(D.AMPVN.Is_Activation));
            P.Add((byte)D.AMPVN.Activation_Time);
            // Four tables of 32 bytes follow, each walking device channels 0 to 31 by their device
            // number, not by list position.
            for (int i = 0; i < 32; i++) P.Add((byte)D.Get_Channel_Data_By_Dev_Num(i).Digital_Input_Num);
            for (int i = 0; i < 32; i++) P.Add((byte)B(D.Get_Channel_Data_By_Dev_Num(i).Digital_Input_On_OFF));
            for (int i = 0; i < 32; i++) P.Add((byte)D.Get_Channel_Data_By_Dev_Num(i).Digital_Output_Num);
            for (int i = 0; i < 32; i++) P.Add((byte)B(D.Get_Channel_Data_By_Dev_Num(i).Digital_Output_On_OFF));
            P.Add(0);
            P.AddRange(Byte_Str_Change.StringToBytes(D.Device_Name, 16));
            // An index past the end of the table gives 0. The frequency is cast to a whole number
            // and written high byte first.
            int Hz = D.TB_CPV.SOscillator_Freq < Const_P.SOscillator_adjst_Freq_Dou.Count ? (int)Const_P.SOscillator_adjst_Freq_Dou[D.TB_CPV.SOscillator_Freq] : 0;
            P.Add((byte)(Hz >> 8));
            P.Add((byte)(Hz & 0xff));
            // Appid 50 ends one byte later (329), but System__Release reads the duck bytes from 328 on every model.
            if (P.Count > 328 - Block_Data_Index) P.RemoveRange(328 - Block_Data_Index, P.Count - (328 - Block_Data_Index));
            while (P.Count < 328 - Block_Data_Index) P.Add(0);
            // 48 duck selects go into 24 bytes: entry 2i takes the low nibble and entry 2i+1 the
            // high nibble.
            for (int i = 0; i < 24; i++)
            {
                P.Add((byte)((D.AMPVN.DUCK_Select[i * 2] & 15) | (D.AMPVN.DUCK_Select[i * 2 + 1] << 4)));
            }
            P.Add((byte)D.AMPVN.DUCK_HOLD_Time);
            P.Add((byte)D.AMPVN.DUCK_REL_Time);
            P.Add((byte)B(D.AMPVN.Is_DUCK_ON));
            P.Add((byte)D.REMOTE_CTRL);
            P.Add((byte)D.IP_Mode);
            return P;
        }
        #endregion
    }
}
