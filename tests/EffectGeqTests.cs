using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using Dm48.Bean;
using MixerStandIn;
using Xunit;
using static Library_For_All.Communication_Class;

namespace Tests
{
    /// <summary>
    /// What the effect, control room and auto mixer pages send through Send_Datas.SD, against the
    /// stand-in mixer: the echo comes back with [11] the unit/input/kind and [13] the value, where
    /// MainViewModel.Echo_Release reads them. The view models use WPF types and have no test here.
    /// </summary>
    [Collection("Stand-in mixer")]
    public class EffectGeqTests
    {
        private const string Program_IP = "127.0.0.1";
        private const string Mixer_IP = "127.0.0.2";

        [Fact]
        public void Effect_control_room_and_auto_mix_sends_come_back_where_Echo_Release_reads_them()
        {
            using (var Mixer = new Mixer_Stand_In(Mixer_IP, Program_IP, 50, null, 0, 9))
            {
                Mixer.Start();
                var Frames = ProtocolTests.Connect(Mixer);

                // Effect_Channel_Class.Bool_BTN_Change "Link": unit 1 linked.
                Send_Datas.SD.Send_Effect_Link(1, true);
                byte[] Link = ProtocolTests.Next(Frames, Send_Datas.CMD_EFFECT_LINK);
                Assert.Equal(new byte[] { 1, 1 }, new[] { Link[11], Link[13] });

                // Oscillator_Change: pink noise is mode 2, shown as Oscillator_On[4].
                Send_Datas.SD.Send_OSC_Freq(2);
                Assert.Equal(2, ProtocolTests.Next(Frames, Send_Datas.CMD_OSC_FREQ)[13]);

                // "MAIN-L" sends 0, which Echo_Release turns back into Main_L_OR_R = true.
                Send_Datas.SD.Send_MAIN_L_OR_R(true);
                Assert.Equal(0, ProtocolTests.Next(Frames, Send_Datas.CMD_MAIN_L_OR_R)[13]);

                // Local_Input_Change: the button tagged "4" is input 3.
                Send_Datas.SD.Send_Auto_Mix_Setup(3, true);
                byte[] Input = ProtocolTests.Next(Frames, Send_Datas.CMD_AUTO_MIX_SETUP);
                Assert.Equal(new byte[] { 3, 1 }, new[] { Input[11], Input[13] });

                // Textbox_UD_Change "REL. Time" is duck kind 1; DUCK_Select_Change for input 7.
                Send_Datas.SD.Send_DUCK_Setup(1, 20);
                byte[] Rel = ProtocolTests.Next(Frames, Send_Datas.CMD_DUCK_SETUP);
                Assert.Equal(new byte[] { 1, 20 }, new[] { Rel[11], Rel[13] });
                Send_Datas.SD.Send_DUCK_Select_Setup(7, 2);
                byte[] Select = ProtocolTests.Next(Frames, Send_Datas.CMD_DUCK_SELECT);
                Assert.Equal(new byte[] { 7, 2 }, new[] { Select[11], Select[13] });

                // Auto_Clear_All, the ducker's Clear (Tag 2); Echo_Release reads the settings again.
                Send_Datas.SD.Send_Auto_Mix_Clear_Setup(2);
                Assert.Equal(2, ProtocolTests.Next(Frames, Send_Datas.CMD_AUTO_MIX_CLEAR)[11]);
                TCP_Comm_Client.TCPCC.TCP_Close_Without_Event();
            }
        }
    }
}
