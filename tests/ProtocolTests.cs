using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using Dm48.Bean;
using Library_For_All;
using MixerStandIn;
using Xunit;
using static Library_For_All.Communication_Class;

namespace Tests
{
    /// <summary>
    /// The program's link classes (TCP_Comm_Client, Send_Datas) against the
    /// stand-in mixer on 127.0.0.2. Runs one test at a time: Send_Datas.SD and TCPCC are static.
    /// </summary>
    public class ProtocolTests
    {
        private const string Program_IP = "127.0.0.1";
        private const string Mixer_IP = "127.0.0.2";

        /// <summary> Connects TCPCC to the stand-in and cuts what arrives into frames, as the program does </summary>
        internal static BlockingCollection<byte[]> Connect(Mixer_Stand_In Mixer)
        {
            var Frames = new BlockingCollection<byte[]>();
            // Rec holds the bytes of an unfinished frame across receive callbacks, because one
            // Data chunk need not start or end on a frame boundary.
            var Rec = new List<byte>();
            var Connected = new System.Threading.ManualResetEventSlim();
            TCP_Comm_Client.TCPCC = new TCP_Comm_Client(IPAddress.Parse(Mixer_IP), Mixer.Bound_Port);
            // Both handlers are attached before TCP_BeginConnect, so neither the connect event nor
            // the first bytes can arrive before a handler exists.
            TCP_Comm_Client.TCPCC.Connect_Handle_Event += T => Connected.Set();
            TCP_Comm_Client.TCPCC.Rec_Data_Handle += (ip, Data) =>
            {
                foreach (byte B in Data)
                {
                    byte[] F = Mixer_Stand_In.Next_Frame(Rec, B);
                    if (F != null) Frames.Add(F);
                }
            };
            TCP_Comm_Client.TCPCC.TCP_BeginConnect();
            Assert.True(Connected.Wait(5000));
            return Frames;
        }

        /// <summary>
        /// Frames with any other code are taken and dropped, so an earlier frame cannot be found by
        /// a later call. Each TryTake waits up to five seconds, so the timeout resets with every
        /// frame that arrives.
        /// </summary>
        internal static byte[] Next(BlockingCollection<byte[]> Frames, int Code)
        {
            while (Frames.TryTake(out byte[] F, 5000))
            {
                if (Send_Datas.Get_Code(F) == Code) return F;
            }
            throw new TimeoutException("no frame 0x" + Code.ToString("X4"));
        }

        internal static List<byte[]> Read_Settings(BlockingCollection<byte[]> Frames)
        {
            Send_Datas.SD.Read_Device_Set();
            byte[] First = Next(Frames, Send_Datas.CMD_SETTING_BLOCK);
            // The first block must carry index 0 in bytes 11–12, big-endian. Bytes 14–15 give the
            // block count: 0x00, 0x05 means five blocks, so four more are read.
            Assert.Equal(0, First[11] * 256 + First[12]);
            int Total = First[14] * 256 + First[15];
            var Blocks = new List<byte[]> { First };
            while (Blocks.Count < Total) Blocks.Add(Next(Frames, Send_Datas.CMD_SETTING_BLOCK));
            return Blocks;
        }

        [Fact]
        public void Changes_sent_through_SD_come_back_as_echoes_and_land_in_the_dump()
        {
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, 50, null, 0, 9))
            {
                Mixer.Start();
                var Frames = Connect(Mixer);

                Send_Datas.SD.Send_Fader_Mute(5, true);
                byte[] Mute = Next(Frames, Send_Datas.CMD_FADER_MUTE);
                // In the mute frame the channel sits at byte 11 and the state at byte 13.
                Assert.Equal(5, Mute[11]);
                Assert.Equal(1, Mute[13]);

                Send_Datas.SD.Send_EQ_Gain(5, 3, 42);
                byte[] Gain = Next(Frames, Send_Datas.CMD_EQ_GAIN);
                Assert.Equal(new byte[] { 5, 3, 42 }, new[] { Gain[11], Gain[12], Gain[13] });

                Send_Datas.SD.Send_Fader_Gain(129, 700);
                byte[] Fader = Next(Frames, Send_Datas.CMD_FADER_GAIN);
                Assert.Equal(129, Fader[11]);
                // The fader value is big-endian in bytes 13–14: 700 is sent as 2 and 188 (2·256 +
                // 188).
                Assert.Equal(700, Fader[13] * 256 + Fader[14]);

                List<byte[]> Blocks = Read_Settings(Frames);
                // Channel blocks are picked by the block type at byte 13 and the channel number at
                // byte 14.
                byte[] Ch5 = Blocks.Find(B => B[13] == Send_Datas.BLOCK_CHANNEL && B[14] == 5);
                // Mute at 18; band 3 (Show_EQS[3]) gain at 26 + 4 + 3, as the decoder reads them.
                Assert.Equal(1, Ch5[18]);
                Assert.Equal(42, Ch5[33]);
                byte[] Main = Blocks.Find(B => B[13] == Send_Datas.BLOCK_CHANNEL && B[14] == 129);
                // The main fader (129) value is read big-endian from bytes 16–17 of its channel
                // block.
                Assert.Equal(700, Main[16] * 256 + Main[17]);
                TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
        }

        [Fact]
        public void System_settings_sent_through_SD_land_in_the_dump_where_System__Release_reads_them()
        {
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, 50, null, 0, 9))
            {
                Mixer.Start();
                var Frames = Connect(Mixer);
                Send_Datas.SD.Send_Digital_Gain_Setup(3, 1, 17);
                Send_Datas.SD.Send_Auto_Mix_Setup(16, true);
                Send_Datas.SD.Send_Auto_Mix_Time_Setup(9);
                Send_Datas.SD.Send_DUCK_Select_Setup(1, 5);
                List<byte[]> Blocks = Read_Settings(Frames);
                byte[] S = Blocks.Find(B => B[13] == Send_Datas.BLOCK_SYSTEM);
                // Appid 50: auto mix on 180, time 181, digital out gain 246 + ch, duck select from 328 (two per byte).
                Assert.Equal(new byte[] { 1, 9, 17, 0x50 }, new[] { S[180], S[181], S[246 + 3], S[328] });
                TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
        }
    }
}
