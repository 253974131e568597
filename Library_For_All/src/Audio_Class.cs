/*
 * Captures audio from a WaveIn device through NAudio and turns each captured buffer into a
 * magnitude spectrum. Init_Record stores the bit depth and channel count that Turn_Record_Datas
 * later needs to split the raw bytes, and it hooks DataAvailable. Each event then decodes the
 * samples, averages the channels to mono, zero-pads to a power of two, runs a forward FFT and
 * passes the first half of the bin magnitudes to Get_Record_Event.
 */
using System;
using System.Linq;
using NAudio.Wave;
using NAudio.Dsp;

namespace Library_For_All
{
    public class Audio_Class
    {
        public delegate void Get_Record_D(double[] Rec_Data);

        /// <summary>
        /// Must be assigned before capture starts, because the DataAvailable handler invokes it
        /// directly; it is passed null when a buffer holds no samples.
        /// </summary>
        public Get_Record_D Get_Record_Event;
        /// <summary>
        /// Only configures the device; capture begins when the caller starts recording on Record.
        /// </summary>
        public void Init_Record(int Sample_Rate = 44100, int Bits = 16, int Channels = 2)
        {
            this.Record_Bits = Bits;
            this.Record_Channels = Channels;
            this.Record = new WaveIn();
            this.Record.WaveFormat = new WaveFormat(Sample_Rate, Bits, Channels);    //分别是 采样率，比特数（位数），声道数   分辨率（精度）
            this.Record.DataAvailable += waveSource_DataAvailable;
        }

        public WaveIn Record = null;//录音输入设备
        private int Record_Bits = 0;
        private int Record_Channels = 2;

        private void waveSource_DataAvailable(object sender, WaveInEventArgs e)
        {
            Get_Record_Event.Invoke(Turn_Record_Datas(e.BytesRecorded, e.Buffer));
        }

        public double[] Turn_Record_Datas(int BytesRecorded, byte[] Buffer)
        {
            // 8-bit samples are unsigned, so subtracting 128 and shifting left by 8 moves them
            // into the signed 16-bit range (0 becomes -32768, 255 becomes 32512). Any other bit
            // depth is read as 16-bit pairs.
            short[] AllChar = Record_Bits == 8
                ? Buffer.Take(BytesRecorded).Select(b => (short)((b - 128) << 8)).ToArray()
                : Enumerable.Range(0, BytesRecorded / 2).Select(i => BitConverter.ToInt16(Buffer, i * 2)).ToArray();//数据数组
            float[] AllSamples = new float[AllChar.Length];//所有采样

            for (int i = 0; i < AllChar.Length; i++)//强转为float
            {
                AllSamples[i] = AllChar[i];
            }

            if (AllSamples.Length == 0) return null;

            // Samples are interleaved frame by frame, so channel c of frame i sits at c +
            // i*Record_Channels. The integer division drops a trailing partial frame.
            float[][] Channel_Samples = Enumerable.Range(0, Record_Channels).Select(channel => Enumerable.Range(0, AllSamples.Length / Record_Channels).Select(i => AllSamples[channel + i * Record_Channels]).ToArray()).ToArray();
            float[] Average_Samples = Enumerable.Range(0, AllSamples.Length / Record_Channels).Select(index => Enumerable.Range(0, Record_Channels).Average(channel => Channel_Samples[channel][index])).ToArray();

            // Example: 4096 bytes of 16-bit stereo give 1024 frames, so the power is 10 and the
            // length 1024. 441 frames would give 9 and 512, leaving 71 zero entries.
            float Fast_Power = (float)Math.Ceiling(Math.Log(Average_Samples.Length, 2));
            int NAudioFTLen = (int)Math.Pow(2, Fast_Power);

            float[] NewBuffer = new float[NAudioFTLen];
            Array.Copy(Average_Samples, NewBuffer, Average_Samples.Length);

            Complex[] FFT_Complex = Enumerable.Select(NewBuffer, v => new Complex { X = v }).ToArray<Complex>();
            // false selects the forward transform; the power must be log2 of the array length,
            // which the padding guarantees.
            FastFourierTransform.FFT(false, (int)Fast_Power, FFT_Complex);

            // For real input the upper half mirrors the lower, so only bins 0 to N/2-1 are kept.
            Complex[] FFT_Datas = Enumerable.Take(FFT_Complex, FFT_Complex.Length / 2).ToArray();
            double[] Datas = Enumerable.Select(FFT_Datas, v => Math.Sqrt(v.X * v.X + v.Y * v.Y)).ToArray<double>();

            return Datas;
        }
    }
}
