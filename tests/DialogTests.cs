using Dm48.Bean;
using Library_For_All;
using MixerStandIn;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The safe-mode dialog's flags through Send_Datas.SD to the stand-in mixer, as ProtocolTests;
    /// offsets are the ones Echo_Release and Custom_Layer_Release read.
    /// </summary>
    public class DialogTests
    {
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
