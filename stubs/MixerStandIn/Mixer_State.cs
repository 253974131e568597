// Part of the stand-in for the mixer device (see Program.cs).
using System;
using System.Collections.Generic;
using System.Text;
using Dm48.Bean;

namespace MixerStandIn
{
    /// <summary>
    /// The state of one stand-in mixer, the settings dump built from it, and what each change
    /// frame does to it. Every answer is computed here from the state.
    /// </summary>
    public class Mixer_State
    {
        /// <summary> 0 dB on the 1024-step fader scale; flat on the 61-step EQ gain scale and on the GEQ </summary>
        public const int Gain_0dB = 823;
        public const int EQ_Flat = 30;
        public const int GEQ_Flat = 30;

        public readonly int Appid;
        public int Devid = 0x0100;
        public string Name;
        public byte[] MAC = { 0x02, 0x00, 0x00, 0x00, 0x00, 0x32 };
        public int Version = 310;
        public int Sampling_Rate = 0;
        public int Page, Page_A, Page_B, Current_Channel;
        /// <summary> The GEQ chosen on the GEQ page (page 3) and the effect unit of the last effect frame: what GEQ and effect presets act on </summary>
        public int Current_GEQ, Current_Effect;

        public readonly Channel_Layout Layout;
        /// <summary> Device channel numbers, as the program's Device numbers its strips </summary>
        public readonly int[] Channel_Numbers;
        public readonly Dictionary<int, Dictionary<string, int>> Channels = new Dictionary<int, Dictionary<string, int>>();
        public readonly int[] Effect_Type;
        public readonly int[][] GEQ;
        public readonly bool[] Mute_Group_On = new bool[8];
        public readonly string[] Mute_Group_Name = new string[8];
        public readonly bool[][] Mute_Group_Member = new bool[8][];
        public readonly string[] DCA_Name;
        public readonly bool[][] DCA_Member;
        public readonly int[] DCA_Gain, DCA_Colour;
        public readonly bool[] DCA_Mute, DCA_Solo;
        public readonly int[][] Patch = { new int[49], new int[20], new int[18], new int[32], new int[32], new int[32] };
        public readonly int[] User_Layer = new int[64];
        /// <summary> Safe mode: the 9 global flags (bit i = flag i) and the on flag </summary>
        public int Safe_Others;
        public bool Safe_Mode_On;
        /// <summary> Settings without a place in the dump model: code -> (index, sub) -> value bytes </summary>
        public readonly Dictionary<int, Dictionary<int, byte[]>> Others = new Dictionary<int, Dictionary<int, byte[]>>();

        private bool Compact => Appid == 114 || Appid == 127;
        private bool IED => Appid == 93 || Appid == 94 || Appid == 114 || Appid == 127;
        /// <summary> Safe-mode rows: one per listed channel plus the main channel </summary>
        private int Safe_Rows => (IED ? 40 : 76) + 1;

        static Mixer_State()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public Mixer_State(int Appid, string Name)
        {
            this.Appid = Appid;
            this.Name = Name;
            Layout = Compact ? Channel_Layout.Compact : Channel_Layout.Full;
            // Appid 50: 48 inputs, 16 buses, 4 FX, 8 matrices (0..75), main 129, TB/OSC 128;
            // the others: 0..39, main 40, TB/OSC 41, and OTG 42 and BT 43 on 114/127.
            List<int> Numbers = new List<int>();
            for (int ch = 0; ch < (IED ? 40 : 76); ch++) Numbers.Add(ch);
            if (IED) Numbers.AddRange(Compact ? new[] { 40, 41, 42, 43 } : new[] { 40, 41 });
            else Numbers.AddRange(new[] { 129, 128 });
            Channel_Numbers = Numbers.ToArray();
            foreach (int ch in Channel_Numbers)
            {
                Dictionary<string, int> C = new Dictionary<string, int>();
                foreach (string F in Layout.Fields.Keys) C[F] = 0;
                C["Gain"] = Gain_0dB;
                C["Pan"] = 16;
                for (int b = 2; b < 6; b++)
                {
                    C["EQ" + b + "_F"] = 80 + (b - 2) * 100;
                    C["EQ" + b + "_Q"] = 2 + 20;
                    C["EQ" + b + "_G"] = EQ_Flat;
                }
                C["EQ1_F"] = 480;
                // Compressor threshold at the top of its 113 steps (-50..+6 dB, User_Ctrl.EXGATE_COMP_P), above any gate threshold.
                C["Comp_Threshold"] = 112;
                C["Colour"] = ch % 8;
                // The main strip's right-side sends (28..35 on Appid 50, 16..21 on the others) are kept too,
                // and the levels 16..21 the compact block has no place for.
                if (ch == (IED ? 40 : 129)) for (int n = 16; n < 36; n++) { C.TryAdd("Level_On" + n, 0); if (n < 22) C.TryAdd("Level" + n, 0); }
                Channels[ch] = C;
            }
            // Every user layer slot empty.
            Array.Fill(User_Layer, 0xFF);
            Effect_Type = new int[IED ? 2 : 4];
            GEQ = new int[Compact ? 4 : 8][];
            for (int i = 0; i < GEQ.Length; i++)
            {
                GEQ[i] = new int[31];
                for (int b = 0; b < 31; b++) GEQ[i][b] = GEQ_Flat;
            }
            for (int i = 0; i < 8; i++)
            {
                Mute_Group_Name[i] = "MUTE" + (i + 1);
                Mute_Group_Member[i] = new bool[(Compact ? 20 : 40) * 2];
            }
            int Groups = Compact ? 8 : 16;
            DCA_Name = new string[Groups];
            DCA_Member = new bool[Groups][];
            DCA_Gain = new int[Groups];
            DCA_Colour = new int[Groups];
            DCA_Mute = new bool[Groups];
            DCA_Solo = new bool[Groups];
            for (int i = 0; i < Groups; i++)
            {
                DCA_Name[i] = "DCA" + (i + 1);
                DCA_Member[i] = new bool[(Compact ? 20 : 40) * 2];
                DCA_Gain[i] = Gain_0dB;
            }
            // Oscillator level 0, 1000 Hz
            Store(Send_Datas.CMD_OSC_LEVEL_FREQ, 0, new byte[] { 0, 0, 1000 >> 8, 1000 & 0xff });
        }

        public static string Channel_Name(int ch)
        {
            return "CH" + (ch + 1);
        }

        #region 编码
        public static byte[] Name_Bytes(string Name, int Len)
        {
            byte[] N = new byte[Len];
            byte[] S = Encoding.GetEncoding("gb2312").GetBytes(Name ?? "");
            Array.Copy(S, N, Math.Min(S.Length, Len));
            return N;
        }

        private static void Put(byte[] BS, int Index, int Size, int V)
        {
            if (Size == 2)
            {
                BS[Index] = (byte)(V >> 8);
                BS[Index + 1] = (byte)(V & 0xff);
            }
            else
            {
                BS[Index] = (byte)V;
            }
        }

        private static void Pack(List<byte> P, bool[] Flags)
        {
            for (int i = 0; i < Flags.Length; i += 2)
            {
                P.Add((byte)((Flags[i] ? 1 : 0) | ((i + 1 < Flags.Length && Flags[i + 1] ? 1 : 0) << 4)));
            }
        }

        /// <summary> Pack's reverse: two flags a byte from BS[At], the low nibble first </summary>
        private static void Unpack(bool[] Flags, byte[] BS, int At)
        {
            for (int i = 0; i < Flags.Length && At + i / 2 < BS.Length - 1; i++) Flags[i] = (i % 2 == 0 ? BS[At + i / 2] & 0xf : BS[At + i / 2] >> 4) != 0;
        }

        /// <summary> One channel block, fields at the offsets the program's decoder reads </summary>
        public byte[] Channel_Block(int ch, int Block_Num)
        {
            byte[] Data = new byte[Layout.Frame_Length - 1 - Send_Datas.Block_Data_Index];
            byte[] Frame = Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, Block_Num, Send_Datas.BLOCK_CHANNEL, Data);
            Frame[Send_Datas.Block_Data_Index] = (byte)ch;
            foreach (KeyValuePair<string, int[]> F in Layout.Fields)
            {
                if (F.Key == "Name")
                    Array.Copy(Name_Bytes(Channel_Name_Of(ch), 8), 0, Frame, F.Value[0], 8);
                else
                    Put(Frame, F.Value[0], F.Value[1], Channels[ch][F.Key]);
            }
            foreach (int[] N in Nibble_Pairs(ch)) Frame[Layout.Fields["Level_On" + N[0]][0]] |= (byte)(Get(ch, "Level_On" + N[1]) << 4);
            return Frame;
        }

        /// <summary>
        /// Sends whose on flag rides in the high nibble of another send's on byte, as the decoder reads
        /// them: 28..35 over 20..27 (Appid 50/93/94), and on the main strip 16..21 over 10..15 (114/127).
        /// </summary>
        private IEnumerable<int[]> Nibble_Pairs(int ch)
        {
            for (int i = 0; i < 8; i++)
            {
                if (!Compact) yield return new[] { 20 + i, 28 + i };
                else if (ch == 40 && i < 6) yield return new[] { 10 + i, 16 + i };
            }
        }

        private readonly Dictionary<int, string> Names = new Dictionary<int, string>();

        private string Channel_Name_Of(int ch)
        {
            return Names.ContainsKey(ch) ? Names[ch] : Channel_Name(ch);
        }

        /// <summary>
        /// The settings dump, in the block order MainViewModel.Hander_Device_Setting_Datas reads:
        /// first, channels, effects, GEQ, mute groups, DCA, patch, layer/safe mode, system
        /// (+ the last two channels for Appid 114/127).
        /// </summary>
        public List<byte[]> Settings_Dump()
        {
            List<KeyValuePair<byte, List<byte>>> Blocks = new List<KeyValuePair<byte, List<byte>>>();
            List<byte[]> Frames = new List<byte[]>();
            int Total = 1 + Channel_Numbers.Length + Effect_Type.Length + 6;
            int n = 0;
            Frames.Add(Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, n++, Send_Datas.BLOCK_FIRST,
                new byte[] { (byte)(Total >> 8), (byte)Total, (byte)(Appid >> 8), (byte)Appid, (byte)(Devid >> 8), (byte)Devid }));
            for (int i = 0; i < Channel_Blocks; i++) Frames.Add(Channel_Block(Channel_Numbers[i], n++));
            for (int i = 0; i < Effect_Type.Length; i++) Frames.Add(Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, n++, Send_Datas.BLOCK_EFFECT, Effect_Data(i)));
            List<byte> G = new List<byte>();
            for (int i = 0; i < GEQ.Length; i++)
            {
                foreach (int V in GEQ[i]) G.Add((byte)V);
                G.Add(0);
                G.Add(1);
            }
            Frames.Add(Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, n++, Send_Datas.BLOCK_GEQ, G));
            List<byte> M = new List<byte>();
            for (int i = 0; i < 8; i++)
            {
                M.Add((byte)(Mute_Group_On[i] ? 1 : 0));
                M.AddRange(Name_Bytes(Mute_Group_Name[i], 8));
                Pack(M, Mute_Group_Member[i]);
            }
            Frames.Add(Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, n++, Send_Datas.BLOCK_MUTE_GROUP, M));
            List<byte> D = new List<byte>();
            for (int i = 0; i < DCA_Name.Length; i++)
            {
                D.AddRange(Name_Bytes(DCA_Name[i], 8));
                Pack(D, DCA_Member[i]);
                D.Add((byte)DCA_Colour[i]);
                D.Add((byte)(DCA_Gain[i] >> 8));
                D.Add((byte)DCA_Gain[i]);
                D.Add((byte)(DCA_Mute[i] ? 1 : 0));
                D.Add((byte)(DCA_Solo[i] ? 1 : 0));
            }
            Frames.Add(Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, n++, Send_Datas.BLOCK_DCA, D));
            List<byte> R = new List<byte>();
            foreach (int[] T in Patch) foreach (int V in T) R.Add((byte)V);
            Frames.Add(Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, n++, Send_Datas.BLOCK_PATCH, R));
            Frames.Add(Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, n++, Send_Datas.BLOCK_LAYER, Layer_Data()));
            Frames.Add(Send_Datas.Build_Block(Send_Datas.Source_Device, Send_Datas.CMD_SETTING_BLOCK, n++, Send_Datas.BLOCK_SYSTEM, System_Data()));
            for (int i = Channel_Blocks; i < Channel_Numbers.Length; i++) Frames.Add(Channel_Block(Channel_Numbers[i], n++));
            return Frames;
        }

        /// <summary> Channel blocks before the effect blocks (the last two come after the system block on Appid 114/127) </summary>
        private int Channel_Blocks => Channel_Numbers.Length - (Compact ? 2 : 0);

        /// <summary> Effect block: type + 1, the 12 x 12 parameters (type x 12 + parameter), on </summary>
        private List<byte> Effect_Data(int Unit)
        {
            List<byte> P = new List<byte> { (byte)(Effect_Type[Unit] + 1) };
            for (int p = 0; p < 144; p++) P.Add(Other(Send_Datas.CMD_EFFECT_PARAM, Unit * 256 + p));
            P.Add(Other(Send_Datas.CMD_EFFECT_ON, Unit * 256));
            return P;
        }

        /// <summary> Layer block: 4 x 16 layer slots, 2 safe-mode bytes per channel, others at 234, safe-mode flag </summary>
        private List<byte> Layer_Data()
        {
            List<byte> P = new List<byte>();
            foreach (int V in User_Layer) P.Add((byte)V);
            for (int Row = 0; Row < Safe_Rows; Row++)
            {
                byte[] F = Other_Bytes(Send_Datas.CMD_SAFE_MODE, Row * 256);
                P.Add(F.Length > 0 ? F[0] : (byte)0);
                P.Add(F.Length > 1 ? F[1] : (byte)0);
            }
            while (P.Count < 234 - Send_Datas.Block_Data_Index) P.Add(0);
            P.Add((byte)Safe_Others);
            P.Add((byte)(Safe_Others >> 8));
            P.Add((byte)(Safe_Mode_On ? 1 : 0));
            return P;
        }

        /// <summary> System block: the fields the program shows from it, at the offsets System__Release reads </summary>
        private List<byte> System_Data()
        {
            byte[] S = new byte[357 - Send_Datas.Block_Data_Index + 1];
            int I = 0;
            S[I++] = (byte)Sampling_Rate;
            I += 2;
            I++;
            S[I++] = (byte)(Devid / 256 - 1);
            I += 11;
            for (int i = 0; i < 7; i++) S[I++] = Other(Send_Datas.CMD_PANEL_SETUP, i * 256);
            I += 9 + 13 + 3;
            Array.Copy(MAC, 0, S, I, 6);
            I += 6 + 4 + 4;
            // Audio setup from 76: 12 bytes (+4 spare) on Appid 50, 7 (+9) on the others.
            for (int i = 0; i < (IED ? 7 : 12); i++) S[I + i] = Other(Send_Datas.CMD_AUDIO_SETUP, i * 256);
            I += 16;
            // User keys: 16 functions, then 16 targets ([13] and [14] of CMD_USER_KEY).
            for (int i = 0; i < 16; i++)
            {
                S[I + i] = Other(Send_Datas.CMD_USER_KEY, i * 256, 0);
                S[I + 16 + i] = Other(Send_Datas.CMD_USER_KEY, i * 256, 1);
            }
            I += 32;
            S[I++] = Other(Send_Datas.CMD_OSC_FREQ, 0);
            S[I++] = Other(Send_Datas.CMD_OSC_LEVEL_FREQ, 0, 0);
            S[I++] = Other(Send_Datas.CMD_OSC_LEVEL_FREQ, 0, 1);
            I += 2 + 1 + 1 + 1 + 1 + 1 + 1;
            S[I++] = (byte)(Other(Send_Datas.CMD_MAIN_L_OR_R, 0));
            I += 1 + 1 + 1;
            S[I++] = (byte)(Version >> 8);
            S[I++] = (byte)Version;
            I += 2 + 2 + 2;
            // 147: duck depth and threshold (IED only), effect links, then 8 + MP3 version 3 (IED) or 12 spare (Appid 50).
            if (IED) for (int k = 2; k < 4; k++) S[I++] = Other(Send_Datas.CMD_DUCK_SETUP, k * 256);
            for (int i = 0; i < Effect_Type.Length; i++) S[I++] = Other(Send_Datas.CMD_EFFECT_LINK, i * 256);
            I += IED ? 8 + 3 : 12;
            S[I++] = Other(Send_Datas.CMD_SOLO_PFL, 0);
            // Auto mix: 16 inputs then on (CMD_AUTO_MIX_SETUP 0..16), time.
            for (int i = 0; i < 17; i++) S[I++] = Other(Send_Datas.CMD_AUTO_MIX_SETUP, i * 256);
            S[I++] = Other(Send_Datas.CMD_AUTO_MIX_TIME, 0);
            // Digital in gain, in on, out gain, out on: 32 channels each, [12] 0 in / 1 out.
            for (int k = 0; k < 4; k++)
                for (int i = 0; i < 32; i++) S[I++] = Other(k % 2 == 0 ? Send_Datas.CMD_DIGITAL_GAIN : Send_Datas.CMD_DIGITAL_ON, i * 256 + k / 2);
            I++;
            Array.Copy(Name_Bytes(Name, 16), 0, S, I, 16);
            I += 16;
            S[I++] = Other(Send_Datas.CMD_OSC_LEVEL_FREQ, 0, 2);
            S[I++] = Other(Send_Datas.CMD_OSC_LEVEL_FREQ, 0, 3);
            // Duck select, two per byte, hold, release, on from 328 on every model: on Appid 50 the first
            // byte takes the place of the frequency's low byte, as Send_Datas.Encode_System writes it.
            I = 328 - Send_Datas.Block_Data_Index;
            for (int i = 0; i < 48; i += 2) S[I++] = (byte)((Other(Send_Datas.CMD_DUCK_SELECT, i * 256) & 15) | (Other(Send_Datas.CMD_DUCK_SELECT, (i + 1) * 256) << 4));
            S[I++] = Other(Send_Datas.CMD_DUCK_SETUP, 0);
            S[I++] = Other(Send_Datas.CMD_DUCK_SETUP, 256);
            S[I++] = Other(Send_Datas.CMD_DUCK_ON, 0);
            return new List<byte>(S);
        }

        private byte[] Other_Bytes(int Code, int Key)
        {
            if (Others.ContainsKey(Code) && Others[Code].ContainsKey(Key)) return Others[Code][Key];
            return new byte[0];
        }

        private byte Other(int Code, int Key, int At = 0)
        {
            byte[] V = Other_Bytes(Code, Key);
            return V.Length > At ? V[At] : (byte)0;
        }

        /// <summary> Announcement datagram: type 14 at 5, MAC 6..11, Appid 42..43, Devid 44..45, name 125..140 </summary>
        public byte[] Announcement()
        {
            byte[] A = new byte[141];
            A[5] = 14;
            Array.Copy(MAC, 0, A, 6, 6);
            A[42] = (byte)(Appid >> 8);
            A[43] = (byte)Appid;
            A[44] = (byte)(Devid >> 8);
            A[45] = (byte)Devid;
            Array.Copy(Name_Bytes(Name, 16), 0, A, 125, 16);
            return A;
        }
        #endregion

        #region 改变
        private static readonly Dictionary<int, string> Channel_Fields = new Dictionary<int, string>
        {
            { Send_Datas.CMD_FADER_MUTE, "Mute" }, { Send_Datas.CMD_FADER_SOLO, "Solo" }, { Send_Datas.CMD_FADER_LINK, "Link" },
            { Send_Datas.CMD_PHASE, "Phase" }, { Send_Datas.CMD_PAN, "Pan" }, { Send_Datas.CMD_DELAY, "Delay" },
            { Send_Datas.CMD_DELAY_ON, "Delay_On" }, { Send_Datas.CMD_PRE_AMP, "PreAmp" }, { Send_Datas.CMD_DV48, "V48" },
            { Send_Datas.CMD_INS_POST, "Ins_Pre" }, { Send_Datas.CMD_INS_ON, "Ins_On" }, { Send_Datas.CMD_FBC_ON, "FBC" },
            { Send_Datas.CMD_MAIN_FLAG, "Main" }, { Send_Datas.CMD_GATE_THRESHOLD, "Gate_Threshold" },
            { Send_Datas.CMD_GATE_ATTACK, "Gate_Attack" }, { Send_Datas.CMD_GATE_RELEASE, "Gate_Release" },
            { Send_Datas.CMD_GATE_DEPTH, "Gate_Depth" }, { Send_Datas.CMD_COMP_ATTACK, "Comp_Attack" },
            { Send_Datas.CMD_COMP_RATIO, "Comp_Ratio" }, { Send_Datas.CMD_COMP_GAIN, "Comp_Gain" },
            { Send_Datas.CMD_COMP_RELEASE, "Comp_Release" }, { Send_Datas.CMD_EQ_ON, "EQ_On" },
        };

        private int Get(int ch, string Field)
        {
            return Channels.ContainsKey(ch) && Channels[ch].TryGetValue(Field, out int V) ? V : 0;
        }

        /// <summary> Value of [13..] as sent: one byte, or two big-endian bytes when the frame has them </summary>
        private static int Value(byte[] BS, int Width)
        {
            return Width == 2 ? BS[13] * 256 + BS[14] : BS[13];
        }

        private static byte[] Frame(int Code, params int[] Payload)
        {
            byte[] P = new byte[Payload.Length];
            for (int i = 0; i < P.Length; i++) P[i] = (byte)Payload[i];
            return Send_Datas.Build_Frame(Send_Datas.Source_Device, Code, P);
        }

        private static byte[] Frame(int Code, int A, int B, byte[] Tail)
        {
            List<byte> P = new List<byte> { (byte)A, (byte)B };
            P.AddRange(Tail);
            return Send_Datas.Build_Frame(Send_Datas.Source_Device, Code, P);
        }

        private int Width_Of(string Field)
        {
            // A kept send the compact block has no place for has its width in the full block.
            return Layout.Fields.TryGetValue(Field, out int[] F) || Channel_Layout.Full.Fields.TryGetValue(Field, out F) ? F[1] : 1;
        }

        private byte[] Channel_Echo(int Code, int ch, int Sub, string Field)
        {
            int V = Get(ch, Field);
            return Width_Of(Field) == 2 ? Frame(Code, ch, Sub, V >> 8, V & 0xff) : Frame(Code, ch, Sub, V);
        }

        /// <summary>
        /// Applies one frame from the program to the state and returns the frames to send back
        /// (computed from the state after the change).
        /// </summary>
        public List<byte[]> Apply(byte[] BS)
        {
            List<byte[]> Out = new List<byte[]>();
            int Code = Send_Datas.Get_Code(BS);
            int Payload = BS.Length - 1 - Send_Datas.Payload_Index;
            int ch = Payload > 0 ? BS[11] : 0;
            int Sub = Payload > 1 ? BS[12] : 0;
            bool Is_Channel = Channels.ContainsKey(ch);
            if (Code >> 8 == Send_Datas.CMD_EFFECT_PARAM >> 8 && ch < Effect_Type.Length) Current_Effect = ch;
            if (Channel_Fields.ContainsKey(Code) && Is_Channel && Payload >= 3)
            {
                string Field = Channel_Fields[Code];
                Channels[ch][Field] = Value(BS, Payload >= 4 ? 2 : 1);
                Out.Add(Channel_Echo(Code, ch, Sub, Field));
                return Out;
            }
            switch (Code)
            {
                case Send_Datas.CMD_ACK:
                    Out.Add(Frame(Send_Datas.CMD_ACK));
                    break;
                case Send_Datas.CMD_READ_DEVICE_SET:
                    Out.AddRange(Settings_Dump());
                    break;
                case Send_Datas.CMD_SETTING_WRITE:
                    Setting_Write(BS);
                    break;
                case Send_Datas.CMD_PAGE_CHANGE:
                    Page = ch; Page_A = Sub; Page_B = Payload > 2 ? BS[13] : 0;
                    if (Page == 3) Current_GEQ = Page_A;
                    Out.Add(Frame(Code, Page, Page_A, Page_B));
                    break;
                case Send_Datas.CMD_BASE_PAGE:
                    Page = ch; Page_A = 0; Page_B = 0;
                    Out.Add(Frame(Code, Page));
                    break;
                case Send_Datas.CMD_CHANNEL_CHANGE:
                    Current_Channel = ch;
                    Out.Add(Frame(Code, Current_Channel));
                    break;
                case Send_Datas.CMD_FADER_GAIN:
                    if (!Is_Channel) break;
                    Channels[ch]["Gain"] = BS[13] * 256 + BS[14];
                    Out.Add(Fader_Report(ch));
                    break;
                case Send_Datas.CMD_FADER_GAIN_STEP:
                    if (!Is_Channel) break;
                    Channels[ch]["Gain"] = Math.Max(0, Math.Min(1023, Get(ch, "Gain") + (Sub == 1 ? 1 : -1)));
                    Out.Add(Fader_Report(ch));
                    break;
                case Send_Datas.CMD_FADER_MUTE_CLEAR:
                    if (!Is_Channel) break;
                    Channels[ch]["Mute"] = 0;
                    Out.Add(Channel_Echo(Send_Datas.CMD_FADER_MUTE, ch, 0, "Mute"));
                    break;
                case Send_Datas.CMD_SOLO_CLEAR:
                    foreach (Dictionary<string, int> C in Channels.Values) C["Solo"] = 0;
                    for (int i = 0; i < DCA_Solo.Length; i++) DCA_Solo[i] = false;
                    Out.Add(Frame(Code));
                    break;
                case Send_Datas.CMD_CHANNEL_NAME:
                    if (!Is_Channel) break;
                    Names[ch] = Encoding.GetEncoding("gb2312").GetString(BS, 13, 8).TrimEnd('\0', ' ');
                    Out.Add(Frame(Code, ch, 0, Name_Bytes(Names[ch], 8)));
                    break;
                case Send_Datas.CMD_BUS_ASSIGN:
                case Send_Datas.CMD_LEVEL_BUS:
                case Send_Datas.CMD_LEVEL_GAIN:
                case Send_Datas.CMD_LEVEL_POST:
                    if (!Is_Channel) break;
                    string Bus_Field = (Code == Send_Datas.CMD_BUS_ASSIGN ? "Level_On" : Code == Send_Datas.CMD_LEVEL_BUS ? "Bus" : Code == Send_Datas.CMD_LEVEL_GAIN ? "Level" : "Post") + Sub;
                    // A send the channel block has no place for is not kept.
                    if (!Channels[ch].ContainsKey(Bus_Field)) break;
                    Channels[ch][Bus_Field] = Value(BS, Width_Of(Bus_Field));
                    Out.Add(Channel_Echo(Code, ch, Sub, Bus_Field));
                    break;
                case Send_Datas.CMD_COMP_THRESHOLD:
                    if (!Is_Channel) break;
                    Channels[ch]["Comp_Threshold"] = BS[13];
                    if (Sub != 0xff) Channels[ch]["Comp_On"] = (Get(ch, "Comp_On") & 0xf) | ((Sub == 0 ? 0 : 1) << 4);
                    Out.Add(Frame(Code, ch, Sub, Get(ch, "Comp_Threshold")));
                    break;
                case Send_Datas.CMD_COMP_SIDE_CHAIN:
                    if (!Is_Channel) break;
                    string[] SC = { "Comp_SC", "SC_Q", "SC_Gain", "SC_Freq", "SC_Type" };
                    if (Sub >= SC.Length) break;
                    Channels[ch][SC[Sub]] = BS[13] * 256 + BS[14];
                    Out.Add(Frame(Code, ch, Sub, Get(ch, SC[Sub]) >> 8, Get(ch, SC[Sub]) & 0xff));
                    break;
                case Send_Datas.CMD_GATE_COMP_ON:
                    if (!Is_Channel) break;
                    string On_Field = Sub == 0 ? "Gate_On" : "Comp_On";
                    Channels[ch][On_Field] = (Get(ch, On_Field) & 0xf0) | (BS[13] != 0 ? 1 : 0);
                    Out.Add(Frame(Code, ch, Sub, Get(ch, On_Field) & 0xf));
                    break;
                case Send_Datas.CMD_EQ_FREQ:
                case Send_Datas.CMD_EQ_GAIN:
                case Send_Datas.CMD_EQ_Q_TYPE:
                    if (!Is_Channel || Sub > 5) break;
                    string EQ_Field = "EQ" + Sub + (Code == Send_Datas.CMD_EQ_FREQ ? "_F" : Code == Send_Datas.CMD_EQ_GAIN ? "_G" : (Sub < 2 ? "_T" : "_Q"));
                    Channels[ch][EQ_Field] = Code == Send_Datas.CMD_EQ_FREQ ? BS[13] * 256 + BS[14] : BS[13];
                    Out.Add(Channel_Echo(Code, ch, Sub, EQ_Field));
                    break;
                case Send_Datas.CMD_EQ_FLAT:
                    if (!Is_Channel) break;
                    Out.Add(Frame(Code, ch));
                    for (int b = 2; b < 6; b++)
                    {
                        Channels[ch]["EQ" + b + "_G"] = EQ_Flat;
                        Out.Add(Channel_Echo(Send_Datas.CMD_EQ_GAIN, ch, b, "EQ" + b + "_G"));
                    }
                    break;
                case Send_Datas.CMD_DCA_RECORD:
                    if (ch >= DCA_Name.Length || Payload < 15) break;
                    DCA_Gain[ch] = BS[13] * 256 + BS[14];
                    DCA_Mute[ch] = BS[15] != 0;
                    DCA_Solo[ch] = BS[16] != 0;
                    DCA_Colour[ch] = BS[17];
                    DCA_Name[ch] = Encoding.GetEncoding("gb2312").GetString(BS, 18, 8).TrimEnd('\0', ' ');
                    List<byte> Rec = new List<byte> { (byte)(DCA_Gain[ch] >> 8), (byte)DCA_Gain[ch], (byte)(DCA_Mute[ch] ? 1 : 0), (byte)(DCA_Solo[ch] ? 1 : 0), (byte)DCA_Colour[ch] };
                    Rec.AddRange(Name_Bytes(DCA_Name[ch], 8));
                    Out.Add(Frame(Code, ch, 0, Rec.ToArray()));
                    break;
                case Send_Datas.CMD_DCA_SOLO:
                    if (ch >= DCA_Solo.Length) break;
                    DCA_Solo[ch] = BS[13] != 0;
                    Out.Add(Frame(Code, ch, 0, DCA_Solo[ch] ? 1 : 0));
                    break;
                case Send_Datas.CMD_DCA_MEMBER:
                case Send_Datas.CMD_MUTE_GROUP_MEMBER:
                    bool[][] Members = Code == Send_Datas.CMD_DCA_MEMBER ? DCA_Member : Mute_Group_Member;
                    if (ch >= Members.Length || Sub >= Members[ch].Length) break;
                    Members[ch][Sub] = BS[13] != 0;
                    Out.Add(Frame(Code, ch, Sub, Members[ch][Sub] ? 1 : 0));
                    break;
                case Send_Datas.CMD_DCA_DATAS:
                case Send_Datas.CMD_MUTE_GROUP_DATAS:
                    bool[][] All = Code == Send_Datas.CMD_DCA_DATAS ? DCA_Member : Mute_Group_Member;
                    if (ch >= All.Length) break;
                    Unpack(All[ch], BS, 13);
                    List<byte> Packed = new List<byte>();
                    Pack(Packed, All[ch]);
                    Out.Add(Frame(Code, ch, 0, Packed.ToArray()));
                    break;
                case Send_Datas.CMD_MUTE_GROUP_NAME:
                    if (ch >= 8) break;
                    Mute_Group_Name[ch] = Encoding.GetEncoding("gb2312").GetString(BS, 13, 8).TrimEnd('\0', ' ');
                    Out.Add(Frame(Code, ch, 0, Name_Bytes(Mute_Group_Name[ch], 8)));
                    break;
                case Send_Datas.CMD_MUTE_GROUP_ON:
                    if (ch >= 8) break;
                    Mute_Group_On[ch] = BS[13] != 0;
                    Out.Add(Frame(Code, ch, 0, Mute_Group_On[ch] ? 1 : 0));
                    break;
                case Send_Datas.CMD_EFFECT_TYPE:
                    if (ch >= Effect_Type.Length) break;
                    Effect_Type[ch] = BS[13] - 1;
                    Out.Add(Frame(Code, ch, 0, Effect_Type[ch] + 1));
                    break;
                case Send_Datas.CMD_EFFECT_PARAM:
                    if (ch >= Effect_Type.Length || Payload < 4) break;
                    Store(Code, ch * 256 + BS[12] * 12 + BS[13], new[] { BS[14] });
                    Out.Add(Frame(Code, ch, BS[12], BS[13], Other(Code, ch * 256 + BS[12] * 12 + BS[13])));
                    break;
                case Send_Datas.CMD_GEQ_FLAT:
                    if (ch >= GEQ.Length) break;
                    Out.Add(Frame(Code, ch));
                    for (int b = 0; b < 31; b++)
                    {
                        GEQ[ch][b] = GEQ_Flat;
                        Out.Add(Frame(Send_Datas.CMD_GEQ_GAIN, ch, b, GEQ[ch][b]));
                    }
                    break;
                case Send_Datas.CMD_PATCH:
                case Send_Datas.CMD_PATCH_INS:
                    if (ch >= Patch.Length || Sub >= Patch[ch].Length) break;
                    Patch[ch][Sub] = BS[13];
                    Out.Add(Frame(Code, ch, Sub, Patch[ch][Sub]));
                    break;
                case Send_Datas.CMD_USER_LAYER:
                    for (int i = 0; i < 64 && 13 + i < BS.Length - 1; i++) User_Layer[i] = BS[13 + i];
                    byte[] Layer = new byte[64];
                    for (int i = 0; i < 64; i++) Layer[i] = (byte)User_Layer[i];
                    Out.Add(Frame(Code, 0, 0, Layer));
                    break;
                case Send_Datas.CMD_COPY_CHANNEL:
                    // [11] source, [12] the parts (bit i: Copy_Parts[i]), one byte per target channel from [13].
                    if (!Is_Channel) break;
                    for (int i = 0; 13 + i < BS.Length - 1; i++)
                    {
                        if (BS[13 + i] != 0 && Channels.ContainsKey(i) && i != ch) Copy_Fields(Channels[ch], Channels[i], Sub);
                    }
                    Out.Add(Frame(Code, ch));
                    break;
                case Send_Datas.CMD_BUS_MIX_ALL:
                    // On the sends the bus mixer page shows (page 4, [12] its entry): 0 pre/post, 1 gains to 0 dB, 2 on (0) / off (1).
                    string[] Bus_Fields = { "Post", "Level", "Level_On" };
                    if (ch > 2) break;
                    int Bus_Value = ch == 0 ? BS[13] : ch == 1 ? Gain_0dB : (BS[13] == 0 ? 1 : 0);
                    foreach (KeyValuePair<int, Dictionary<string, int>> C in Channels)
                    {
                        foreach (string F in Bus_Mix_Fields(C.Key, Bus_Fields[ch])) if (C.Value.ContainsKey(F)) C.Value[F] = Bus_Value;
                    }
                    Out.Add(Frame(Code, ch, 0, BS[13]));
                    break;
                case Send_Datas.CMD_SAFE_MODE:
                    // [11] row, [13..14] its flags, [15..16] the global flags when sent.
                    if (ch >= Safe_Rows || Payload < 4) break;
                    Store(Code, ch * 256, new[] { BS[13], BS[14] });
                    if (Payload >= 6) Safe_Others = BS[15] | (BS[16] << 8);
                    byte[] Safe_Row = Other_Bytes(Code, ch * 256);
                    Out.Add(Frame(Code, ch, 0, Safe_Row[0], Safe_Row[1], Safe_Others & 0xff, Safe_Others >> 8));
                    break;
                case Send_Datas.CMD_SAFE_MODE_ON:
                    if (Payload < 3) break;
                    Safe_Mode_On = BS[13] != 0;
                    Out.Add(Frame(Code, ch, 0, Safe_Mode_On ? 1 : 0));
                    break;
                case Send_Datas.CMD_SAFE_MODE_ALL:
                    // [11] 0 clears, 1 sets every row's 11 flags and the 9 global flags.
                    if (ch < 2)
                    {
                        for (int r = 0; r < Safe_Rows; r++) Store(Send_Datas.CMD_SAFE_MODE, r * 256, new[] { (byte)(ch * 0xff), (byte)(ch * 0x07) });
                        Safe_Others = ch * 0x1ff;
                    }
                    Out.Add(Frame(Code, ch));
                    break;
                case Send_Datas.CMD_SAFE_MODE_APPLY:
                    // [12] the row whose flags every row takes.
                    if (Sub >= Safe_Rows) break;
                    byte[] Source_Row = Other_Bytes(Send_Datas.CMD_SAFE_MODE, Sub * 256);
                    for (int r = 0; r < Safe_Rows; r++) Store(Send_Datas.CMD_SAFE_MODE, r * 256, Source_Row);
                    Out.Add(Frame(Code, ch, Sub));
                    break;
                case Send_Datas.CMD_PRESET_SAVE:
                    // [11] type, [12] index, [13..28] name; an empty name deletes.
                    string Preset_Name = Encoding.GetEncoding("gb2312").GetString(BS, 13, 16).TrimEnd('\0', ' ');
                    if (Preset_Name.Length == 0) Presets.Remove(ch * 256 + Sub);
                    else Presets[ch * 256 + Sub] = Preset(ch);
                    Out.Add(Frame(Code, ch, Sub, Name_Bytes(Preset_Name, 16)));
                    break;
                case Send_Datas.CMD_PRESET_LOAD:
                    if (Presets.ContainsKey(ch * 256 + Sub)) Presets[ch * 256 + Sub]();
                    Out.Add(Frame(Code, ch, Sub));
                    break;
                case Send_Datas.CMD_EFFECT_DEFAULT:
                    if (Others.ContainsKey(Send_Datas.CMD_EFFECT_PARAM))
                    {
                        foreach (int Key in new List<int>(Others[Send_Datas.CMD_EFFECT_PARAM].Keys))
                        {
                            if (Key / 256 == ch) Others[Send_Datas.CMD_EFFECT_PARAM].Remove(Key);
                        }
                    }
                    Out.Add(Frame(Code, ch));
                    break;
                case Send_Datas.CMD_AUTO_MIX_CLEAR:
                    // [11] 1: the 16 auto-mix inputs off; otherwise the 48 duck selects to 0.
                    for (int i = 0; i < (ch == 1 ? 16 : 48); i++) Store(ch == 1 ? Send_Datas.CMD_AUTO_MIX_SETUP : Send_Datas.CMD_DUCK_SELECT, i * 256, new byte[] { 0 });
                    Out.Add(Frame(Code, ch));
                    break;
                default:
                    // Anything else is kept by (code, index, sub) and echoed from what was kept.
                    byte[] V = new byte[Math.Max(0, Payload - 2)];
                    Array.Copy(BS, 13, V, 0, V.Length);
                    Store(Code, ch * 256 + Sub, V);
                    Out.Add(Frame(Code, ch, Sub, Other_Bytes(Code, ch * 256 + Sub)));
                    break;
            }
            return Out;
        }

        /// <summary> Saved presets: (type, index) -> what puts the preset back </summary>
        private readonly Dictionary<int, Action> Presets = new Dictionary<int, Action>();

        /// <summary>
        /// What a preset of Type (Preset_Page_ViewModel: 0 channel, 1 GEQ, 2 effect, 3 scene) keeps, as what
        /// loads it: the selected channel's settings onto the selected channel, the GEQ page's GEQ, the
        /// current effect unit, or all the settings dump holds.
        /// </summary>
        private Action Preset(int Type)
        {
            if (Type == 0)
            {
                Dictionary<string, int> C = new Dictionary<string, int>(Channels[Current_Channel]);
                return () => Copy_Fields(C, Channels[Current_Channel], 0xff);
            }
            if (Type == 1)
            {
                int[] G = (int[])GEQ[Current_GEQ].Clone();
                return () => G.CopyTo(GEQ[Current_GEQ], 0);
            }
            if (Type == 2)
            {
                List<byte> E = Effect_Data(Current_Effect);
                return () => Effect_Write(Current_Effect, E, 0);
            }
            List<byte[]> Scene = Settings_Dump();
            return () => Scene.ForEach(Setting_Write);
        }

        /// <summary>
        /// The parts of a channel copy (the preset page's Part 1..8 = bits 0..7 of [12]) by field name start,
        /// in the channel page's order: fader, input, inserts and FBC, gate, compressor and side chain, EQ,
        /// sends, colour.
        /// </summary>
        private static readonly string[][] Copy_Parts =
        {
            new[] { "Gain", "Mute", "Solo", "Pan", "Main" }, new[] { "Phase", "PreAmp", "V48", "Delay", "Link" }, new[] { "Ins", "FBC" },
            new[] { "Gate" }, new[] { "Comp", "SC" }, new[] { "EQ" }, new[] { "Level", "Post", "Bus" }, new[] { "Colour" },
        };

        /// <summary> Copies the fields of the chosen parts (bit i: Copy_Parts[i]) that the target keeps </summary>
        private static void Copy_Fields(Dictionary<string, int> From, Dictionary<string, int> To, int Parts)
        {
            foreach (KeyValuePair<string, int> F in From)
            {
                int Part = Array.FindIndex(Copy_Parts, P => Array.Exists(P, S => F.Key.StartsWith(S)));
                if (Part >= 0 && (Parts >> Part & 1) != 0 && To.ContainsKey(F.Key)) To[F.Key] = F.Value;
            }
        }

        /// <summary>
        /// The fields (Field + send row) the bus mixer page shows on strip ch for its entry Page_A, as
        /// BusMixer_Page_ViewModel.BUSMixer_Page_Refresh picks them. Appid 50: BUS1-16, FX1-4 (rows 0-19 of
        /// 0-47, and BUS also of 64-67), MTX1-8 (rows 20-27 of 48-63 and of the main strip, with its row + 8), MAIN (28);
        /// the others: FX1-2 (rows 8-9 of 0-23), BUS1-8 (rows 0-7 of 0-25), MTX1-6 (rows 10-15 of 26-33 and
        /// of the main strip, with its row + 6), MAIN (16). MAIN switches the main assigns of 0-67 / 0-33.
        /// </summary>
        private IEnumerable<string> Bus_Mix_Fields(int ch, string Field)
        {
            int MTX = IED ? 10 : 20, Main = IED ? 40 : 129;
            if (Page_A >= (IED ? 16 : 28))
            {
                if (Field == "Level_On" && ch < (IED ? 34 : 68)) yield return "Main";
                yield break;
            }
            int Row = !IED || Page_A >= MTX ? Page_A : Page_A < 2 ? Page_A + 8 : Page_A - 2;
            if (Page_A < MTX ? (IED ? ch < (Page_A < 2 ? 24 : 26) : ch < 48 || (Page_A < 16 && ch >= 64 && ch < 68)) : (IED ? ch >= 26 && ch < 34 : ch >= 48 && ch < 64) || ch == Main)
                yield return Field + Row;
            if (Page_A >= MTX && ch == Main) yield return Field + (Row + (IED ? 6 : 8));
        }

        private void Store(int Code, int Key, byte[] V)
        {
            if (!Others.ContainsKey(Code)) Others[Code] = new Dictionary<int, byte[]>();
            Others[Code][Key] = V;
        }

        /// <summary>
        /// The meter frame (layout at Send_Datas.CMD_METER): channels 0..n-1 with their fader level,
        /// no gain reduction and the gate on flag; then TB and OSC (the TB/OSC channel), main L and
        /// R, gain reduction L and R (0), main gate L and R.
        /// </summary>
        public byte[] Meter()
        {
            List<byte> P = new List<byte> { 0 };
            for (int ch = 0; Channels.ContainsKey(ch); ch++, P[0]++) P.AddRange(new[] { Meter_Level(ch), (byte)0, (byte)(Get(ch, "Gate_On") & 0xf) });
            int Main = IED ? 40 : 129, TB = IED ? 41 : 128;
            byte Gate = (byte)(Get(Main, "Gate_On") & 0xf);
            P.AddRange(new[] { Meter_Level(TB), Meter_Level(TB), Meter_Level(Main), Meter_Level(Main), (byte)0, (byte)0, Gate, Gate });
            return Send_Datas.Build_Frame(Send_Datas.Source_Device, Send_Datas.CMD_METER, P);
        }

        /// <summary> Meter level 0..70: the fader position on that scale, 0 when muted </summary>
        public byte Meter_Level(int ch)
        {
            return (byte)(Get(ch, "Mute") != 0 ? 0 : Get(ch, "Gain") * 70 / 1023);
        }

        /// <summary> What the console reports when a fader moves: [12] the channel colour, [13..14] the gain </summary>
        public byte[] Fader_Report(int ch)
        {
            int G = Get(ch, "Gain");
            return Frame(Send_Datas.CMD_FADER_GAIN, ch, Get(ch, "Colour"), G >> 8, G & 0xff);
        }

        /// <summary>
        /// An uploaded settings file (Send_Datas.Send_All_Device_Setting: the blocks Return_Device_Bytes
        /// encoded from the program's model, in the dump's layout) read back into the state; an effect
        /// block's unit follows from its block number. Block 0 and the mixer's own Devid, MAC, version and
        /// name are not taken.
        /// </summary>
        private void Setting_Write(byte[] BS)
        {
            int At = Send_Datas.Block_Data_Index;
            switch (BS.Length > At ? BS[13] : -1)
            {
                case Send_Datas.BLOCK_CHANNEL:
                    Channel_Write(BS);
                    break;
                case Send_Datas.BLOCK_EFFECT:
                    Effect_Write(BS[11] * 256 + BS[12] - 1 - Channel_Blocks, BS, At);
                    break;
                case Send_Datas.BLOCK_GEQ:
                    for (int i = 0; i < GEQ.Length; i++) Array.Copy(BS, At + i * 33, GEQ[i], 0, 31);
                    break;
                case Send_Datas.BLOCK_MUTE_GROUP:
                    for (int i = 0; i < 8; i++)
                    {
                        int G = At + i * (9 + Mute_Group_Member[i].Length / 2);
                        Mute_Group_On[i] = BS[G] != 0;
                        Mute_Group_Name[i] = Encoding.GetEncoding("gb2312").GetString(BS, G + 1, 8).TrimEnd('\0', ' ');
                        Unpack(Mute_Group_Member[i], BS, G + 9);
                    }
                    break;
                case Send_Datas.BLOCK_DCA:
                    for (int i = 0; i < DCA_Name.Length; i++)
                    {
                        int G = At + i * (13 + DCA_Member[i].Length / 2), M = G + 8 + DCA_Member[i].Length / 2;
                        DCA_Name[i] = Encoding.GetEncoding("gb2312").GetString(BS, G, 8).TrimEnd('\0', ' ');
                        Unpack(DCA_Member[i], BS, G + 8);
                        DCA_Colour[i] = BS[M];
                        DCA_Gain[i] = BS[M + 1] * 256 + BS[M + 2];
                        DCA_Mute[i] = BS[M + 3] != 0;
                        DCA_Solo[i] = BS[M + 4] != 0;
                    }
                    break;
                case Send_Datas.BLOCK_PATCH:
                    foreach (int[] T in Patch) for (int i = 0; i < T.Length; i++) T[i] = BS[At++];
                    break;
                case Send_Datas.BLOCK_LAYER:
                    for (int i = 0; i < 64; i++) User_Layer[i] = BS[At + i];
                    for (int Row = 0; Row < Safe_Rows; Row++) Store(Send_Datas.CMD_SAFE_MODE, Row * 256, new[] { BS[At + 64 + Row * 2], BS[At + 65 + Row * 2] });
                    Safe_Others = BS[234] | (BS[235] << 8);
                    Safe_Mode_On = BS[236] != 0;
                    break;
                case Send_Datas.BLOCK_SYSTEM:
                    System_Write(BS);
                    break;
            }
        }

        /// <summary> One effect unit from its block data at D[At] (Effect_Data's layout) </summary>
        private void Effect_Write(int Unit, IList<byte> D, int At)
        {
            Effect_Type[Unit] = D[At] - 1;
            for (int p = 0; p < 144; p++) Store(Send_Datas.CMD_EFFECT_PARAM, Unit * 256 + p, new[] { D[At + 1 + p] });
            Store(Send_Datas.CMD_EFFECT_ON, Unit * 256, new[] { D[At + 145] });
        }

        /// <summary> Count one-byte settings of Code from BS[At], keys (First + i) * 256 as Apply keeps them </summary>
        private void Store_Run(int Code, int First, byte[] BS, int At, int Count)
        {
            for (int i = 0; i < Count; i++) Store(Code, (First + i) * 256, new[] { BS[At + i] });
        }

        /// <summary> The system block's settings, at the offsets System_Data writes them (Solo PFL at P) </summary>
        private void System_Write(byte[] BS)
        {
            int P = IED ? 162 : 163;
            Sampling_Rate = BS[14];
            Store_Run(Send_Datas.CMD_PANEL_SETUP, 0, BS, 30, 7);
            Store_Run(Send_Datas.CMD_AUDIO_SETUP, 0, BS, 76, IED ? 7 : 12);
            for (int i = 0; i < 16; i++) Store(Send_Datas.CMD_USER_KEY, i * 256, new[] { BS[92 + i], BS[108 + i] });
            Store_Run(Send_Datas.CMD_OSC_FREQ, 0, BS, 124, 1);
            // Level, then the frequency after the name (its low byte lies under the duck bytes on Appid 50).
            Store(Send_Datas.CMD_OSC_LEVEL_FREQ, 0, new[] { BS[125], BS[126], BS[P + 164], IED ? BS[P + 165] : Other(Send_Datas.CMD_OSC_LEVEL_FREQ, 0, 3) });
            Store_Run(Send_Datas.CMD_MAIN_L_OR_R, 0, BS, 135, 1);
            if (IED) Store_Run(Send_Datas.CMD_DUCK_SETUP, 2, BS, 147, 2);
            Store_Run(Send_Datas.CMD_EFFECT_LINK, 0, BS, IED ? 149 : 147, Effect_Type.Length);
            Store_Run(Send_Datas.CMD_SOLO_PFL, 0, BS, P, 1);
            Store_Run(Send_Datas.CMD_AUTO_MIX_SETUP, 0, BS, P + 1, 17);
            Store_Run(Send_Datas.CMD_AUTO_MIX_TIME, 0, BS, P + 18, 1);
            for (int k = 0; k < 4; k++)
                for (int i = 0; i < 32; i++) Store(k % 2 == 0 ? Send_Datas.CMD_DIGITAL_GAIN : Send_Datas.CMD_DIGITAL_ON, i * 256 + k / 2, new[] { BS[P + 19 + k * 32 + i] });
            for (int i = 0; i < 48; i++) Store(Send_Datas.CMD_DUCK_SELECT, i * 256, new[] { (byte)(i % 2 == 0 ? BS[328 + i / 2] & 15 : BS[328 + i / 2] >> 4) });
            Store_Run(Send_Datas.CMD_DUCK_SETUP, 0, BS, 352, 2);
            Store_Run(Send_Datas.CMD_DUCK_ON, 0, BS, 354, 1);
        }

        /// <summary> A channel block read back into the channel state </summary>
        private void Channel_Write(byte[] BS)
        {
            if (BS.Length != Layout.Frame_Length) return;
            int ch = BS[Send_Datas.Block_Data_Index];
            if (!Channels.ContainsKey(ch)) return;
            foreach (KeyValuePair<string, int[]> F in Layout.Fields)
            {
                if (F.Key == "Name")
                    Names[ch] = Encoding.GetEncoding("gb2312").GetString(BS, F.Value[0], 8).TrimEnd('\0', ' ');
                else
                    Channels[ch][F.Key] = F.Value[1] == 2 ? BS[F.Value[0]] * 256 + BS[F.Value[0] + 1] : BS[F.Value[0]];
            }
            foreach (int[] N in Nibble_Pairs(ch))
            {
                if (Channels[ch].ContainsKey("Level_On" + N[1])) Channels[ch]["Level_On" + N[1]] = Channels[ch]["Level_On" + N[0]] >> 4;
                Channels[ch]["Level_On" + N[0]] &= 0xf;
            }
        }
        #endregion
    }
}
