using System;

namespace FFT
{
    /// <summary>
    /// Parameter tables for the EQ and high/low-pass controls, and the PeakShlv type numbers and
    /// section coefficients that NormeDorFFTCaculate uses to build the high/low-pass curves.
    /// </summary>
    public static class FFTConstaint
    {
        /// <summary>
        /// PeakShlv type of a Butterworth section: 14 is the low-pass and 14 + 1 the high-pass.
        /// QFactor is the damping 1/Q, and 0 selects a first-order section.
        /// </summary>
        public const int EQBW12dBLPF = 14;

        /// <summary>
        /// PeakShlv type of a section of a Butterworth filter of order QFactor: 16 is the low-pass
        /// and 16 + 1 the high-pass. dBBoost is the section index k, giving Q = 1/(2·sin((k + 0.5)·π/order)).
        /// </summary>
        public const int EQBWHiOrderLPF = 16;

        /// <summary>
        /// PeakShlv type of a Bessel section 1/(1 + a·s + b·s²): 18 is the low-pass and 18 + 1 the
        /// high-pass, with QFactor = a and dBBoost = b (b = 0 is a first-order section).
        /// </summary>
        public const int EQBessel12dBLPF = 18;

        /// <summary>
        /// 481 frequencies in Hz, log spaced from 20 Hz to 20 kHz (160 steps a decade), rounded to
        /// three significant digits. Index 480 is the top of the range.
        /// </summary>
        public static readonly double[] FreqTable = Make_FreqTable();

        /// <summary>
        /// Gain in dB from -15 to +15 in 0.5 dB steps; index 30 is 0 dB.
        /// </summary>
        public static readonly double[] EqGain = Make_EqGain();

        /// <summary>
        /// 41 Q values, a geometric series from 0.3 to 16 rounded to two decimals; index 15 is 1.33,
        /// about one octave of bandwidth.
        /// </summary>
        public static readonly double[] QVFactorTable = Make_QVFactorTable();

        /// <summary>
        /// Names of the high/low-pass codes that NormeDorFFTCaculate.getFilterWithType accepts,
        /// by code. Code 10 builds a 36 dB/oct and code 15 a 24 dB/oct Linkwitz-Riley curve.
        /// </summary>
        public static readonly string[] strHL_FILTER = new string[]
        {
            "OFF",
            "BW 6dB", "Bessel 6dB",
            "BW 12dB", "Bessel 12dB", "LR 12dB",
            "BW 18dB", "Bessel 18dB",
            "BW 24dB", "Bessel 24dB", "LR 36dB",
            "BW 30dB", "Bessel 30dB",
            "BW 36dB", "Bessel 36dB", "LR 24dB",
            "BW 42dB", "Bessel 42dB",
            "BW 48dB", "Bessel 48dB", "LR 48dB"
        };

        /// <summary>
        /// Butterworth orders 1..8 by row, the damping 1/Q of each section by column. A first-order
        /// section (0) comes first in odd orders; the second-order sections are 2·sin((2k-1)·π/(2n)).
        /// Sections past the order are bypassed by the caller and left 0.
        /// </summary>
        public static readonly double[][] fButterWorthCoef = new double[][]
        {
            new double[] { 0.0, 0.0, 0.0, 0.0 },
            new double[] { 1.414214, 0.0, 0.0, 0.0 },
            new double[] { 0.0, 1.0, 0.0, 0.0 },
            new double[] { 1.847759, 0.765367, 0.0, 0.0 },
            new double[] { 0.0, 1.618034, 0.618034, 0.0 },
            new double[] { 1.931852, 1.414214, 0.517638, 0.0 },
            new double[] { 0.0, 1.801938, 1.246980, 0.445042 },
            new double[] { 1.961571, 1.662939, 1.111140, 0.390181 }
        };

        /// <summary>
        /// Bessel orders 1..8 by row: the s coefficient a of each section 1 + a·s + b·s², from the
        /// poles of the Bessel polynomial scaled so the whole filter is -3 dB at the corner.
        /// </summary>
        public static readonly double[][] fBesselCoefA = new double[][]
        {
            new double[] { 1.0, 0.0, 0.0, 0.0 },
            new double[] { 1.361654, 0.0, 0.0, 0.0 },
            new double[] { 0.756043, 0.999629, 0.0, 0.0 },
            new double[] { 1.339664, 0.774254, 0.0, 0.0 },
            new double[] { 0.665639, 1.140177, 0.621595, 0.0 },
            new double[] { 1.221734, 0.968607, 0.513054, 0.0 },
            new double[] { 0.593694, 1.094437, 0.830363, 0.433228 },
            new double[] { 1.111250, 0.975366, 0.720236, 0.372765 }
        };

        /// <summary>
        /// The s² coefficient b of the same sections; 0 marks the first-order section of odd orders.
        /// </summary>
        public static readonly double[][] fBesselCoefB = new double[][]
        {
            new double[] { 0.0, 0.0, 0.0, 0.0 },
            new double[] { 0.618034, 0.0, 0.0, 0.0 },
            new double[] { 0.0, 0.477191, 0.0, 0.0 },
            new double[] { 0.488904, 0.388991, 0.0, 0.0 },
            new double[] { 0.0, 0.412845, 0.324533, 0.0 },
            new double[] { 0.388718, 0.350473, 0.275641, 0.0 },
            new double[] { 0.0, 0.339457, 0.301095, 0.238072 },
            new double[] { 0.316161, 0.297924, 0.262125, 0.208745 }
        };

        private static double[] Make_FreqTable()
        {
            double[] res = new double[481];
            for (int i = 0; i < res.Length; i++)
            {
                double f = 20.0 * Math.Pow(10.0, i / 160.0);
                // Three significant digits: 0.1 Hz steps below 100 Hz, 100 Hz steps above 10 kHz.
                int e = (int)Math.Floor(Math.Log10(f)) - 2;
                res[i] = e < 0 ? Math.Round(f, -e) : Math.Round(f / Math.Pow(10.0, e)) * Math.Pow(10.0, e);
            }
            return res;
        }

        private static double[] Make_EqGain()
        {
            double[] res = new double[61];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = (i - 30) * 0.5;
            }
            return res;
        }

        private static double[] Make_QVFactorTable()
        {
            double[] res = new double[41];
            for (int i = 0; i < res.Length; i++)
            {
                res[i] = Math.Round(0.3 * Math.Pow(16.0 / 0.3, i / 40.0), 2);
            }
            return res;
        }
    }
}
