using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Dm48.Bean;
using Library_For_All;
using MixerStandIn;
using Xunit;
using static Library_For_All.Communication_Class;

namespace Tests
{
    /// <summary>
    /// The program's link classes (Udp_Broadcast, TCP_Comm_Client, Send_Datas) against the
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
            var Rec = new List<byte>();
            var Connected = new System.Threading.ManualResetEventSlim();
            TCP_Comm_Client.TCPCC = new TCP_Comm_Client(IPAddress.Parse(Mixer_IP), Mixer.Bound_Port);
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
            Assert.Equal(0, First[11] * 256 + First[12]);
            int Total = First[14] * 256 + First[15];
            var Blocks = new List<byte[]> { First };
            while (Blocks.Count < Total) Blocks.Add(Next(Frames, Send_Datas.CMD_SETTING_BLOCK));
            return Blocks;
        }

        [Fact]
        public void Announcement_arrives_at_the_program_address_and_parses_to_the_stand_in()
        {
            var Udp = new Udp_Broadcast(Program_IP, 0, 0);
            int Port = ((IPEndPoint)Udp.Udp_Client.Client.LocalEndPoint).Port;
            var Got = new BlockingCollection<Tuple<string, byte[]>>();
            Udp.Rec_D_Handler = (ip, p, d) => Got.Add(Tuple.Create(ip, d));
            Udp.Begin_Receive();
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, 94, "调音台B", 0, Port))
            {
                Mixer.Start();
                Assert.True(Got.TryTake(out var A, 5000));
                byte[] D = A.Item2;
                // Offsets as MainViewModel.Udp_broadcast_Data_Handler reads them.
                Assert.Equal(Mixer_IP, A.Item1);
                Assert.True(D.Length >= 141);
                Assert.Equal(14, D[5]);
                Assert.Equal(94, D[42] * 256 + D[43]);
                Assert.Equal(Mixer.State.Devid, D[44] * 256 + D[45]);
                byte[] Name = new byte[16];
                Array.Copy(D, 125, Name, 0, 16);
                Assert.Equal("调音台B", Byte_Str_Change.BytesToString(Name, 16).Trim());
            }
            Udp.Close();
        }

        [Theory]
        [InlineData(50, 78, 4)]
        [InlineData(114, 44, 2)]
        public void Read_device_set_returns_the_blocks_the_decoder_reads(int Appid, int Channels, int Effects)
        {
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, Appid, null, 0, 9))
            {
                Mixer.Start();
                var Frames = Connect(Mixer);
                List<byte[]> Blocks = Read_Settings(Frames);
                // Hander_Device_Setting_Datas: block 0, then every channel of Device(Appid),
                // effects, GEQ, mute groups, DCA, patch, layer, system (114/127: 2 channels last).
                Assert.Equal(1 + Channels + Effects + 6, Blocks.Count);
                int Last_Two = Appid == 114 ? 2 : 0;
                var Kinds = new List<byte>();
                foreach (byte[] B in Blocks) Kinds.Add(B[13]);
                Assert.Equal(Send_Datas.BLOCK_CHANNEL, Kinds[1]);
                Assert.Equal(Send_Datas.BLOCK_EFFECT, Kinds[1 + Channels - Last_Two]);
                Assert.Equal(Send_Datas.BLOCK_SYSTEM, Kinds[Blocks.Count - 1 - Last_Two]);
                Assert.Equal(Appid, Blocks[0][16] * 256 + Blocks[0][17]);
                for (int i = 0; i < Blocks.Count; i++) Assert.Equal(i, Blocks[i][11] * 256 + Blocks[i][12]);
                // Single_Channel_Release reads up to byte 232 (Appid 50) or 179 (114/127).
                Assert.Equal(Appid == 50 ? 234 : 181, Blocks[1].Length);
                TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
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
                Assert.Equal(5, Mute[11]);
                Assert.Equal(1, Mute[13]);

                Send_Datas.SD.Send_EQ_Gain(5, 3, 42);
                byte[] Gain = Next(Frames, Send_Datas.CMD_EQ_GAIN);
                Assert.Equal(new byte[] { 5, 3, 42 }, new[] { Gain[11], Gain[12], Gain[13] });

                Send_Datas.SD.Send_Fader_Gain(129, 700);
                byte[] Fader = Next(Frames, Send_Datas.CMD_FADER_GAIN);
                Assert.Equal(129, Fader[11]);
                Assert.Equal(700, Fader[13] * 256 + Fader[14]);

                List<byte[]> Blocks = Read_Settings(Frames);
                byte[] Ch5 = Blocks.Find(B => B[13] == Send_Datas.BLOCK_CHANNEL && B[14] == 5);
                // Mute at 18; band 3 (Show_EQS[3]) gain at 26 + 4 + 3, as the decoder reads them.
                Assert.Equal(1, Ch5[18]);
                Assert.Equal(42, Ch5[33]);
                byte[] Main = Blocks.Find(B => B[13] == Send_Datas.BLOCK_CHANNEL && B[14] == 129);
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

        [Fact]
        public void Meter_frames_arrive_and_a_channel_level_follows_its_fader()
        {
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, 50, null, 0, 9))
            {
                Mixer.Start();
                var Frames = Connect(Mixer);
                // Meter_Release: [11] n, then level, gain reduction, gate per channel, then 8 device bytes.
                byte[] M = Next(Frames, Send_Datas.CMD_METER);
                Assert.Equal(76, M[11]);
                Assert.Equal(11 + 1 + 76 * 3 + 8 + 1, M.Length);
                Assert.Equal(Mixer_State.Gain_0dB * 70 / 1023, M[12 + 5 * 3]);

                Send_Datas.SD.Send_Fader_Gain(5, 1023);
                Next(Frames, Send_Datas.CMD_FADER_GAIN);
                M = Next(Frames, Send_Datas.CMD_METER);
                // One meter computed just before the change may still be on its way.
                if (M[12 + 5 * 3] != 70) M = Next(Frames, Send_Datas.CMD_METER);
                Assert.Equal(70, M[12 + 5 * 3]);
                TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
        }

        [Fact]
        public void A_frame_with_a_wrong_trailer_is_dropped()
        {
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, 50, null, 0, 9))
            {
                Mixer.Start();
                var Frames = Connect(Mixer);
                byte[] Bad = Send_Datas.Build_Frame(Send_Datas.Source_PC, Send_Datas.CMD_FADER_MUTE, new byte[] { 7, 0, 1 });
                Bad[Bad.Length - 1] = 0x41;
                TCP_Comm_Client.TCPCC.Send(Bad);
                Send_Datas.SD.Send_Fader_Solo(7, true);
                // The first answer (meters aside) is the solo echo: the muting frame never reached the state.
                byte[] First;
                do Assert.True(Frames.TryTake(out First, 5000)); while (Send_Datas.Get_Code(First) == Send_Datas.CMD_METER);
                Assert.Equal(Send_Datas.CMD_FADER_SOLO, Send_Datas.Get_Code(First));
                List<byte[]> Blocks = Read_Settings(Frames);
                byte[] Ch7 = Blocks.Find(B => B[13] == Send_Datas.BLOCK_CHANNEL && B[14] == 7);
                Assert.Equal(0, Ch7[18]);
                Assert.Equal(1, Ch7[70]);

                // The program's framing keeps the frames around a broken one.
                var Rec = new List<byte>();
                var Cut = new List<byte[]>();
                byte[] Good = Send_Datas.Build_Frame(Send_Datas.Source_Device, Send_Datas.CMD_ACK, new byte[0]);
                foreach (byte[] F in new[] { Good, Bad, Good })
                    foreach (byte B in F)
                    {
                        byte[] Frame = Mixer_Stand_In.Next_Frame(Rec, B);
                        if (Frame != null) Cut.Add(Frame);
                    }
                Assert.Equal(2, Cut.Count);
                TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
        }
    }
}
