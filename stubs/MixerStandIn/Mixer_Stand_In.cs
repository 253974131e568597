// Part of the stand-in for the mixer device (see Program.cs).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Dm48.Bean;

namespace MixerStandIn
{
    /// <summary>
    /// The network side of the stand-in mixer: announces itself by UDP, serves the program on
    /// TCP, cuts the byte stream into frames as the program does (01 20 03, length, 40) and
    /// answers each frame from Mixer_State. Every address and port is given by the caller.
    /// </summary>
    public class Mixer_Stand_In : IDisposable
    {
        public readonly Mixer_State State;
        public readonly IPAddress IP;
        public readonly IPEndPoint Announce_To;
        public readonly int Port;
        private TcpListener Listener;
        private UdpClient Udp;
        private Timer Announce_Timer, Meter_Timer;
        private readonly List<Socket> Clients = new List<Socket>();
        private readonly object State_Lock = new object();
        private volatile bool Running;

        public Mixer_Stand_In(string IP, string Announce_To, int Appid = 50, string Name = null, int Port = 7, int Udp_Port = 8000)
        {
            this.IP = IPAddress.Parse(IP);
            this.Announce_To = new IPEndPoint(IPAddress.Parse(Announce_To), Udp_Port);
            this.Port = Port;
            State = new Mixer_State(Appid, Name ?? ("STAND-IN " + Appid));
        }

        /// <summary> Starts listening, announcing (four times a second, so the program's one-second listen after Refresh always hears it) and sending meters to connected programs (every 100 ms) </summary>
        public void Start()
        {
            Running = true;
            Listener = new TcpListener(IP, Port);
            Listener.Start();
            new Thread(Accept_Loop) { IsBackground = true, Name = "MixerStandIn accept" }.Start();
            Udp = new UdpClient(new IPEndPoint(IP, 0));
            Announce_Timer = new Timer(_ => Announce(), null, 0, 250);
            Meter_Timer = new Timer(_ => { byte[] M; lock (State_Lock) M = State.Meter(); Report(M); }, null, 100, 100);
        }

        /// <summary> The TCP port actually bound (Port may be 0 for any free port) </summary>
        public int Bound_Port
        {
            get { return ((IPEndPoint)Listener.LocalEndpoint).Port; }
        }

        public void Announce()
        {
            try
            {
                byte[] A;
                lock (State_Lock) A = State.Announcement();
                Udp.Send(A, A.Length, Announce_To);
            }
            catch (Exception ex)
            {
                Console.WriteLine("announce: " + ex.Message);
            }
        }

        private void Accept_Loop()
        {
            while (Running)
            {
                Socket S;
                try { S = Listener.AcceptSocket(); }
                catch (Exception) { return; }
                lock (Clients) Clients.Add(S);
                Console.WriteLine("connected: " + S.RemoteEndPoint);
                new Thread(() => Serve(S)) { IsBackground = true, Name = "MixerStandIn client" }.Start();
            }
        }

        private void Serve(Socket S)
        {
            byte[] Buffer = new byte[1024];
            List<byte> Rec = new List<byte>();
            try
            {
                while (Running)
                {
                    int N = S.Receive(Buffer);
                    if (N == 0) break;
                    for (int i = 0; i < N; i++)
                    {
                        byte[] Frame = Next_Frame(Rec, Buffer[i]);
                        if (Frame == null) continue;
                        List<byte[]> Answers;
                        lock (State_Lock) Answers = State.Apply(Frame);
                        lock (S) foreach (byte[] A in Answers) S.Send(A);
                    }
                }
            }
            catch (Exception ex)
            {
                if (Running) Console.WriteLine("client: " + ex.Message);
            }
            lock (Clients) Clients.Remove(S);
            S.Close();
        }

        /// <summary>
        /// Same framing as the program: resync on 01 20 03, bytes 3..4 the whole length, last
        /// byte 40; a frame with another last byte is dropped.
        /// </summary>
        public static byte[] Next_Frame(List<byte> Rec, byte Item)
        {
            Rec.Add(Item);
            if (Rec.Count == 1 && Rec[0] != Send_Datas.Head_0) Rec.Clear();
            if (Rec.Count == 2 && Rec[1] != Send_Datas.Head_1) Rec.Clear();
            if (Rec.Count == 3 && Rec[2] != Send_Datas.Head_2) Rec.Clear();
            if (Rec.Count > 5)
            {
                int Length = Rec[3] * 256 + Rec[4];
                if (Rec.Count >= Length)
                {
                    byte[] Frame = Rec[Rec.Count - 1] == Send_Datas.Tail && Rec.Count == Length && Length > Send_Datas.Payload_Index ? Rec.ToArray() : null;
                    Rec.Clear();
                    return Frame;
                }
            }
            return null;
        }

        /// <summary> Sends a frame to every connected program, as the console does when its own controls move </summary>
        public void Report(byte[] Frame)
        {
            lock (Clients)
            {
                foreach (Socket S in Clients)
                {
                    try { lock (S) S.Send(Frame); } catch (Exception) { }
                }
            }
        }

        public void Dispose()
        {
            Running = false;
            if (Announce_Timer != null) Announce_Timer.Dispose();
            if (Meter_Timer != null) Meter_Timer.Dispose();
            if (Listener != null) Listener.Stop();
            if (Udp != null) Udp.Close();
            lock (Clients)
            {
                foreach (Socket S in Clients) S.Close();
                Clients.Clear();
            }
        }
    }
}
