using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using Dm48.Bean;
using Library_For_All;
using MixerStandIn;
using Xunit;
using static Library_For_All.Communication_Class;

// These tests and ProtocolTests share Send_Datas.SD, TCP_Comm_Client.TCPCC and the stand-in's
// address, so no two test classes run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// What the bus mixer and DCA/mute group pages send through Send_Datas.SD, against the
    /// stand-in mixer: the state it keeps and the echo that MainViewModel.Handler_D decodes.
    /// The view models themselves use WPF types and have no test here.
    /// </summary>
    public class MixerPagesTests
    {
        private const string Program_IP = "127.0.0.1";
        private const string Mixer_IP = "127.0.0.2";

        [Fact]
        public void One_send_level_and_post_come_back_and_reach_the_channel_block()
        {
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, 50, null, 0, 9))
            {
                Mixer.Start();
                var Frames = ProtocolTests.Connect(Mixer);

                // Level_Class.Level_Change "G" and "P": channel 7, send 3.
                Send_Datas.SD.Send_Level_Gain(7, 3, 700);
                byte[] Gain = ProtocolTests.Next(Frames, Send_Datas.CMD_LEVEL_GAIN);
                // Echo_Release: [11] channel, [12] send, [13..14] level.
                Assert.Equal(new byte[] { 7, 3, 700 >> 8, 700 & 0xff }, new[] { Gain[11], Gain[12], Gain[13], Gain[14] });
                Send_Datas.SD.Send_Level_POST(7, 3, true);
                byte[] Post = ProtocolTests.Next(Frames, Send_Datas.CMD_LEVEL_POST);
                Assert.Equal(new byte[] { 7, 3, 1 }, new[] { Post[11], Post[12], Post[13] });

                // The settings dump carries them where the channel-block decoder reads them.
                byte[] Block = Mixer.State.Channel_Block(7, 1);
                int L = Mixer.State.Layout.Fields["Level3"][0];
                Assert.Equal(700, Block[L] * 256 + Block[L + 1]);
                Assert.Equal(1, Block[Mixer.State.Layout.Fields["Post3"][0]]);
                Assert.Equal(0, Mixer.State.Channels[7]["Level2"]);
                TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
        }

        [Fact]
        public void Group_rename_and_assign_come_back_where_Handler_D_reads_them()
        {
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, 50, null, 0, 9))
            {
                Mixer.Start();
                var Frames = ProtocolTests.Connect(Mixer);

                // DCA_Class.DCA_Channel_Name_Change: the whole DCA record with the new name.
                Send_Datas.SD.Send_DCA_Name(3, "KICK", 700, true, false, 2);
                byte[] Dca = ProtocolTests.Next(Frames, Send_Datas.CMD_DCA_RECORD);
                // DCA_Record_Received: [11] DCA, [13..14] gain, [15] mute, [17] colour, name from 18.
                Assert.Equal(3, Dca[11]);
                Assert.Equal(700, Dca[13] * 256 + Dca[14]);
                Assert.Equal(1, Dca[15]);
                Assert.Equal(2, Dca[17]);
                Assert.Equal("KICK", Name_At(Dca, 18));
                Assert.Equal("KICK", Mixer.State.DCA_Name[3]);

                // Mute_Group_Class.DCA_Channel_Name_Change; Echo_Release reads the name from 13.
                Send_Datas.SD.Send_Mute_Group_Name(1, "DRUMS");
                byte[] Mute = ProtocolTests.Next(Frames, Send_Datas.CMD_MUTE_GROUP_NAME);
                Assert.Equal(1, Mute[11]);
                Assert.Equal("DRUMS", Name_At(Mute, 13));
                Assert.Equal("DRUMS", Mixer.State.Mute_Group_Name[1]);

                // A member button of the channel page: [11] group, [12] channel, [13] on.
                Send_Datas.SD.Send_DCA_Change_Channel_Datas(2, 5, true);
                byte[] Member = ProtocolTests.Next(Frames, Send_Datas.CMD_DCA_MEMBER);
                Assert.Equal(new byte[] { 2, 5, 1 }, new[] { Member[11], Member[12], Member[13] });
                Assert.True(Mixer.State.DCA_Member[2][5]);
                TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
        }

        private static string Name_At(byte[] Frame, int Index)
        {
            byte[] N = new byte[8];
            Array.Copy(Frame, Index, N, 0, 8);
            return Byte_Str_Change.BytesToString(N, 8).Trim();
        }
    }
}
