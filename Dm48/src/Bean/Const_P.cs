using FFT;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Dm48.Bean
{
    /// <summary>
    /// 常量表：机型、增益/延时/时间文字、效果器、PATCH 与各页面的通道名称列表。
    /// Every table is built once by the static constructor. Creating an instance
    /// (MainWindow, Plugin_Page) only makes sure that happens before the first page is built.
    /// Channel order used by the name lists, by console channel number:
    /// Appid 50: 0-47 CH1-CH48, 48-63 BUS1-BUS16, 64-67 FX1-FX4, 68-75 MTX1-MTX8;
    /// Appid 93/94/114/127 ("DM24_12"): 0-23 CH1-CH24, 24-25 FX1-FX2, 26-33 BUS1-BUS8, 34-39 MTX1-MTX6.
    /// No static field has a WPF type (the brushes are made on first use), so the tables load
    /// without WPF.
    /// </summary>
    public class Const_P
    {
        /// <summary>
        /// 机型，数值即设备的 Appid。DM36 is the 48-channel console (save files "DM48_20").
        /// IED24X and IED26 are the two models that skip the meter pre/post bytes of the system
        /// block, which matches the 114/127 family of the decoders.
        /// </summary>
        public enum Product
        {
            DM36 = 50,
            IED16 = 94,
            IED24 = 93,
            IED24X = 127,
            IED26 = 114,
        }

        static Const_P()
        {
            // An explicit static constructor: the tables are then built no later than the first
            // "new Const_P()", not lazily at some later field access.
        }

        /// <summary>
        /// 提前加载静态表
        /// </summary>
        public Const_P()
        {
        }

        #region 增益 / 延时 / 时间
        /// <summary>
        /// Fader and send gain text by gain step 0..1023 (the 16-bit gain of the channel block).
        /// 0 is "inf"; 1-14 -138..-99 dB in 3 dB; 15-33 -98..-80 dB in 1 dB; 34-73 -79.5..-60 dB in
        /// 0.5 dB; 74-123 -59.8..-50 dB in 0.2 dB; 124-423 -49.9..-20 dB in 0.1 dB; 424-1023
        /// -19.95..+10 dB in 0.05 dB, so step 823 is 0 dB. Same steps as SendLevelUserControl's own list.
        /// </summary>
        public static readonly List<string> Channel_Gain_STR = Make_Channel_Gain_STR();

        /// <summary>
        /// dB value of each gain step, ascending; step 0 is negative infinity. Same index as
        /// Channel_Gain_STR.
        /// </summary>
        public static readonly List<double> Channel_Gain_Dou = Make_Channel_Gain_Dou();

        /// <summary>
        /// Delay text by the 16-bit delay value of the channel block: one step is 1 cm, so the
        /// table covers every value the block can hold (0.00m .. 655.35m).
        /// </summary>
        public static readonly List<string> Delay_STR_M = Make_Delay_STR_M();

        /// <summary>
        /// Auto-mix activation time and duck hold/release time text by the device byte: one step
        /// is 10 ms, so 0..255 gives 0ms .. 2.55s.
        /// </summary>
        public static readonly ObservableCollection<string> AutoMix_Time_STR = Make_AutoMix_Time_STR();

        /// <summary>
        /// 振荡器可调频率 (Hz)：the 31 third-octave frequencies from 20 Hz to 20 kHz. The system block
        /// reports the frequency in Hz and SOscillator_Freq is its index here.
        /// </summary>
        public static readonly List<int> SOscillator_adjst_Freq_Dou = new List<int>
        {
            20, 25, 31, 40, 50, 63, 80, 100, 125, 160, 200, 250, 315, 400, 500, 630,
            800, 1000, 1250, 1600, 2000, 2500, 3150, 4000, 5000, 6300, 8000, 10000, 12500, 16000, 20000
        };

        /// <summary>
        /// 通道连动模式 (Panel setup 4): 0 copies nearly the whole strip, 1 copies fader, mute, solo
        /// and the on/off switches (Channel_Page_ViewModel.Copy_Link).
        /// </summary>
        public static readonly ObservableCollection<string> Link_Modes = new ObservableCollection<string> { "All Parameters", "Fader & Switches" };
        public static readonly ObservableCollection<string> Link_Modes_CN = new ObservableCollection<string> { "全部参数", "推子与开关" };
        #endregion

        #region EQ 表 (FFT.FFTConstaint)
        /// <summary> EQ 频率表，同 FFTConstaint.FreqTable </summary>
        public static double[] FreqTable => FFTConstaint.FreqTable;
        /// <summary> EQ Q 值表，同 FFTConstaint.QVFactorTable </summary>
        public static double[] QVFactorTable => FFTConstaint.QVFactorTable;
        /// <summary> EQ 增益表，同 FFTConstaint.EqGain </summary>
        public static double[] EqGain => FFTConstaint.EqGain;
        /// <summary> 高低通滤波器类型名称，同 FFTConstaint.strHL_FILTER </summary>
        public static string[] strHL_FILTER => FFTConstaint.strHL_FILTER;
        #endregion

        #region 效果器
        /// <summary>
        /// 效果器参数名称：one array per effect type 0..11, one name per control that the type
        /// uses (at most 12). Types 0, 1, 2, 5, 8, 9, 10 and 11 are reverbs: control 1 is the decay
        /// and control 2 the room size (Effect_Ctrl_Class.Items_Str). Types 4 and 9 can be linked.
        /// </summary>
        public static readonly string[][] Effect_Items_Type = Make_Effect_Items_Type();

        /// <summary>
        /// 效果器参数偏移：device value = Select_Num + Effect_D[type][control], for 12 types x 12
        /// controls. No parameter is stored with an offset, so every entry is 0.
        /// </summary>
        public static readonly int[][] Effect_D = Make_Effect_D();

        /// <summary>
        /// Reverb delay length in samples (48 kHz, one sample 0.0208 ms) by room-size step 0..255;
        /// Effect_Ctrl_Class turns it into the decay times of control 1.
        /// Hall: 1920 + 16 x step (40 ms .. 125 ms).
        /// </summary>
        public static readonly double[] Hall_Roomsize_Value = Make_Roomsize_Value(1920, 16);
        /// <summary> Room: 480 + 8 x step (10 ms .. 52.5 ms). </summary>
        public static readonly double[] Room_Roomsize_Value = Make_Roomsize_Value(480, 8);
        /// <summary> Plate, and every other reverb: 960 + 8 x step (20 ms .. 62.5 ms). </summary>
        public static readonly double[] Plate_Roomsize_Value = Make_Roomsize_Value(960, 8);
        #endregion

        #region PATCH
        /// <summary>
        /// 扩展卡类型，by the "Device family ID" byte of the system block. 1 is USB, 6 is AES67 and
        /// every other value is a Dante card (PATCH_Class, PATCH_Win_ViewModel), named with its ID
        /// so that every entry differs and the name gives the ID back (Send_Datas). 256 entries,
        /// so any byte is a valid index.
        /// </summary>
        public static readonly string[] CARD_TYPE_STR = Make_CARD_TYPE_STR();

        /// <summary>
        /// PATCH 来源列表 by patch type (PATCH_Class.Itemsource_Type): 0 channel input, 1 output
        /// pairs, 2 debug, 3 DSP in, 4 DSP out, 5 card out. The last entry of each list is "OFF".
        /// Types 0 and 3 take inputs: IN1-IN32 (0-31, with preamp), Digital1-Digital32 (32-63,
        /// the card; "Digital" is shown as the card's name), OFF (64).
        /// Types 1, 2, 4 and 5 take mixes, in console channel order: CH1-CH48, BUS1-BUS16,
        /// FX1-FX4, MTX1-MTX8, MAIN-L, MAIN-R, OFF (78).
        /// </summary>
        public static readonly List<string>[] PATCH_STRS = new List<string>[]
        {
            Make_Patch_Input_STR(),
            Make_Patch_Output_STR(),
            Make_Patch_Output_STR(),
            Make_Patch_Input_STR(),
            Make_Patch_Output_STR(),
            Make_Patch_Output_STR(),
        };
        #endregion

        #region 页面选择列表
        /// <summary> GEQ 选择 (Appid 50, 48 kHz): GEQ1-GEQ8 </summary>
        public static readonly ObservableCollection<string> GEQ_Selects_STR = Names_Collection(Names("GEQ", 8));
        /// <summary> GEQ 选择 (Appid 50, 96 kHz): half the units, GEQ1-GEQ4 </summary>
        public static readonly ObservableCollection<string> GEQ_Selects_STR_96K = Names_Collection(Names("GEQ", 4));
        /// <summary> GEQ 选择 (DM24_12, 48 kHz): GEQ1-GEQ4 </summary>
        public static readonly ObservableCollection<string> DM24_12_GEQ_Selects_STR = Names_Collection(Names("GEQ", 4));
        /// <summary> GEQ 选择 (DM24_12, 96 kHz): GEQ1-GEQ2 </summary>
        public static readonly ObservableCollection<string> DM24_12_GEQ_Selects_STR_96K = Names_Collection(Names("GEQ", 2));

        /// <summary>
        /// Bus 混音页通道选择 (Appid 50, 48 kHz), by BusMixer_Page_ViewModel.Channel_Num:
        /// BUS1-BUS16 (0-15), FX1-FX4 (16-19), MTX1-MTX8 (20-27), MAIN (28, always last).
        /// </summary>
        public static readonly ObservableCollection<string> Bus_Mixer_Channel_Selelct_STR = Names_Collection(
            Names("BUS", 16), Names("FX", 4), Names("MTX", 8), new[] { "MAIN" });
        /// <summary> Appid 50, 96 kHz: as above without FX3 and FX4, so MTX1 is 18 and MAIN 26. </summary>
        public static readonly ObservableCollection<string> Bus_Mixer_Channel_Selelct_STR_96K = Names_Collection(
            Names("BUS", 16), Names("FX", 2), Names("MTX", 8), new[] { "MAIN" });
        /// <summary> DM24_12: FX1-FX2 (0-1), BUS1-BUS8 (2-9), MTX1-MTX6 (10-15), MAIN (16). </summary>
        public static readonly ObservableCollection<string> DM24_12_Bus_Mixer_Channel_Selelct_STR = Names_Collection(
            Names("FX", 2), Names("BUS", 8), Names("MTX", 6), new[] { "MAIN" });

        /// <summary>
        /// 复制通道 (Appid 50): the 76 console channels, then MAIN. PresetPage makes one button per
        /// entry and hides the last one on Appid 50, which leaves the 76 channels.
        /// </summary>
        public static readonly ObservableCollection<string> Copy_Channel_STR = Names_Collection(DM48_Channel_Names(), new[] { "MAIN" });
        /// <summary> 复制通道 (DM24_12): the 40 console channels. </summary>
        public static readonly ObservableCollection<string> DM24_12_Copy_Channel_STR = Names_Collection(DM24_12_Channel_Names());

        /// <summary>
        /// 用户层通道选择 (Appid 50, 48 kHz), by console channel number: 0-71 in console channel
        /// order (CH1-CH48, BUS1-BUS16, FX1-FX4, MTX1-MTX4), 72 MAIN (the master in the custom
        /// layer), and a last "Empty" entry for an empty slot (stored as -1).
        /// </summary>
        public static readonly ObservableCollection<string> All_Channel_STR = Make_All_Channel_STR(false);
        /// <summary> Appid 50, 96 kHz: as above without 66 and 67 (FX3, FX4), so entries from 66 up are channel - 2. </summary>
        public static readonly ObservableCollection<string> All_Channel_STR_96K = Make_All_Channel_STR(true);
        /// <summary> DM24_12: the 40 console channels, then "Empty" (40, stored as -1). </summary>
        public static readonly ObservableCollection<string> All_Channel_STR_DM24_12 = Names_Collection(DM24_12_Channel_Names(), new[] { "Empty" });

        /// <summary> DCA / Mute 组通道按钮 (Appid 50): the 76 console channels. </summary>
        public static readonly ObservableCollection<string> DCA_Mute_Channel_Names = Names_Collection(DM48_Channel_Names());
        /// <summary> DCA / Mute 组通道按钮 (DM24_12): the 40 console channels. </summary>
        public static readonly ObservableCollection<string> DM_24_12_DCA_Mute_Channel_Names = Names_Collection(DM24_12_Channel_Names());

        /// <summary> 出厂预设名称 (16) </summary>
        public static readonly ObservableCollection<string> Factory_Preset_Name = Names_Collection(Names("Factory ", 16));
        #endregion

        #region 按钮颜色
        /// <summary>
        /// Bus 混音页“全部操作”按钮的颜色；BusMixer_Page_ViewModel compares them by reference, so
        /// each is one shared, frozen brush.
        /// </summary>
        public static Brush Btn_Active_Brush => Btn_Brushes.Active;
        public static Brush Btn_Normal_Brush => Btn_Brushes.Normal;

        /// <summary>
        /// Holds the brushes, so that they are only made (and WPF only loaded) when a page asks
        /// for them.
        /// </summary>
        private static class Btn_Brushes
        {
            public static readonly Brush Active = Brushes.Lime;
            public static readonly Brush Normal = Make_Frozen(new SolidColorBrush(Color.FromRgb(70, 70, 70)));

            private static Brush Make_Frozen(Brush B)
            {
                B.Freeze();
                return B;
            }
        }
        #endregion

        #region 生成
        private static List<string> Make_Channel_Gain_STR()
        {
            List<string> L = new List<string>();
            for (int i = 0; i < 1024; i++)
            {
                if (i == 0)
                    L.Add("inf");
                else
                    L.Add(Gain_Step_dB(i).ToString(i < 34 ? "#0.0" : "#0.00") + "dB");
            }
            return L;
        }

        private static List<double> Make_Channel_Gain_Dou()
        {
            List<double> L = new List<double>();
            for (int i = 0; i < 1024; i++)
            {
                L.Add(i == 0 ? double.NegativeInfinity : Gain_Step_dB(i));
            }
            return L;
        }

        /// <summary> dB value of gain step 1..1023 </summary>
        private static double Gain_Step_dB(int i)
        {
            double d;
            if (i < 15) d = -141 + i * 3;
            else if (i < 34) d = -99 + (i - 14);
            else if (i < 74) d = -80 + (i - 33) * 0.5;
            else if (i < 124) d = -60 + (i - 73) * 0.2;
            else if (i < 424) d = -50 + (i - 123) * 0.1;
            else d = -20 + (i - 423) * 0.05;
            return Math.Round(d, 2);
        }

        private static List<string> Make_Delay_STR_M()
        {
            List<string> L = new List<string>(65536);
            for (int i = 0; i < 65536; i++)
            {
                L.Add((i / 100.0).ToString("0.00") + "m");
            }
            return L;
        }

        private static ObservableCollection<string> Make_AutoMix_Time_STR()
        {
            ObservableCollection<string> L = new ObservableCollection<string>();
            for (int i = 0; i < 256; i++)
            {
                int ms = i * 10;
                L.Add(ms < 1000 ? ms.ToString() + "ms" : (ms / 1000.0).ToString("0.00") + "s");
            }
            return L;
        }

        private static string[][] Make_Effect_Items_Type()
        {
            string[] Reverb = { "Pre Delay", "Decay", "Size", "Hi Damp", "Lo Cut", "Hi Cut", "Level" };
            string[][] T = new string[12][];
            for (int i = 0; i < 12; i++)
            {
                T[i] = Reverb;
            }
            T[3] = new string[] { "Time", "Feedback", "Hi Damp", "Level" };
            T[4] = new string[] { "Time L", "Time R", "Feedback", "Hi Damp", "Level" };
            T[6] = new string[] { "Rate", "Depth", "Delay", "Level" };
            T[7] = new string[] { "Rate", "Depth", "Feedback", "Level" };
            return T;
        }

        private static int[][] Make_Effect_D()
        {
            int[][] D = new int[12][];
            for (int i = 0; i < 12; i++)
            {
                D[i] = new int[12];
            }
            return D;
        }

        private static double[] Make_Roomsize_Value(int First, int Step)
        {
            double[] V = new double[256];
            for (int i = 0; i < V.Length; i++)
            {
                V[i] = First + Step * i;
            }
            return V;
        }

        private static string[] Make_CARD_TYPE_STR()
        {
            string[] S = new string[256];
            for (int i = 0; i < S.Length; i++)
            {
                S[i] = "Dante " + i.ToString();
            }
            S[1] = "USB";
            S[6] = "AES67";
            return S;
        }

        private static List<string> Make_Patch_Input_STR()
        {
            List<string> L = new List<string>();
            L.AddRange(Names("IN", 32));
            L.AddRange(Names("Digital", 32));
            L.Add("OFF");
            return L;
        }

        private static List<string> Make_Patch_Output_STR()
        {
            List<string> L = DM48_Channel_Names();
            L.Add("MAIN-L");
            L.Add("MAIN-R");
            L.Add("OFF");
            return L;
        }

        private static ObservableCollection<string> Make_All_Channel_STR(bool Is_96K)
        {
            List<string> L = DM48_Channel_Names().GetRange(0, 72);
            L.Add("MAIN");
            L.Add("Empty");
            // 96K 下 FX3、FX4 (66, 67) 不存在
            if (Is_96K) L.RemoveRange(66, 2);
            return Names_Collection(L);
        }

        /// <summary> Appid 50 的 76 个通道，按设备通道号 </summary>
        private static List<string> DM48_Channel_Names()
        {
            List<string> L = new List<string>();
            L.AddRange(Names("CH", 48));
            L.AddRange(Names("BUS", 16));
            L.AddRange(Names("FX", 4));
            L.AddRange(Names("MTX", 8));
            return L;
        }

        /// <summary> DM24_12 (Appid 93/94/114/127) 的 40 个通道，按设备通道号 </summary>
        private static List<string> DM24_12_Channel_Names()
        {
            List<string> L = new List<string>();
            L.AddRange(Names("CH", 24));
            L.AddRange(Names("FX", 2));
            L.AddRange(Names("BUS", 8));
            L.AddRange(Names("MTX", 6));
            return L;
        }

        /// <summary> Prefix1 .. PrefixCount </summary>
        private static List<string> Names(string Prefix, int Count)
        {
            List<string> L = new List<string>();
            for (int i = 1; i <= Count; i++)
            {
                L.Add(Prefix + i.ToString());
            }
            return L;
        }

        /// <summary> A new collection holding the given lists one after another. </summary>
        private static ObservableCollection<string> Names_Collection(params IEnumerable<string>[] Parts)
        {
            ObservableCollection<string> C = new ObservableCollection<string>();
            foreach (IEnumerable<string> Part in Parts)
            {
                foreach (string S in Part)
                {
                    C.Add(S);
                }
            }
            return C;
        }
        #endregion
    }
}
