using System;
using System.Linq;
using System.Numerics;
using FFT;
using User_Ctrl.EQ_Ctrl_P;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives FFT.NormeDorFFTCaculate the way FFT_Draw does: parametric bands through
    /// CalculateEQ_FFT with Filter_Type + 1, the high/low-pass bands through CalculateHLPF_FFT with
    /// HPLFlags 0 (high-pass) or 1 (low-pass) and the Filter_Type code. Every curve is compared with
    /// the analog prototype mapped by the bilinear transform at 48 kHz.
    /// </summary>
    public class EqCurveTests
    {
        private const double Fs = 48000.0;

        /// <summary>
        /// Point k of a curve lies at 24000^(k/1024) Hz.
        /// </summary>
        private static double Bin_Freq(int k)
        {
            return Math.Pow(10.0, Math.Log10(24000.0) * k / 1024.0);
        }

        private static int Bin(double freq)
        {
            return (int)Math.Round(Math.Log10(freq) / Math.Log10(24000.0) * 1024.0);
        }

        /// <summary>
        /// Analog frequency, relative to the corner, that a bilinear section tuned to corner has at f.
        /// </summary>
        private static double Warp(double f, double corner)
        {
            return Math.Tan(Math.PI * f / Fs) / Math.Tan(Math.PI * corner / Fs);
        }

        /// <summary>
        /// Butterworth low-pass Π -p/(s - p) over the poles p = e^(jπ(2k+n-1)/(2n)), k = 1..n.
        /// </summary>
        private static Complex Butterworth_H(int order, Complex s)
        {
            Complex h = Complex.One;
            for (int k = 1; k <= order; k++)
            {
                Complex pole = Complex.FromPolarCoordinates(1.0, Math.PI * (2 * k + order - 1) / (2 * order));
                h *= -pole / (s - pole);
            }
            return h;
        }

        /// <summary>
        /// Bessel low-pass θn(0)/θn(s) from the reverse Bessel polynomial
        /// θn(s) = Σ (2n-k)!/(2^(n-k)·k!·(n-k)!)·s^k.
        /// </summary>
        private static Complex Bessel_Poly_H(int order, Complex s)
        {
            Func<int, double> fact = m => Enumerable.Range(1, m).Aggregate(1.0, (x, y) => x * y);
            Complex sum = Complex.Zero;
            Complex power = Complex.One;
            double c0 = 0.0;
            for (int k = 0; k <= order; k++)
            {
                double c = fact(2 * order - k) / (Math.Pow(2.0, order - k) * fact(k) * fact(order - k));
                if (k == 0) c0 = c;
                sum += c * power;
                power *= s;
            }
            return c0 / sum;
        }

        /// <summary>
        /// The Bessel low-pass rescaled to be -3 dB at s = j; the scale is found by bisection.
        /// </summary>
        private static Complex Bessel_H(int order, Complex s)
        {
            double lo = 0.1, hi = 10.0;
            for (int i = 0; i < 100; i++)
            {
                double mid = (lo + hi) / 2.0;
                if (Math.Pow(Complex.Abs(Bessel_Poly_H(order, new Complex(0.0, mid))), 2) > 0.5) lo = mid; else hi = mid;
            }
            return Bessel_Poly_H(order, s * (lo + hi) / 2.0);
        }

        /// <summary>
        /// Analog prototype at jw: the low-pass, or for a high-pass the low-pass at 1/s.
        /// Linkwitz-Riley is the Butterworth of half the order, squared.
        /// </summary>
        private static Complex Prototype_H(string family, int order, bool highPass, double w)
        {
            Complex s = new Complex(0.0, w);
            if (highPass) s = Complex.One / s;
            switch (family)
            {
                case "BW": return Butterworth_H(order, s);
                case "Bessel": return Bessel_H(order, s);
                default: return Complex.Pow(Butterworth_H(order / 2, s), 2);
            }
        }

        /// <summary>
        /// Analog peaking band (s² + s·g/Q + 1)/(s² + s/Q + 1) for a boost, its inverse for a cut,
        /// with g = 10^(|gain|/20).
        /// </summary>
        private static Complex Peaking_H(double gain, double q, double w)
        {
            double g = Math.Pow(10.0, Math.Abs(gain) / 20.0);
            Complex s = new Complex(0.0, w);
            Complex h = (s * s + s * g / q + 1.0) / (s * s + s / q + 1.0);
            return gain < 0 ? Complex.One / h : h;
        }

        private static double dB(Complex h)
        {
            return 20.0 * Math.Log10(Complex.Abs(h));
        }

        /// <summary>
        /// Phase difference in degrees wrapped to -180..180, since the calculator adds the wrapped
        /// phase of each section.
        /// </summary>
        private static double Phase_Error(double degrees, Complex expected)
        {
            double d = degrees - expected.Phase * 180.0 / Math.PI;
            return d - 360.0 * Math.Round(d / 360.0);
        }

        private static EQ_Parameter Band(int gainIndex, int freqIndex, int qIndex)
        {
            EQ_Parameter p = new EQ_Parameter();
            p.Set_Gain_By_Index(gainIndex);
            p.Set_Freq_By_Index(freqIndex);
            p.Set_Q_By_Index(qIndex);
            return p;
        }

        [Theory]
        [InlineData(42, 282, 15, 6.0)]
        [InlineData(18, 282, 15, -6.0)]
        public void Peaking_band_reaches_its_gain_at_its_centre_and_little_far_away(int gainIndex, int freqIndex, int qIndex, double gain)
        {
            EQ_Parameter p = Band(gainIndex, freqIndex, qIndex);
            Assert.Equal(gain, p.Gain);
            NormeDorFFTCaculate calc = new NormeDorFFTCaculate();
            double[] curve = calc.CalculateEQ_FFT(p.Gain, p.Freq, p.Qfactor, p.Filter_Type + 1, 0, 0);
            double[] phase = calc.Return_IIR_Datas();

            double extreme = gain > 0 ? curve.Max() : curve.Min();
            Assert.InRange(extreme, gain - 0.05, gain + 0.05);
            Assert.InRange(Array.IndexOf(curve, extreme), Bin(p.Freq) - 1, Bin(p.Freq) + 1);
            // A decade away the band keeps under a tenth of its gain.
            Assert.InRange(Math.Abs(curve[Bin(p.Freq / 10.0)]), 0.0, Math.Abs(gain) / 10.0);
            Assert.InRange(Math.Abs(curve[Bin(p.Freq * 10.0)]), 0.0, Math.Abs(gain) / 10.0);
            for (int k = Bin(20.0); k <= Bin(20000.0); k++)
            {
                Complex expected = Peaking_H(p.Gain, p.Qfactor, Warp(Bin_Freq(k), p.Freq));
                Assert.InRange(curve[k] - dB(expected), -0.01, 0.01);
                Assert.InRange(Phase_Error(phase[k], expected), -0.1, 0.1);
            }
        }

        [Fact]
        public void Off_code_draws_a_flat_curve()
        {
            NormeDorFFTCaculate calc = new NormeDorFFTCaculate();
            Assert.Equal("OFF", FFTConstaint.strHL_FILTER[0]);
            Assert.All(calc.CalculateHLPF_FFT(0, 0, 1000.0), v => Assert.Equal(0.0, v, 9));
            Assert.All(calc.CalculateHLPF_FFT(1, 0, 1000.0), v => Assert.Equal(0.0, v, 9));
            // Its phase is flat too, whatever band was computed before.
            calc.CalculateEQ_FFT(6.0, 1000.0, 1.0, 2, 0, 0);
            Assert.All(calc.Return_IIR_Datas_HLP(0, 0, 1000.0), v => Assert.Equal(0.0, v, 9));
        }

        /// <summary>
        /// One code for each branch of CalculateHLPF_FFT (Butterworth and Bessel orders share one
        /// branch each; LR 12/24, LR 36 and LR 48 have their own), as a high-pass (HPLFlags 0) and
        /// a low-pass (HPLFlags 1) at about 1 kHz: its name, and its magnitude and phase against the analog prototype of the
        /// named family and order.
        /// </summary>
        [Theory]
        [InlineData(8, "BW", 4)]
        [InlineData(7, "Bessel", 3)]
        [InlineData(5, "LR", 2)]
        [InlineData(10, "LR", 6)]
        [InlineData(20, "LR", 8)]
        public void Pass_filter_code_follows_its_named_prototype(int code, string family, int order)
        {
            Assert.Equal(family + " " + (6 * order) + "dB", FFTConstaint.strHL_FILTER[code]);
            EQ_Parameter p = new EQ_Parameter { Filter_Type = code };
            p.Set_Freq_By_Index(272);
            NormeDorFFTCaculate calc = new NormeDorFFTCaculate();

            foreach (int hplFlags in new[] { 0, 1 })
            {
                double[] curve = calc.CalculateHLPF_FFT((byte)hplFlags, (byte)p.Filter_Type, p.Freq);
                double[] phase = calc.Return_IIR_Datas_HLP((byte)hplFlags, (byte)p.Filter_Type, p.Freq);
                Assert.Equal(1024, curve.Length);
                // High-pass cuts two octaves below the corner and passes two above; low-pass the
                // other way round.
                double below = curve[Bin(p.Freq / 4.0)], above = curve[Bin(p.Freq * 4.0)];
                Assert.True((hplFlags == 0 ? below : above) < -10.0);
                Assert.True((hplFlags == 0 ? above : below) > -1.0);
                Assert.InRange(curve[Bin(hplFlags == 0 ? 20000.0 : 20.0)], -0.05, 0.05);

                for (int k = Bin(20.0); k <= Bin(20000.0); k++)
                {
                    Complex expected = Prototype_H(family, order, hplFlags == 0, Warp(Bin_Freq(k), p.Freq));
                    if (dB(expected) > -100.0)
                    {
                        Assert.InRange(curve[k] - dB(expected), -0.05, 0.05);
                        Assert.InRange(Phase_Error(phase[k], expected), -0.1, 0.1);
                    }
                }
            }
        }
    }
}
