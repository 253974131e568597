using System.Collections.Generic;
using Dm48.Bean;
using Library_For_All;
using MixerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The answers the dialogs (clear mute, patch, safe mode) rest on, from the stand-in mixer's
    /// state (the safe-mode global flags through Send_Datas.SD and a socket, as ProtocolTests).
    /// Payloads are the ones Send_Datas builds; offsets are the ones Echo_Release and the block
    /// decoders read.
    /// </summary>
    public class DialogTests
    {
        private static byte[] Frame(int Code, params byte[] Payload)
        {
            return Send_Datas.Build_Frame(Send_Datas.Source_PC, Code, Payload);
        }

        private static byte[] Block(Mixer_State M, byte Kind)
        {
            return M.Settings_Dump().Find(B => B[13] == Kind);
        }

        [Fact]
        public void Clear_mute_is_answered_with_a_mute_echo_that_unmutes()
        {
            var M = new Mixer_State(50, null);
            M.Apply(Frame(Send_Datas.CMD_FADER_MUTE, 5, 0, 1));
            Assert.Equal(1, M.Channels[5]["Mute"]);
            // Send_Fader_Mute_Clear(5): [11] channel.
            byte[] Echo = Assert.Single(M.Apply(Frame(Send_Datas.CMD_FADER_MUTE_CLEAR, 5)));
            // Echo_Release CMD_FADER_MUTE: Channel_Mute of [11] = [13] != 0.
            Assert.Equal(Send_Datas.CMD_FADER_MUTE, Send_Datas.Get_Code(Echo));
            Assert.Equal(new byte[] { 5, 0 }, new[] { Echo[11], Echo[13] });
            Assert.Equal(0, M.Settings_Dump().Find(B => B[13] == Send_Datas.BLOCK_CHANNEL && B[14] == 5)[18]);
        }

        [Fact]
        public void Patch_change_is_echoed_and_lands_where_Patch_Release_reads_it()
        {
            var M = new Mixer_State(50, null);
            // Send_PATCH(1, 3, 7) and Send_PATCH_INS(4, 2, 9): [11] page, [12] slot, [13] source.
            byte[] Echo = Assert.Single(M.Apply(Frame(Send_Datas.CMD_PATCH, 1, 3, 7)));
            Assert.Equal(new byte[] { 1, 3, 7 }, new[] { Echo[11], Echo[12], Echo[13] });
            M.Apply(Frame(Send_Datas.CMD_PATCH_INS, 4, 2, 9));
            byte[] Patch = Block(M, Send_Datas.BLOCK_PATCH);
            // Pages from byte 14: 49 outputs, 20 pairs, 18 debug, 32 DSP in, 32 DSP out, 32 card out.
            Assert.Equal(7, Patch[14 + 49 + 3]);
            Assert.Equal(9, Patch[14 + 49 + 20 + 18 + 32 + 2]);
        }

        [Fact]
        public void Safe_mode_row_and_all_answers_decode_as_the_program_reads_them()
        {
            var M = new Mixer_State(50, null);
            // Send_Safe_Mode(3) with flags 0, 2 and 10 set: [13] bits 0..7, [14] bits 8..10.
            byte[] Echo = Assert.Single(M.Apply(Frame(Send_Datas.CMD_SAFE_MODE, 3, 0, 0x05, 0x04)));
            Assert.Equal(0x405, Echo[13] | (Echo[14] << 8));
            byte[] Layer = Block(M, Send_Datas.BLOCK_LAYER);
            // Custom_Layer_Release: 64 layer bytes from 14, then two bytes per row.
            Assert.Equal(new byte[] { 0x05, 0x04 }, new[] { Layer[14 + 64 + 6], Layer[14 + 64 + 7] });
            // Send_Safe_Mode_All_APPLY(2, 3): row 0 takes row 3's flags.
            M.Apply(Frame(Send_Datas.CMD_SAFE_MODE_APPLY, 2, 3));
            Layer = Block(M, Send_Datas.BLOCK_LAYER);
            Assert.Equal(new byte[] { 0x05, 0x04 }, new[] { Layer[14 + 64], Layer[14 + 64 + 1] });
            // Send_Safe_Mode_All(1): the echo's [11] is what Handler_D passes to "Safe_Mode_All_Operate".
            byte[] All = Assert.Single(M.Apply(Frame(Send_Datas.CMD_SAFE_MODE_ALL, 1)));
            Assert.Equal(Send_Datas.CMD_SAFE_MODE_ALL, Send_Datas.Get_Code(All));
            Assert.Equal(1, All[11]);
            Layer = Block(M, Send_Datas.BLOCK_LAYER);
            Assert.Equal(new byte[] { 0xff, 0x07, 0xff, 0x01 }, new[] { Layer[14 + 64], Layer[14 + 64 + 1], Layer[234], Layer[235] });
        }

        [Fact]
        public void Safe_mode_global_flags_sent_through_SD_are_echoed_and_dumped_at_234()
        {
            using (var Mixer = new Mixer_Stand_In("127.0.0.2", "127.0.0.1", 50, null, 0, 9))
            {
                Mixer.Start();
                var Frames = ProtocolTests.Connect(Mixer);
                // Select_Check_Change -> Send_Safe_Mode(Data_Num) with global flags 1 and 8 ticked.
                var Others = new bool[9];
                Others[1] = Others[8] = true;
                Send_Datas.SD.Send_Safe_Mode(3, new bool[11], Others);
                byte[] Echo = ProtocolTests.Next(Frames, Send_Datas.CMD_SAFE_MODE);
                // Echo_Release CMD_SAFE_MODE: global flags from [15] bits 0..7 and [16] bit 8.
                Assert.Equal(0x102, Echo[15] | (Echo[16] << 8));
                Send_Datas.SD.Send_Safe_Mode(3, true);
                ProtocolTests.Next(Frames, Send_Datas.CMD_SAFE_MODE_ON);
                byte[] Layer = ProtocolTests.Read_Settings(Frames).Find(B => B[13] == Send_Datas.BLOCK_LAYER);
                // Custom_Layer_Release: global flags at 234..235, safe mode on at 236.
                Assert.Equal(new byte[] { 0x02, 0x01, 1 }, new[] { Layer[234], Layer[235], Layer[236] });
                Communication_Class.TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
        }
    }
}
