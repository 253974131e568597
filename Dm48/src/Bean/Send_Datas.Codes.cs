using System.Collections.Generic;

namespace Dm48.Bean
{
    /// <summary>
    /// Frame layout and command codes of the link to the mixer (TCP port 7).
    /// This part of Send_Datas holds no WPF type; the stand-in mixer (stubs/MixerStandIn) compiles
    /// this same file, so the program and the stand-in always use the same codes.
    ///
    /// Frame: 01 20 03 | LenHi LenLo (whole frame, trailer included) | [5] source | [6..8] 0 |
    /// [9..10] command code, big-endian | payload from byte 11 | 40.
    /// Live changes: [11] device channel (or group/index), [12] band/sub-index, [13..] value.
    /// Settings blocks: [11..12] block number, [13] block kind, data from byte 14.
    /// </summary>
    partial class Send_Datas
    {
        #region 帧格式
        public const byte Head_0 = 0x01;
        public const byte Head_1 = 0x20;
        public const byte Head_2 = 0x03;
        public const byte Tail = 0x40;
        /// <summary> byte 5: who built the frame </summary>
        public const int Source_Index = 5;
        public const byte Source_PC = 0x01;
        public const byte Source_Device = 0x02;
        /// <summary> bytes 9..10: command code, big-endian </summary>
        public const int Code_Index = 9;
        /// <summary> live-change payload starts here </summary>
        public const int Payload_Index = 11;
        /// <summary> settings-dump blocks carry their data from here </summary>
        public const int Block_Data_Index = 14;
        #endregion

        #region 命令码
        // link
        public const int CMD_ACK = 0x0001;
        public const int CMD_READ_DEVICE_SET = 0x0002;
        /// <summary> one settings block; block 0 carries the block count (BE at 14) and the Appid (BE at 16) </summary>
        public const int CMD_SETTING_BLOCK = 0x0004;
        /// <summary> same block layout, written by the program (upload of a saved device file) </summary>
        public const int CMD_SETTING_WRITE = 0x0005;
        // console navigation
        public const int CMD_PAGE_CHANGE = 0x0101;
        public const int CMD_CHANNEL_CHANGE = 0x0102;
        public const int CMD_BASE_PAGE = 0x0103;
        // channel strip
        public const int CMD_FADER_GAIN = 0x0201;
        public const int CMD_FADER_GAIN_STEP = 0x0202;
        public const int CMD_FADER_MUTE = 0x0203;
        public const int CMD_FADER_MUTE_CLEAR = 0x0204;
        public const int CMD_FADER_SOLO = 0x0205;
        public const int CMD_SOLO_CLEAR = 0x0206;
        public const int CMD_SOLO_PFL = 0x0207;
        public const int CMD_FADER_LINK = 0x0208;
        public const int CMD_PHASE = 0x0209;
        public const int CMD_PAN = 0x020A;
        public const int CMD_DELAY = 0x020B;
        public const int CMD_DELAY_ON = 0x020C;
        public const int CMD_PRE_AMP = 0x020D;
        public const int CMD_DV48 = 0x020E;
        public const int CMD_INS_POST = 0x020F;
        public const int CMD_INS_ON = 0x0210;
        public const int CMD_FBC_ON = 0x0211;
        public const int CMD_MAIN_FLAG = 0x0212;
        public const int CMD_BUS_ASSIGN = 0x0213;
        public const int CMD_LEVEL_BUS = 0x0214;
        public const int CMD_CHANNEL_NAME = 0x0215;
        /// <summary> one send: [12] Level_Class.Num, [13..14] level (BE); its on/off is CMD_BUS_ASSIGN </summary>
        public const int CMD_LEVEL_GAIN = 0x0216;
        /// <summary> one send: [12] Level_Class.Num, [13] 1 = post </summary>
        public const int CMD_LEVEL_POST = 0x0217;
        // dynamics
        public const int CMD_GATE_THRESHOLD = 0x0301;
        public const int CMD_GATE_ATTACK = 0x0302;
        public const int CMD_GATE_RELEASE = 0x0303;
        public const int CMD_GATE_DEPTH = 0x0304;
        public const int CMD_COMP_THRESHOLD = 0x0305;
        public const int CMD_COMP_ATTACK = 0x0306;
        public const int CMD_COMP_RATIO = 0x0307;
        public const int CMD_COMP_GAIN = 0x0308;
        public const int CMD_COMP_RELEASE = 0x0309;
        public const int CMD_COMP_SIDE_CHAIN = 0x030A;
        public const int CMD_DYN_ON = 0x030B;
        public const int CMD_GATE_COMP_ON = 0x030C;
        // EQ ([12] = Show_EQS index: 0 high pass, 1 low pass, 2..5 bands)
        public const int CMD_EQ_FREQ = 0x0401;
        public const int CMD_EQ_GAIN = 0x0402;
        public const int CMD_EQ_Q_TYPE = 0x0403;
        public const int CMD_EQ_ON = 0x0404;
        public const int CMD_EQ_FLAT = 0x0405;
        public const int CMD_HL_BYPASS = 0x0406;
        // DCA and mute groups
        public const int CMD_DCA_RECORD = 0x0501;
        public const int CMD_DCA_SOLO = 0x0502;
        public const int CMD_DCA_MEMBER = 0x0503;
        public const int CMD_DCA_DATAS = 0x0504;
        public const int CMD_MUTE_GROUP_MEMBER = 0x0511;
        public const int CMD_MUTE_GROUP_DATAS = 0x0512;
        public const int CMD_MUTE_GROUP_NAME = 0x0513;
        public const int CMD_MUTE_GROUP_ON = 0x0514;
        // control room and system
        public const int CMD_TALK_BACK = 0x0601;
        public const int CMD_OSC_FREQ = 0x0602;
        public const int CMD_OSC_LEVEL_FREQ = 0x0603;
        public const int CMD_MAIN_L_OR_R = 0x0604;
        public const int CMD_PANEL_SETUP = 0x0605;
        public const int CMD_AUDIO_SETUP = 0x0606;
        public const int CMD_DIGITAL_GAIN = 0x0607;
        public const int CMD_DIGITAL_ON = 0x0608;
        public const int CMD_BUS_MIX_ALL = 0x0609;
        public const int CMD_USER_LAYER = 0x060A;
        public const int CMD_USER_KEY = 0x060B;
        // effects
        public const int CMD_EFFECT_PARAM = 0x0701;
        public const int CMD_EFFECT_DEFAULT = 0x0702;
        public const int CMD_EFFECT_LINK = 0x0703;
        public const int CMD_EFFECT_ON = 0x0704;
        public const int CMD_EFFECT_TYPE = 0x0705;
        // graphic EQ ([11] GEQ, [12] band, [13] gain)
        public const int CMD_GEQ_GAIN = 0x0801;
        public const int CMD_GEQ_FLAT = 0x0802;
        // auto mixer and ducker
        public const int CMD_AUTO_MIX_SETUP = 0x0901;
        public const int CMD_AUTO_MIX_TIME = 0x0902;
        public const int CMD_AUTO_MIX_CLEAR = 0x0903;
        public const int CMD_DUCK_SETUP = 0x0904;
        public const int CMD_DUCK_ON = 0x0905;
        public const int CMD_DUCK_SELECT = 0x0906;
        // routing and safe mode
        public const int CMD_PATCH = 0x0A01;
        public const int CMD_PATCH_INS = 0x0A02;
        /// <summary> [11] row, [13..14] its 11 flags, [15..16] the 9 global flags (layer block 234..235) </summary>
        public const int CMD_SAFE_MODE = 0x0A03;
        public const int CMD_SAFE_MODE_ON = 0x0A04;
        public const int CMD_SAFE_MODE_ALL = 0x0A05;
        public const int CMD_SAFE_MODE_APPLY = 0x0A06;
        // presets
        public const int CMD_PRESET_SAVE = 0x0B01;
        public const int CMD_PRESET_LOAD = 0x0B02;
        public const int CMD_COPY_CHANNEL = 0x0B03;
        /// <summary> [11] device channel, channel preset data (Return_Channel_Preset_Data layout) from 12 </summary>
        public const int CMD_CHANNEL_PRESET_DATA = 0x0B04;
        // meters (sent by the mixer only)
        /// <summary>
        /// [11] n; then n triples for device channels 0..n-1: level (0..70), gain reduction (0..42),
        /// gate open (0/1); then 8 bytes: level TB, OSC, L, R, gain reduction L, R, gate L, R.
        /// </summary>
        public const int CMD_METER = 0x0C01;
        #endregion

        #region 设定块种类 (byte 13 of a settings block, in the order Hander_Device_Setting_Datas reads them)
        public const byte BLOCK_FIRST = 0;
        public const byte BLOCK_CHANNEL = 1;
        public const byte BLOCK_EFFECT = 2;
        public const byte BLOCK_GEQ = 3;
        public const byte BLOCK_MUTE_GROUP = 4;
        public const byte BLOCK_DCA = 5;
        public const byte BLOCK_PATCH = 6;
        public const byte BLOCK_LAYER = 7;
        public const byte BLOCK_SYSTEM = 8;
        #endregion

        /// <summary>
        /// 组帧：头、长度、来源、命令码、数据、尾
        /// </summary>
        public static byte[] Build_Frame(byte Source, int Code, IList<byte> Payload)
        {
            int Len = Payload_Index + Payload.Count + 1;
            byte[] BS = new byte[Len];
            BS[0] = Head_0;
            BS[1] = Head_1;
            BS[2] = Head_2;
            BS[3] = (byte)(Len >> 8);
            BS[4] = (byte)(Len & 0xff);
            BS[Source_Index] = Source;
            BS[Code_Index] = (byte)(Code >> 8);
            BS[Code_Index + 1] = (byte)(Code & 0xff);
            for (int i = 0; i < Payload.Count; i++)
            {
                BS[Payload_Index + i] = Payload[i];
            }
            BS[Len - 1] = Tail;
            return BS;
        }

        /// <summary>
        /// 组设定块：块号、种类、数据从 byte 14 起
        /// </summary>
        public static byte[] Build_Block(byte Source, int Code, int Block_Num, byte Kind, IList<byte> Data)
        {
            List<byte> Payload = new List<byte>();
            Payload.Add((byte)(Block_Num >> 8));
            Payload.Add((byte)(Block_Num & 0xff));
            Payload.Add(Kind);
            Payload.AddRange(Data);
            return Build_Frame(Source, Code, Payload);
        }

        /// <summary>
        /// 取命令码
        /// </summary>
        public static int Get_Code(byte[] Frame)
        {
            return Frame[Code_Index] * 256 + Frame[Code_Index + 1];
        }
    }
}
