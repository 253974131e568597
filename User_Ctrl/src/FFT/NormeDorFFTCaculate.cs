/*
 * Computes display curves for cascades of 48 kHz second-order IIR filter sections: magnitude in dB
 * and phase in degrees, at 1024 log-spaced frequencies from 1 Hz to just under 24 kHz. PeakShlv
 * writes one section's coefficients into the shared a and b arrays. The magnitude loops then
 * evaluate B(e^-jω)/A(e^-jω) from those arrays, and calc_biquad_freq turns them into phase.
 * High/low-pass curves chain up to four sections, summing their dB values or their degrees, and
 * each unused section is set to unity. Because each coefficient-setting call overwrites a and b,
 * an instance holds one section at a time, and each evaluation has to run before the next setting
 * call.
 */
using System;
using System.Collections.Generic;

using User_Ctrl.Model;

namespace FFT
{
    public class NormeDorFFTCaculate
    {
        /// <summary>
        /// Ten rows of 1024 values. The field is static, so all instances share it, and each
        /// constructor replaces it with a fresh array.
        /// </summary>
        private static double[][] butterWorthAray;

        /// <summary>
        /// Gain in dB used when the high/low-pass selection resolves to type 0.
        /// </summary>
        private double DefaultHLGain = 0;

        /// <summary>
        /// Q value used with DefaultHLGain for the type 0 curve.
        /// </summary>
        private double DefaultQValue = 0.05;

        /// <summary>
        /// Denominator coefficients of the current section, multiplying z^0, z^-1 and z^-2. Written
        /// by PeakShlv and Return_IIR_Datas_Allpass, and read by every response loop and by
        /// Return_IIR_Datas.
        /// </summary>
        private double[] a = new double[3];

        /// <summary>
        /// Numerator coefficients of the current section, in the same order and with the same
        /// writers and readers as a.
        /// </summary>
        private double[] b = new double[3];

        /// <summary>
        /// Number of butterWorthAray rows that clearButterWorthAray zeroes. It must not exceed the
        /// 10 rows the constructor allocates.
        /// </summary>
        private int cENum = 6;

        private double fCoefA1 = 0.0;

        private double fCoefB1 = 0.0;

        /// <summary>
        /// Offset in dB subtracted from every point of CalculateEQ_FFT and
        /// calculateHLPF_FFT_Default. calculateEQ_FFTAdd and the phase methods do not apply it.
        /// </summary>
        public double MatsterGain = 0.0;

        private double[][] tempArray = new double[20][];

        /// <summary>
        /// Per-frequency scratch buffers holding the numerator sum, the denominator sum and the
        /// current term. They are overwritten on every evaluation, so nothing carries over between
        /// calls.
        /// </summary>
        private User_Complex[] sumb = new User_Complex[1024];
        private User_Complex[] suma = new User_Complex[1024];
        private User_Complex[] temp = new User_Complex[1024];
        /// <summary>
        /// Normalized angular frequency, in radians per sample, for each of the 1024 display
        /// points. It is refilled with the same values on each magnitude call.
        /// </summary>
        private double[] ww = new double[1024];

        public NormeDorFFTCaculate()
        {
            // Reallocates the shared static table, which discards any contents another instance
            // put there.
            butterWorthAray = new double[10][];
            for (int i = 0; i < 10; i++)
            {
                butterWorthAray[i] = new double[1024];
            }
            for (int j = 0; j < 20; j++)
            {
                tempArray[j] = new double[1024];
            }
            for (int k = 0; k < 1024; k++)
            {
                this.suma[k] = default(User_Complex);
                this.sumb[k] = default(User_Complex);
                this.temp[k] = default(User_Complex);
            }
        }

        /// <summary>
        /// Adds two complex values component by component.
        /// </summary>
        private User_Complex addc(User_Complex x, User_Complex y)
        {
            return new User_Complex(x.real + y.real, x.imag + y.imag);
        }

        /// <summary>
        /// Complex modulus, sqrt(re² + im²). For example, (3, 4) gives 5.
        /// </summary>
        private double abss(User_Complex x)
        {
            double res = 0;
            res = Math.Pow(x.real, 2) + Math.Pow(x.imag, 2);
            res = Math.Sqrt(res);
            return res;
        }

        /// <summary>
        /// Zeroes rows 0 to cENum-1 of the shared table and leaves any rows beyond cENum as they
        /// are.
        /// </summary>
        private void clearButterWorthAray()
        {
            for (int i = 0; i < cENum; i++)
            {
                for (int j = 0; j < 1024; j++)
                {
                    butterWorthAray[i][j] = 0;
                }
            }
        }

        //内部运算
        public double[] calculateHLPF_FFT_Default()
        {
            // Uses a type 1 peaking section with 0 dB gain. dBGain becomes -0.0, which passes the
            // >= 0 test, so q1 = 1 and numerator and denominator match. Every point is 0 dB, and
            // the returned curve is flat at -MatsterGain.
            return this.CalculateEQ_FFT(0, 19.7, 0.05, 1, 0.0, 0.0);
        }

        /// <summary>
        /// Builds a high/low-pass magnitude curve in dB by adding up to four sections into res.
        /// HPLFlags shifts each section's type code: with 0 PeakShlv gets lpfType+1, and with 1 it
        /// gets lpfType. The coefA entries go in as QFactor and the coefB entries as gain; entries
        /// never set stay 0.
        /// </summary>
        public double[] CalculateHLPF_FFT(int HPLFlags, int EQType, double freq)
        {
            int[] lpfType = new int[4];
            double[] coefA = new double[4];
            double[] coefB = new double[4];
            int[] bypass = new int[4];
            // Converts the external EQType code into the case numbers below. Unlisted codes come
            // back as 0.
            int filterWithType = getFilterWithType(EQType);
            double[] res = new double[1024];
            switch (filterWithType)
            {
                case 0:
                    // PeakShlv has no branch for type 10, so it writes a unity section and every
                    // point is 0 dB. The result is a flat curve at -MatsterGain.
                    return this.CalculateEQ_FFT(this.DefaultHLGain, freq, this.DefaultQValue, 10, this.fCoefA1, this.fCoefB1);
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                    // Maps cases 1 to 8 onto rows 0 to 7 of the Butterworth coefficient table.
                    // Each row supplies a QFactor per section. coefB is never filled in this case,
                    // so every section's gain is 0.
                    int butt_4_filter_type_index = filterWithType - 1;
                    lpfType[0] = FFTConstaint.EQBW12dBLPF;
                    lpfType[1] = FFTConstaint.EQBW12dBLPF;
                    lpfType[2] = FFTConstaint.EQBW12dBLPF;
                    lpfType[3] = FFTConstaint.EQBW12dBLPF;
                    coefA[0] = FFTConstaint.fButterWorthCoef[butt_4_filter_type_index][0];
                    coefA[1] = FFTConstaint.fButterWorthCoef[butt_4_filter_type_index][1];
                    coefA[2] = FFTConstaint.fButterWorthCoef[butt_4_filter_type_index][2];
                    coefA[3] = FFTConstaint.fButterWorthCoef[butt_4_filter_type_index][3];

                    bypass[0] = 0;
                    // Index 0–1 keeps one section, 2–3 keeps two, 4–5 keeps three and 6–7 keeps
                    // all four. For example, filterWithType 5 gives index 4, so sections 0 to 2
                    // are active and only section 3 is bypassed.
                    if (butt_4_filter_type_index < 2)
                    {
                        bypass[1] = 1;
                        bypass[2] = 1;
                        bypass[3] = 1;
                    }
                    else if (butt_4_filter_type_index < 4)
                    {
                        bypass[1] = 0;
                        bypass[2] = 1;
                        bypass[3] = 1;
                    }
                    else if (butt_4_filter_type_index < 6)
                    {
                        bypass[1] = 0;
                        bypass[2] = 0;
                        bypass[3] = 1;
                    }
                    else
                    {
                        bypass[1] = 0;
                        bypass[2] = 0;
                        bypass[3] = 0;
                    }

                    // Each call adds its section's dB curve into res. A bypassed section is unity
                    // and adds 0 dB, and because this is a plain sum, the order of the calls does
                    // not change the result.
                    this.calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], (lpfType[0] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[0]);
                    this.calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], (lpfType[1] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[1]);
                    this.calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], (lpfType[2] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[2]);
                    this.calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], (lpfType[3] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[3]);
                    break;
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                    // Maps cases 9 to 16 onto rows 0 to 7 of the Bessel tables. Here coefB
                    // supplies a per-section gain argument alongside the coefA QFactor.
                    int Bessel_4_Filter_Type_Index = filterWithType - 9;
                    //设置滤波器的类型
                    lpfType[0] = FFTConstaint.EQBessel12dBLPF;
                    lpfType[1] = FFTConstaint.EQBessel12dBLPF;
                    lpfType[2] = FFTConstaint.EQBessel12dBLPF;
                    lpfType[3] = FFTConstaint.EQBessel12dBLPF;

                    coefA[0] = FFTConstaint.fBesselCoefA[Bessel_4_Filter_Type_Index][0];
                    coefA[1] = FFTConstaint.fBesselCoefA[Bessel_4_Filter_Type_Index][1];
                    coefA[2] = FFTConstaint.fBesselCoefA[Bessel_4_Filter_Type_Index][2];
                    coefA[3] = FFTConstaint.fBesselCoefA[Bessel_4_Filter_Type_Index][3];

                    coefB[0] = FFTConstaint.fBesselCoefB[Bessel_4_Filter_Type_Index][0];
                    coefB[1] = FFTConstaint.fBesselCoefB[Bessel_4_Filter_Type_Index][1];
                    coefB[2] = FFTConstaint.fBesselCoefB[Bessel_4_Filter_Type_Index][2];
                    coefB[3] = FFTConstaint.fBesselCoefB[Bessel_4_Filter_Type_Index][3];

                    bypass[0] = 0;
                    // Uses the same active-section pattern as the Butterworth case: two table rows
                    // per added section.
                    if (Bessel_4_Filter_Type_Index < 2)
                    {
                        bypass[1] = 1;
                        bypass[2] = 1;
                        bypass[3] = 1;
                    }
                    else if (Bessel_4_Filter_Type_Index < 4)
                    {
                        bypass[1] = 0;
                        bypass[2] = 1;
                        bypass[3] = 1;
                    }
                    else if (Bessel_4_Filter_Type_Index < 6)
                    {
                        bypass[1] = 0;
                        bypass[2] = 0;
                        bypass[3] = 1;
                    }
                    else
                    {
                        bypass[1] = 0;
                        bypass[2] = 0;
                        bypass[3] = 0;
                    }

                    // Adds the four sections into res, with bypassed ones contributing 0 dB.
                    calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], (lpfType[0] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[0]);
                    calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], (lpfType[1] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[1]);
                    calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], (lpfType[2] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[2]);
                    calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], (lpfType[3] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[3]);
                    break;
                case 17:
                case 18:
                    bypass[0] = 0; //IIR滤波器总共4阶，如果有一个字节设置为0，那么就是一个2阶二阶过滤器
                    bypass[1] = 0;
                    bypass[2] = 1;
                    bypass[3] = 1;

                    lpfType[0] = FFTConstaint.EQBW12dBLPF;
                    lpfType[1] = FFTConstaint.EQBW12dBLPF;
                    // Case 17 gives a QFactor of 0 and case 18 gives √2 ≈ 1.414, shared by both
                    // active sections. If the type resolves to PeakShlv's 14 or 15 forms, a
                    // QFactor of 0 selects their first-order path. Sections 2 and 3 are bypassed,
                    // so their unset lpfType of 0 has no effect.
                    coefA[0] = Math.Sqrt(2.0) * (filterWithType - 17);
                    coefA[1] = coefA[0];

                    calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], (lpfType[0] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[0]);
                    calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], (lpfType[1] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[1]);
                    calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], (lpfType[2] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[2]);
                    calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], (lpfType[3] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[3]);
                    break;
                case 19:
                    bypass[0] = 0; //IIR滤波器总共4阶，如果有一个字节设置为0，那么就是一个2阶二阶过滤器
                    bypass[1] = 0;
                    bypass[2] = 0;
                    bypass[3] = 0;

                    //设置滤波器类型
                    lpfType[0] = FFTConstaint.EQBWHiOrderLPF;//1阶
                    lpfType[1] = FFTConstaint.EQBW12dBLPF;//2阶
                    lpfType[2] = FFTConstaint.EQBWHiOrderLPF;//1阶
                    lpfType[3] = FFTConstaint.EQBW12dBLPF;//2阶

                    // Sections 0 and 2 pair EQBWHiOrderLPF with QFactor 3, and sections 1 and 3
                    // pair EQBW12dBLPF with QFactor 0. All four gains are 0, and all four sections
                    // are active.
                    coefA[0] = 3;
                    coefA[1] = 0;
                    coefA[2] = 3;
                    coefA[3] = 0;

                    coefB[0] = 0;
                    coefB[1] = 0;
                    coefB[2] = 0;
                    coefB[3] = 0;


                    calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], (lpfType[0] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[0]);
                    calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], (lpfType[1] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[1]);
                    calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], (lpfType[2] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[2]);
                    calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], (lpfType[3] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[3]);
                    break;
                default:
                    bypass[0] = 0; //IIR滤波器总共4阶，如果有一个字节设置为0，那么就是一个2阶二阶过滤器
                    bypass[1] = 0;
                    bypass[2] = 0;
                    bypass[3] = 0;
                    // Reached only for filterWithType 20, which only EQType 20 maps to. All four
                    // sections use EQBWHiOrderLPF with QFactor 4.
                    lpfType[0] = FFTConstaint.EQBWHiOrderLPF;
                    lpfType[1] = FFTConstaint.EQBWHiOrderLPF;
                    lpfType[2] = FFTConstaint.EQBWHiOrderLPF;
                    lpfType[3] = FFTConstaint.EQBWHiOrderLPF;

                    //设置滤波器类型
                    coefA[0] = 4;
                    coefA[1] = 4;
                    coefA[2] = 4;
                    coefA[3] = 4;

                    // Gains of 0, 0, 1 and 1 are passed as dBBoost. In PeakShlv's type 16/17
                    // forms, for example, this value shifts the damping angle of each section.
                    coefB[0] = 0; //不需要
                    coefB[1] = 0;
                    coefB[2] = 1;
                    coefB[3] = 1;

                    calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], (lpfType[0] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[0]);
                    calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], (lpfType[1] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[1]);
                    calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], (lpfType[2] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[2]);
                    calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], (lpfType[3] + 1 - HPLFlags), this.fCoefA1, this.fCoefB1, bypass[3]);
                    break;
            }
            // The sum of up to four section curves in dB, without MatsterGain subtracted.
            return res;
        }

        /// <summary>
        /// Sets one section's coefficients, then adds 20·log10(|B|/|A|) to each of the first 1024
        /// elements of resArray2. The caller must pass an array of at least 1024 elements starting
        /// at zero, or at the partial sum of earlier sections. The section's coefficients stay in a
        /// and b afterwards, and Return_IIR_Datas_HLP reads them from there.
        /// </summary>
        public void calculateEQ_FFTAdd(double[] resArray2, double gain, double freq, double qfactor, int type, double fCoeffA, double fCoeffB, int bypass)
        {
            // Upper bound for the tap loops, so only terms 1 and 2 of each three-coefficient
            // polynomial are added after term 0.
            int j = 3;
            this.PeakShlv(gain, freq, qfactor, type, fCoeffA, fCoeffB, bypass);
            for (int k = 0; k < 1024; k++)
            {
               
                // f_k = 24000^(k/1024) Hz and ww = π·f_k/24000 = 2π·f_k/48000. k=0 gives 1 Hz;
                // k=512 gives about 154.9 Hz with ww ≈ 0.0203; k=1023 gives about 23,760 Hz.
                this.ww[k] = Math.Pow(10.0, Math.Log10(24000.0) * k / 1024.0) * 3.1415926535897931 / 24000.0;
                this.sumb[k].real = this.b[0];
                this.sumb[k].imag = 0.0;
                this.suma[k].real = this.a[0];
                this.suma[k].imag = 0.0;
                // Adds b[i]·e^(-j·i·ω) to the numerator sum, starting from the real constant b[0].
                for (int i = 1; i < j; i++)
                {
                    double t0 = i * this.ww[k];
                    this.temp[k].real = this.b[i] * Math.Cos(-t0);
                    this.temp[k].imag = this.b[i] * Math.Sin(-t0);
                    this.sumb[k] = this.addc(this.sumb[k], this.temp[k]);
                }
                // Builds the denominator polynomial the same way from a.
                for (int i = 1; i < j; i++)
                {
                    double t0 = i * this.ww[k];
                    this.temp[k].real = this.a[i] * Math.Cos(-t0);
                    this.temp[k].imag = this.a[i] * Math.Sin(-t0);
                    this.suma[k] = this.addc(this.suma[k], this.temp[k]);
                }
                // -20·log10(|A|/|B|) equals 20·log10(|B|/|A|). Adding dB values here corresponds
                // to multiplying the sections' magnitudes. A numerator zero at a bin produces
                // negative infinity there.
                resArray2[k] += -20.0 * Math.Log10(this.abss(this.suma[k]) / this.abss(this.sumb[k]));
            }
        }

        /// <summary>
        /// Returns a new 1024-point dB curve for one unbypassed section, offset by -MatsterGain. It
        /// leaves that section's coefficients in a and b.
        /// </summary>
        public double[] CalculateEQ_FFT(double gain, double freq, double qfactor, int type, double fCoeffA, double fCoeffB)
        {
            double[] res = new double[1024];
            this.PeakShlv(gain, freq, qfactor, type, fCoeffA, fCoeffB,0);
            for (int k = 0; k < 1024; k++)
            {
                // Uses the same log-spaced grid as calculateEQ_FFTAdd, so the curves from both
                // methods line up point by point.
                this.ww[k] = Math.Pow(10.0, Math.Log10(24000.0) * k / 1024.0) * 3.1415926535897931 / 24000.0;
                this.sumb[k].real = this.b[0];
                this.sumb[k].imag = 0.0;
                this.suma[k].real = this.a[0];
                this.suma[k].imag = 0.0;
                for (int i = 1; i < 3; i++)
                {
                    double t0 = i * this.ww[k];
                    this.temp[k].real = this.b[i] * Math.Cos(-t0);
                    this.temp[k].imag = this.b[i] * Math.Sin(-t0);
                    this.sumb[k] = this.addc(this.sumb[k], this.temp[k]);
                }
                for (int i = 1; i < 3; i++)
                {
                    double t0 = i * this.ww[k];;
                    this.temp[k].real = this.a[i] * Math.Cos(-t0);
                    this.temp[k].imag = this.a[i] * Math.Sin(-t0);
                    this.suma[k] = this.addc(this.suma[k], this.temp[k]);
                }
                // Single-section magnitude in dB, shifted down by MatsterGain.
                res[k] = -20.0 * Math.Log10(this.abss(this.suma[k]) / this.abss(this.sumb[k])) - this.MatsterGain;
            }
            return res;
        }

        /// <summary>
        /// Writes one biquad into a and b for a 48 kHz rate, choosing the formula by FiltType. It
        /// returns false only after writing unity for an unknown type. For Frequency 1000, omega ≈
        /// 0.1309 rad and t = tan(π·1000/48000) ≈ 0.06554.
        /// </summary>
        private bool PeakShlv(double dBBoost, double Frequency, double QFactor, double FiltType, double fCoeffA, double fCoeffB, int bypass)
        {
            double omega = 2 * Math.PI * Frequency / 48000.0;
            double t = Math.Tan(Math.PI * Frequency / 48000.0);
            // Evaluates to 1.0, so multiplying by b0 does not change the numerator.
            double b0 = Math.Pow(10.0, 0.0);
            double beta;
            // Type 1 branches on the sign of this value, so a negative dBBoost takes the first
            // path.
            double dBGain = -dBBoost;
            // Unity-path and fallback sections rely on this preset, because those paths never
            // write a[0].
            this.a[0] = 1.0;
            // A bypassed section becomes H(z) = 1, regardless of FiltType, gain or frequency.
            if (bypass == 1)
            {
                this.b[0] = 1.0;
                this.b[1] = 0.0;
                this.b[2] = 0.0;
                this.a[1] = 0.0;
                this.a[2] = 0.0;
            }
            else if (FiltType == 1.0)
            {
                double A = Math.Pow(10.0, dBBoost / 40.0);
                beta = Math.Sin(omega) / (2.0 * QFactor);
                this.a[0] = 1.0 + beta / A;
                this.a[1] = -2.0 * Math.Cos(omega);
                this.a[2] = 1.0 - beta / A;
                this.b[0] = (1.0 + beta * A) * b0;
                this.b[1] = (-(2.0 * Math.Cos(omega))) * b0;
                this.b[2] = (1.0 - beta * A) * b0;

                // Covers dBBoost <= 0. q1 sits in the denominator's t/Q term, so the curve dips at
                // Frequency. For example, dBBoost -6 gives q1 ≈ 1.995, and at the centre |B|/|A| =
                // (t/Q)/(q1·t/Q) = 1/q1, which is -6 dB.
                if (dBGain >= 0.0)
                {
                    double q1 = Math.Pow(10.0, dBGain / 20.0);
                    double r = 1.0 + (t / QFactor) + (t * t);
                    this.a[0] = (1.0 + ((q1 * t) / QFactor) + (t * t)) / r;
                    this.a[1] = (2.0 * ((t * t) - 1.0)) / r;
                    this.a[2] = (1.0 - ((q1 * t) / QFactor) + (t * t)) / r;
                    this.b[0] = 1.0;
                    this.b[1] = this.a[1];
                    this.b[2] = (1.0 - (t / QFactor) + (t * t)) / r;
                }
                else
                {
                    // Covers dBBoost > 0. q1 moves to the numerator's t/Q term, so the centre gain
                    // is q1, which is +dBBoost dB. Normalizing by r keeps b[0] at 1.
                    double q1 = Math.Pow(10.0, -dBGain / 20.0);
                    double r = 1.0 + ((q1 * t) / QFactor) + (t * t);
                    this.a[0] = (1.0 + (t / QFactor) + (t * t)) / r;
                    this.a[1] = (2.0 * ((t * t) - 1.0)) / r;
                    this.a[2] = (1.0 - (t / QFactor) + (t * t)) / r;
                    this.b[0] = 1.0;
                    this.b[1] = this.a[1];
                    this.b[2] = (1.0 - ((q1 * t) / QFactor) + (t * t)) / r;
                }

            }
            else if (FiltType == 14.0)
            {
                // Low-pass type. With QFactor 0 it is first order; otherwise QFactor acts as
                // damping, so √2 gives Q ≈ 0.707.
                if (QFactor == 0.0)
                {
                    // At z=1 the numerator and denominator both sum to 2·sin(ω0), giving 0 dB at
                    // DC. At Nyquist the numerator b0 - b1 cancels to 0.
                    this.a[0] = Math.Sin(omega) + Math.Cos(omega) + 1.0;
                    this.a[1] = Math.Sin(omega) - Math.Cos(omega) - 1.0;
                    this.a[2] = 0.0;
                    this.b[0] = b0 * Math.Sin(omega);
                    this.b[1] = this.b[0];
                    this.b[2] = 0.0;
                }
                else
                {
                    // beta = sin(ω0)·QFactor/2, which is sin(ω0)/(2Q) with Q = 1/QFactor.
                    beta = Math.Sin(omega) * QFactor / 2.0;
                    this.a[0] = 1.0 + beta;
                    this.a[1] = -2.0 * Math.Cos(omega);
                    this.a[2] = 1.0 - beta;
                    this.b[0] = (1.0 - Math.Cos(omega)) * b0 / 2.0;
                    this.b[1] = this.b[0] * 2.0;
                    this.b[2] = this.b[0];
                }
            }
            else if (FiltType == 15.0)
            {
                // High-pass counterpart of type 14. At Nyquist the first-order form's numerator
                // and denominator both equal 2(1+cos ω0), giving 0 dB, and at DC its numerator is
                // 0.
                if (QFactor == 0.0)
                {
                    this.a[0] = Math.Sin(omega) + Math.Cos(omega) + 1.0;
                    this.a[1] = Math.Sin(omega) - Math.Cos(omega) - 1.0;
                    this.a[2] = 0.0;
                    this.b[0] = b0 * (1.0 + Math.Cos(omega));
                    this.b[1] = -this.b[0];
                    this.b[2] = 0.0;
                }
                else
                {
                    // beta has the same damping role as in type 14, and the numerator (1+cos
                    // ω0)/2·[1, -2, 1] has a double zero at DC.
                    beta = Math.Sin(omega) * QFactor / 2.0;
                    this.a[0] = 1.0 + beta;
                    this.a[1] = -2.0 * Math.Cos(omega);
                    this.a[2] = 1.0 - beta;
                    this.b[0] = (1.0 + Math.Cos(omega)) * b0 / 2.0;
                    this.b[1] = -2.0 * this.b[0];
                    this.b[2] = this.b[0];
                }
            }
            else if (FiltType == 16.0)
            {
                // Low-pass whose damping comes from an angle: beta = sin(ω0)·sin(alpha). With
                // QFactor 4, dBBoost 0 gives alpha = π/8 and beta ≈ 0.383·sin(ω0); dBBoost 1 gives
                // alpha = 3π/8 and beta ≈ 0.924·sin(ω0).
                double alpha1 = (Math.PI / QFactor) * ((dBBoost + 0.5));
                beta = Math.Sin(omega) / (2.0 * (1.0 / (2.0 * Math.Sin(alpha1))));
                this.a[0] = 1.0 + beta;
                this.a[1] = -2.0 * Math.Cos(omega);
                this.a[2] = 1.0 - beta;
                // Numerator (1-cos ω0)·[½, 1, ½] has a double zero at Nyquist, which makes this
                // section low-pass.
                this.b[1] = (1.0 - Math.Cos(omega)) * b0;
                this.b[0] = this.b[1] / 2.0;
                this.b[2] = this.b[0];
            }
            else if (FiltType == 17.0)
            {
                // Uses the same damping rule as type 16 with a high-pass numerator, (1+cos ω0)·[½,
                // -1, ½], which is 0 at DC.
                double alpha2 = (Math.PI / QFactor) * ((dBBoost + 0.5));
                beta = Math.Sin(omega) / (2.0 * (1.0 / (2.0 * Math.Sin(alpha2))));
                this.a[0] = 1.0 + beta;
                this.a[1] = -2.0 * Math.Cos(omega);
                this.a[2] = 1.0 - beta;
                this.b[1] = -(1.0 + Math.Cos(omega)) * b0;
                this.b[0] = -this.b[1] / 2.0;
                this.b[2] = this.b[0];
            }
            else if (FiltType == 18.0)
            {
                // Low-pass built from β = tan(ω0/2). With dBBoost 0 it is first order with a
                // corner scaled by 1/QFactor. At DC the numerator and denominator both equal
                // 2β/QFactor, giving 0 dB.
                if (dBBoost == 0.0)
                {
                    beta = Math.Tan(omega / 2.0);
                    this.a[0] = 1.0 / QFactor * beta + 1.0;
                    this.a[1] = 1.0 / QFactor * beta - 1.0;
                    this.a[2] = 0.0;
                    this.b[0] = 1.0 / QFactor * beta;
                    this.b[1] = this.b[0];
                    this.b[2] = 0.0;
                }
                else
                {
                    beta = Math.Tan(omega / 2.0);
                    // Second-order form where dBBoost and QFactor act as polynomial coefficients
                    // rather than a gain. At DC both sides sum to 4β²/dBBoost, giving 0 dB.
                    this.a[0] = 1.0 + QFactor * beta / dBBoost + 1.0 / dBBoost * beta * beta;
                    this.a[1] = 2.0 * (1.0 / dBBoost * beta * beta - 1.0);
                    this.a[2] = 1.0 - QFactor * beta / dBBoost + 1.0 / dBBoost * beta * beta;
                    this.b[0] = 1.0 / dBBoost * beta * beta * b0;
                    this.b[1] = 2.0 * this.b[0];
                    this.b[2] = this.b[0];
                }
            }
            else if (FiltType == 19.0)
            {
                // High-pass built from β = tan(ω0/2). The first-order numerator cos(ω0/2)·(1 -
                // z^-1) is 0 at DC.
                if (dBBoost == 0.0)
                {
                    beta = Math.Tan(omega / 2.0);
                    this.a[0] = QFactor * beta + 1.0;
                    this.a[1] = QFactor * beta - 1.0;
                    this.a[2] = 0.0;
                    this.b[0] = 1.0 * Math.Cos(omega / 2.0);
                    this.b[1] = -1.0 * this.b[0];
                    this.b[2] = 0.0;
                }
                else
                {
                    beta = Math.Tan(omega / 2.0);
                    // At Nyquist the numerator [1, -2, 1] sums to 4, and so does the denominator,
                    // giving 0 dB.
                    this.a[0] = 1.0 + QFactor * beta + dBBoost * beta * beta;
                    this.a[1] = 2.0 * (dBBoost * beta * beta - 1.0);
                    this.a[2] = 1.0 - QFactor * beta + dBBoost * beta * beta;
                    this.b[0] = b0;
                    this.b[1] = -2.0 * this.b[0];
                    this.b[2] = this.b[0];
                }
            }
            else if (FiltType == 22.0)
            {
                // Band-pass with a fixed width: 8.64 = 2 × 4.32, so beta = sin(ω0)/(2Q) with Q =
                // 4.32. The numerator β·(1 - z^-2) is 0 at DC and Nyquist, and the gain is 0 dB at
                // ω0.
                beta = Math.Sin(omega) / 8.64;
                this.a[0] = 1.0 + beta;
                this.a[1] = -2.0 * Math.Cos(omega);
                this.a[2] = 1.0 - beta;
                this.b[0] = beta * b0;
                this.b[1] = 0.0;
                this.b[2] = -beta * b0;
            }
            else
            {
                double omega_s;
                if (FiltType == 2.0)
                {
                    // Low shelf. omega_s is the amplitude 10^(dBBoost/40), and the shelf slope is
                    // fixed by S. Far below the corner the gain tends to omega_s², which is
                    // dBBoost dB. For example, 6 dB gives omega_s ≈ 1.4125 and omega_s² ≈ 1.995.
                    double S = 0.75;
                    beta = Math.Sin(omega) / (2.0 * S);
                    omega_s = Math.Pow(10.0, dBBoost / 40.0);
                    this.a[0] = omega_s + 1.0 + ((omega_s - 1.0) * Math.Cos(omega)) + ((2.0 * Math.Sqrt(omega_s)) * beta);
                    this.a[1] = -2.0 * ((omega_s - 1.0) + ((omega_s + 1.0) * Math.Cos(omega)));
                    this.a[2] = omega_s + 1.0 + ((omega_s - 1.0) * Math.Cos(omega)) - ((2.0 * Math.Sqrt(omega_s)) * beta);
                    this.b[0] = (((omega_s * (((omega_s + 1.0) - ((omega_s - 1.0) * Math.Cos(omega))) + ((2.0 * Math.Sqrt(omega_s)) * beta))) * b0));
                    this.b[1] = (((2.0 * omega_s) * ((omega_s - 1.0) - (((omega_s + 1.0) * Math.Cos(omega))))) * b0);
                    this.b[2] = (omega_s * (((omega_s + 1.0) - ((omega_s - 1.0) * Math.Cos(omega))) - ((2.0 * Math.Sqrt(omega_s)) * beta)) * b0);
                }
                else if (FiltType == 3.0)
                {
                    // High shelf, the mirror of type 2. The gain tends to omega_s², which is
                    // dBBoost dB, toward Nyquist, and to 0 dB at DC.
                    double S = 0.75;
                    beta = Math.Sin(omega) / (2.0 * S);
                    omega_s = Math.Pow(10.0, dBBoost / 40.0);
                    this.a[0] = omega_s + 1.0 - ((omega_s - 1.0) * Math.Cos(omega)) + ((2.0 * Math.Sqrt(omega_s)) * beta);
                    this.a[1] = 2.0 * ((omega_s - 1.0) - ((omega_s + 1.0) * Math.Cos(omega)));
                    this.a[2] = omega_s + 1.0 - ((omega_s - 1.0) * Math.Cos(omega)) - ((2.0 * Math.Sqrt(omega_s)) * beta);
                    this.b[0] = ((omega_s * (((omega_s + 1.0) + ((omega_s - 1.0) * Math.Cos(omega))) + ((2.0 * Math.Sqrt(omega_s)) * beta))) * b0);
                    this.b[1] = ((-2.0 * omega_s) * ((omega_s - 1.0) + ((omega_s + 1.0) * Math.Cos(omega)))) * b0;
                    this.b[2] = (omega_s * (((omega_s + 1.0) + ((omega_s - 1.0) * Math.Cos(omega))) - ((2.0 * Math.Sqrt(omega_s)) * beta)) * b0);
                }
                else
                {
                    // Any other FiltType, including 10, which the off case uses, leaves a unity
                    // section with a[0] still 1 from the preset.
                    this.b[0] = 1.0;
                    this.b[1] = 0.0;
                    this.b[2] = 0.0;
                    this.a[1] = 0.0;
                    this.a[2] = 0.0;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Maps external codes 1,3,6,8,11,13,16,18 to 1–8 and 2,4,7,9,12,14,17,19 to 9–16. It also
        /// maps 5 to 17, 15 to 18, 10 to 19 and 20 to 20.
        /// </summary>
        public static int getFilterWithType(int type)
        {
            int res = 0;
            switch (type)
            {
                case 0:
                    res = 0;
                    break;
                case 1:
                    res = 1;
                    break;
                case 3:
                    res = 2;
                    break;
                case 6:
                    res = 3;
                    break;
                case 8:
                    res = 4;
                    break;
                case 11:
                    res = 5;
                    break;
                case 13:
                    res = 6;
                    break;
                case 16:
                    res = 7;
                    break;
                case 18:
                    res = 8;
                    break;
                case 2:
                    res = 9;
                    break;
                case 4:
                    res = 10;
                    break;
                case 7:
                    res = 11;
                    break;
                case 9:
                    res = 12;
                    break;
                case 12:
                    res = 13;
                    break;
                case 14:
                    res = 14;
                    break;
                case 17:
                    res = 15;
                    break;
                case 19:
                    res = 16;
                    break;
                case 5:
                    res = 17;
                    break;
                case 10:
                    res = 19;
                    break;
                case 15:
                    res = 18;
                    break;
                case 20:
                    res = 20;
                    break;
            }
            // 0 and any code not listed above give 0.
            return res;
        }

        /// <summary>
        /// Evaluates H(e^jω) = N/D. Here a1, a2 and a3 are the denominator's z^0, z^-1 and z^-2
        /// coefficients, which callers fill from a[0..2]. The division multiplies by D's conjugate
        /// over |D|², so an all-zero denominator gives NaN or infinity.
        /// </summary>
        private User_Complex biquad_response(double b0, double b1, double b2, double a1, double a2, double a3, double omega)
        {
            User_Complex N = new User_Complex(b0 + b1 * Math.Cos(omega) + b2 * Math.Cos(2 * omega), -(b1 * Math.Sin(omega) + b2 * Math.Sin(2 * omega)));
            User_Complex D = new User_Complex(a1 + a2 * Math.Cos(omega) + a3 * Math.Cos(2 * omega), -(a2 * Math.Sin(omega) + a3 * Math.Sin(2 * omega)));

            double denominator = D.real * D.real + D.imag * D.imag;

            User_Complex H = new User_Complex(( N.real * D.real + N.imag * D.imag ) / denominator,
                                    ( N.imag * D.real - N.real * D.imag ) / denominator);

            return H;
        }

        private double[] calc_biquad_freq(double b0, double b1, double b2, double a1, double a2, double a3, double fs, int num_points)
        {
            List<double> phase = new List<double>();

            // 计算角频率 omega = π * f / fs (数字角频率), 这里用对数频率轴
            for (int i = 0; i < num_points; i++)
            {
                // The exponent divides by 1024 whatever num_points is. With fs = 24000 this gives
                // 24000^(i/1024) Hz, the same grid as ww.
                double f_i = Math.Pow(10, Math.Log10(fs) * i / 1024);  // 对数频率
                // π·f/fs with fs 24000 equals 2π·f/48000, matching the 48 kHz sample rate PeakShlv
                // designs for.
                double omega_i = Math.PI * f_i / fs;

                // 计算滤波器响应的复数
                User_Complex H = biquad_response(b0, b1, b2, a1, a2, a3, omega_i);

                // 计算相位
                double phase_value = Math.Atan2(H.imag, H.real) * 180 / Math.PI; // 相位角

                // Each value is wrapped to (-180°, 180°]. Phases are not unwrapped across
                // frequency.
                phase.Add(phase_value);
            }

            return phase.ToArray();
        }

        /// <summary>
        /// Phase of whatever section a and b currently hold, so it must follow the
        /// coefficient-setting call it describes. Before any such call, both arrays are zero and
        /// every point is NaN.
        /// </summary>
        public double[] Return_IIR_Datas()
        {
            return calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024);
        }

        /// <summary>
        /// Builds a unity-magnitude all-pass into the shared a and b and returns its phase curve
        /// with the sign flipped. Filter_Type 3 gives first order and 4 gives second order; other
        /// values reuse the section left by the previous call.
        /// </summary>
        public double[] Return_IIR_Datas_Allpass(int Filter_Type, double f0, double Q)
        {
            double[] Data_Out;

            if (Filter_Type == 3)  // 一阶全通滤波器
            {
                // For f0 = 1000, K ≈ 0.06554 and b[0] = (K-1)/(K+1) ≈ -0.877. The numerator [b0,
                // 1] is the denominator [1, b0] reversed, so |H| = 1 and the phase passes -90° at
                // f0.
                double K = Math.Tan(Math.PI * (f0 / 48000.0));
                b[0] = (K - 1) / (K + 1);
                b[1] = 1;
                b[2] = 0;
                a[0] = 1;
                a[1] = b[0];
                a[2] = 0;
            }
            else if (Filter_Type == 4) // 二阶 全通 滤波器
            {
                // alpha = 1/Q, and A0 normalizes the section. The numerator [b0, b1, 1] is the
                // reverse of the denominator [1, b1, b0], which keeps the magnitude at 1 at every
                // frequency.
                double w0 = Math.Tan(Math.PI * (f0 / 48000.0));
                double alpha = 1 / Q;
                double A0 = 1 / (1 + (w0 * alpha) + (Math.Pow(w0, 2)));
                b[0] = (1 - (w0 * alpha) + Math.Pow(w0, 2)) * A0;
                b[1] = (2 * (Math.Pow(w0, 2) - 1)) * A0;
                b[2] = 1;
                a[0] = 1;
                a[1] = b[1];
                a[2] = b[0];
            }

            // Both formulas above already set a[0] to 1, so for them this only confirms it. For
            // any other Filter_Type it normalizes the section left over from earlier.
            b[0] = b[0] / a[0];
            b[1] = b[1] / a[0];
            b[2] = b[2] / a[0];
            a[1] = a[1] / a[0];
            a[2] = a[2] / a[0];
            a[0] = 1;

            Data_Out = calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024);

            // Flips the sign of every point. For example, the first-order section's phase of about
            // -90° near f0 is returned as about +90°.
            for (int i = 0; i < Data_Out.Length; ++i)
            {
                Data_Out[i] = -Data_Out[i];
            }

            return Data_Out;
        }

        /// <summary>
        /// Configures the same sections as CalculateHLPF_FFT for the same arguments, then sums
        /// their phases in degrees. It also leaves the last section's coefficients in a and b.
        /// </summary>
        public double[] Return_IIR_Datas_HLP(int HPLFlags, int EQType, double freq) // 直接使用IIR的系数，并不是用的FFT
        {
            int[] lpfType = new int[4];
            double[] coefA = new double[4];
            double[] coefB = new double[4];
            int[] bypass = new int[4];

            int filterWithType = getFilterWithType(EQType);
            double[] res = new double[1024];

            // 用于保存滤波器叠加后的数据
            List<double[]> res_Array = new List<double[]>();
            double[] final_Data_Phase;

            switch (filterWithType)
            {
                case 0:
                    // Type 0 (off) sets a unity section, as CalculateHLPF_FFT does, so the phase is flat.
                    this.PeakShlv(this.DefaultHLGain, freq, this.DefaultQValue, 10, this.fCoefA1, this.fCoefB1, 0);
                    return calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024);
                
                case 1: //1ButterWorth
                case 2: //2ButterWorth
                case 3: //3ButterWorth
                case 4: //4ButterWorth
                case 5: //5ButterWorth
                case 6: //6ButterWorth
                case 7: //7ButterWorth
                case 8: //8ButterWorth
                    {
                        // Uses the same Butterworth table rows and active-section pattern as the
                        // magnitude method.
                        int butt_4_filter_type_index = filterWithType - 1;
                        //设置滤波器的类型
                        lpfType[0] = FFTConstaint.EQBW12dBLPF;
                        lpfType[1] = FFTConstaint.EQBW12dBLPF;
                        lpfType[2] = FFTConstaint.EQBW12dBLPF;
                        lpfType[3] = FFTConstaint.EQBW12dBLPF;

                        coefA[0] = FFTConstaint.fButterWorthCoef[butt_4_filter_type_index][0];
                        coefA[1] = FFTConstaint.fButterWorthCoef[butt_4_filter_type_index][1];
                        coefA[2] = FFTConstaint.fButterWorthCoef[butt_4_filter_type_index][2];
                        coefA[3] = FFTConstaint.fButterWorthCoef[butt_4_filter_type_index][3];

                        bypass[0] = 0;
                        if (butt_4_filter_type_index < 2)
                        {
                            bypass[1] = 1;
                            bypass[2] = 1;
                            bypass[3] = 1;
                        }
                        else if (butt_4_filter_type_index < 4)
                        {
                            bypass[1] = 0;
                            bypass[2] = 1;
                            bypass[3] = 1;
                        }
                        else if (butt_4_filter_type_index < 6)
                        {
                            bypass[1] = 0;
                            bypass[2] = 0;
                            bypass[3] = 1;
                        }
                        else
                        {
                            bypass[1] = 0;
                            bypass[2] = 0;
                            bypass[3] = 0;
                        }
                    }
                    // Each calculateEQ_FFTAdd call leaves its section in a and b. The phase must
                    // therefore be read immediately, before the next call overwrites them.
                    // Bypassed sections are unity and contribute 0°.
                    calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], lpfType[0] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[0]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], lpfType[1] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[1]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], lpfType[2] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[2]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], lpfType[3] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[3]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    break;
                case 9: //1BesselLPF
                case 10: //2BesselLPF
                case 11: //3BesselLPF
                case 12: //4BesselLPF
                case 13: //5BesselLPF
                case 14: //6BesselLPF
                case 15: //7BesselLPF
                case 16: //8BesselLPF
                    {
                        // Uses the same Bessel table rows, gains and active-section pattern as the
                        // magnitude method.
                        int Bessel_4_Filter_Type_Index = filterWithType - 9;
                        //设置滤波器的类型
                        lpfType[0] = FFTConstaint.EQBessel12dBLPF;
                        lpfType[1] = FFTConstaint.EQBessel12dBLPF;
                        lpfType[2] = FFTConstaint.EQBessel12dBLPF;
                        lpfType[3] = FFTConstaint.EQBessel12dBLPF;

                        coefA[0] = FFTConstaint.fBesselCoefA[Bessel_4_Filter_Type_Index][0];
                        coefA[1] = FFTConstaint.fBesselCoefA[Bessel_4_Filter_Type_Index][1];
                        coefA[2] = FFTConstaint.fBesselCoefA[Bessel_4_Filter_Type_Index][2];
                        coefA[3] = FFTConstaint.fBesselCoefA[Bessel_4_Filter_Type_Index][3];

                        coefB[0] = FFTConstaint.fBesselCoefB[Bessel_4_Filter_Type_Index][0];
                        coefB[1] = FFTConstaint.fBesselCoefB[Bessel_4_Filter_Type_Index][1];
                        coefB[2] = FFTConstaint.fBesselCoefB[Bessel_4_Filter_Type_Index][2];
                        coefB[3] = FFTConstaint.fBesselCoefB[Bessel_4_Filter_Type_Index][3];

                        bypass[0] = 0;
                        if (Bessel_4_Filter_Type_Index < 2)
                        {
                            bypass[1] = 1;
                            bypass[2] = 1;
                            bypass[3] = 1;
                        }
                        else if (Bessel_4_Filter_Type_Index < 4)
                        {
                            bypass[1] = 0;
                            bypass[2] = 1;
                            bypass[3] = 1;
                        }
                        else if (Bessel_4_Filter_Type_Index < 6)
                        {
                            bypass[1] = 0;
                            bypass[2] = 0;
                            bypass[3] = 1;
                        }
                        else
                        {
                            bypass[1] = 0;
                            bypass[2] = 0;
                            bypass[3] = 0;
                        }

                        // Reads each section's phase right after setting it, as in the Butterworth
                        // case.
                        calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], lpfType[0] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[0]);
                        res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                        calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], lpfType[1] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[1]);
                        res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                        calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], lpfType[2] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[2]);
                        res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                        calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], lpfType[3] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[3]);
                        res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    }
                    break;
                case 17: //2LinkwitzRileyLPF
                case 18: //4LinkwitzRileyLPF
                    {
                        bypass[0] = 0; //IIR滤波器总共4阶，如果有一个字节设置为0，那么就是一个2阶二阶过滤器
                        bypass[1] = 0;
                        bypass[2] = 1;
                        bypass[3] = 1;

                        lpfType[0] = FFTConstaint.EQBW12dBLPF;
                        lpfType[1] = FFTConstaint.EQBW12dBLPF;
                        // Case 17 gives QFactor 0 and case 18 gives √2, as in the magnitude
                        // method. Sections 2 and 3 are bypassed and add 0°.
                        coefA[0] = Math.Sqrt(2.0) * (filterWithType - 17);
                        coefA[1] = coefA[0];
                    }
                    // Reads the phase of each section in turn while its coefficients are still in
                    // a and b.
                    calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], lpfType[0] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[0]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], lpfType[1] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[1]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], lpfType[2] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[2]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], lpfType[3] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[3]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    break;
                case 19: //6dB LPF
                    {
                        bypass[0] = 0; //IIR滤波器总共4阶，如果有一个字节设置为0，那么就是一个2阶二阶过滤器
                        bypass[1] = 0;
                        bypass[2] = 0;
                        bypass[3] = 0;
                        //设置滤波器类型
                        lpfType[0] = FFTConstaint.EQBWHiOrderLPF;//1阶
                        lpfType[1] = FFTConstaint.EQBW12dBLPF;//2阶
                        lpfType[2] = FFTConstaint.EQBWHiOrderLPF;//1阶
                        lpfType[3] = FFTConstaint.EQBW12dBLPF;//2阶

                        // Sections 0 and 2 use QFactor 3, and sections 1 and 3 use QFactor 0, all
                        // with gain 0.
                        coefA[0] = 3;
                        coefA[1] = 0;
                        coefA[2] = 3;
                        coefA[3] = 0;

                        coefB[0] = 0;
                        coefB[1] = 0;
                        coefB[2] = 0;
                        coefB[3] = 0;
                    }

                    // Reads the phase of each of the four active sections in turn.
                    calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], lpfType[0] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[0]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], lpfType[1] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[1]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], lpfType[2] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[2]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], lpfType[3] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[3]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    break;
                default: //OFF
                    {
                        bypass[0] = 0; //IIR滤波器总共4阶，如果有一个字节设置为0，那么就是一个2阶二阶过滤器
                        bypass[1] = 0;
                        bypass[2] = 0;
                        bypass[3] = 0;
                        // Reached only when EQType is 20. All four sections use QFactor 4 and
                        // gains 0, 0, 1 and 1.
                        lpfType[0] = FFTConstaint.EQBWHiOrderLPF;
                        lpfType[1] = FFTConstaint.EQBWHiOrderLPF;
                        lpfType[2] = FFTConstaint.EQBWHiOrderLPF;
                        lpfType[3] = FFTConstaint.EQBWHiOrderLPF;

                        //设置滤波器类型
                        coefA[0] = 4;
                        coefA[1] = 4;
                        coefA[2] = 4;
                        coefA[3] = 4;

                        coefB[0] = 0; //不需要
                        coefB[1] = 0;
                        coefB[2] = 1;
                        coefB[3] = 1;
                    }

                    // Reads the phase of each of the four sections in turn.
                    calculateEQ_FFTAdd(res, coefB[0], freq, coefA[0], lpfType[0] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[0]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[1], freq, coefA[1], lpfType[1] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[1]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[2], freq, coefA[2], lpfType[2] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[2]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    calculateEQ_FFTAdd(res, coefB[3], freq, coefA[3], lpfType[3] + 1 - HPLFlags, this.fCoefA1, this.fCoefB1, bypass[3]);
                    res_Array.Add(calc_biquad_freq(b[0], b[1], b[2], a[0], a[1], a[2], 24000.0, 1024));
                    break;
            }

            // res_Array always holds four curves here, because case 0 returns before reaching this
            // point.
            final_Data_Phase = new double[res_Array[0].Length];

            // Adds the four section phases at each frequency. Each addend is wrapped to ±180°, but
            // the sum is not rewrapped, so it can reach ±720°.
            for (int i = 0; i < final_Data_Phase.Length; i++)
                for (int j = 0; j < res_Array.Count; j++)
                    final_Data_Phase[i] += res_Array[j][i];

            return final_Data_Phase;
        }
    }
}
