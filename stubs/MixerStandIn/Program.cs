// A stand-in for the mixer device: one console's state, announced by UDP and served over TCP
// with the program's own frame format and command codes (Dm48/src/Bean/Send_Datas.Codes.cs).
using System;
using System.Threading;

namespace MixerStandIn
{
    public static class Program
    {
        /// <summary>
        /// dotnet run --project stubs/MixerStandIn -- --ip 127.0.0.2 --announce-to 127.0.0.1
        ///   [--appid 50] [--name NAME] [--port 7] [--udp-port 8000]
        /// </summary>
        public static int Main(string[] args)
        {
            string IP = null, Announce_To = null, Name = null;
            int Appid = 50, Port = 7, Udp_Port = 8000;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--ip": IP = args[i + 1]; break;
                    case "--announce-to": Announce_To = args[i + 1]; break;
                    case "--appid": Appid = int.Parse(args[i + 1]); break;
                    case "--name": Name = args[i + 1]; break;
                    case "--port": Port = int.Parse(args[i + 1]); break;
                    case "--udp-port": Udp_Port = int.Parse(args[i + 1]); break;
                    default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
                }
            }
            if (IP == null || Announce_To == null)
            {
                Console.Error.WriteLine("usage: MixerStandIn --ip <own address> --announce-to <program address> [--appid 50] [--name NAME] [--port 7] [--udp-port 8000]");
                return 2;
            }
            using (Mixer_Stand_In Mixer = new Mixer_Stand_In(IP, Announce_To, Appid, Name, Port, Udp_Port))
            {
                Mixer.Start();
                Console.WriteLine("mixer stand-in {0} (Appid {1}) on {2}:{3}, announcing to {4}", Mixer.State.Name, Appid, IP, Port, Mixer.Announce_To);
                ManualResetEvent Stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; Stop.Set(); };
                Stop.WaitOne();
            }
            return 0;
        }
    }
}
