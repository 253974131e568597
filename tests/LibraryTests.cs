/*
 * Tests for Library_For_All covering five areas: a TCP client against a loopback listener, a UDP
 * receiver that drops packets from its own bound address, a messenger that dispatches actions by
 * key, fixed-width GB2312 name conversion, and deep copying of an object graph. Each test builds
 * and releases its own sockets or objects. Socket tests wait on events with timeouts, so a missed
 * callback fails the test instead of hanging it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Library_For_All;
using Xunit;
using static Library_For_All.Communication_Class;

namespace Tests
{
    public class LibraryTests
    {
        [Fact]
        public void Tcp_client_connects_receives_and_reports_a_refused_connection()
        {
            // Port 0 lets the OS pick a free port, read back at 19 so the refused-connection half
            // can reuse it once the listener has stopped.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            var client = new TCP_Comm_Client(IPAddress.Loopback, port);
            var received = new ManualResetEventSlim();
            byte[] data = null;
            // Zero-length buffers are ignored, so only a real payload sets the event.
            client.Rec_Data_Handle += (ip, d) => { if (d.Length > 0) { data = d; received.Set(); } };
            client.TCP_BeginConnect();
            // AcceptSocket blocks until the client's BeginConnect reaches the listener.
            using (Socket peer = listener.AcceptSocket())
            {
                peer.Send(new byte[] { 1, 0x20, 3 });
                Assert.True(received.Wait(5000));
                Assert.Equal(new byte[] { 1, 0x20, 3 }, data);
                Assert.True(client.Connect_State());
            }
            client.TCP_Close_Without_Event();
            listener.Stop();

            // The listener is stopped, so nothing answers on this port; the refused connect must
            // raise DisConnect_Event within 10 seconds.
            var refused = new TCP_Comm_Client(IPAddress.Loopback, port);
            var lost = new ManualResetEventSlim();
            refused.DisConnect_Event += () => lost.Set();
            refused.TCP_BeginConnect();
            Assert.True(lost.Wait(10000));
        }

        [Fact]
        public void Udp_broadcast_receives_from_others_and_drops_its_own()
        {
            var udp = new Udp_Broadcast("127.0.0.1", 0, 0);
            int port = ((IPEndPoint)udp.Udp_Client.Client.LocalEndPoint).Port;
            var got = new System.Collections.Concurrent.BlockingCollection<string>();
            udp.Rec_D_Handler = (ip, p, d) => got.Add(ip + ":" + d[0]);
            udp.Begin_Receive();
            using (var own = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.1"), 0)))
                own.Send(new byte[] { 1 }, 1, new IPEndPoint(IPAddress.Loopback, port));
            using (var other = new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.2"), 0)))
                other.Send(new byte[] { 2 }, 1, new IPEndPoint(IPAddress.Loopback, port));
            Assert.True(got.TryTake(out string first, 5000));
            Assert.Equal("127.0.0.2:2", first);
            Assert.False(got.TryTake(out _, 300));
            udp.Close();
            // Close frees the port, though Shutdown refuses the unconnected socket.
            new UdpClient(new IPEndPoint(IPAddress.Parse("127.0.0.1"), port)).Close();
        }

        /// <summary>
        /// Counts calls so the messenger test can check how many registered actions ran.
        /// </summary>
        private class Listener
        {
            public int Count;
            public object Last;
            public void Hit() { Count++; }
            public void HitWith(object p) { Count++; Last = p; }
        }

        [Fact]
        public void Messenger_notifies_registered_actions_with_and_without_a_parameter()
        {
            var messenger = new Messenger();
            var l = new Listener();
            messenger.Register("Plain", l.Hit);
            messenger.Register<object>("With", l.HitWith);
            messenger.Notify("Plain");
            messenger.Notify("With", 7);
            // A key with no registration must neither throw nor run other actions, so Count stays
            // 2.
            messenger.Notify("Nobody");
            Assert.Equal(2, l.Count);
            Assert.Equal(7, l.Last);
        }

        [Fact]
        public void Gb2312_names_round_trip_and_pad_with_spaces()
        {
            // Three Chinese characters at 2 bytes each plus "A" make 7 bytes, padded to 16.
            byte[] bytes = Byte_Str_Change.StringToBytes("调音台A", 16);
            Assert.Equal(16, bytes.Length);
            Assert.Equal("调音台A", Byte_Str_Change.BytesToString(bytes, 16).Trim());
            // Zero bytes become spaces and bytes past the length 4 are ignored, so { 65, 66, 0, 0,
            // 67 } yields "AB  ".
            Assert.Equal("AB  ", Byte_Str_Change.BytesToString(new byte[] { 65, 66, 0, 0, 67 }, 4));
            // "A主持人" takes 7 bytes; the next character would need 2 more than the 8 allowed, so it
            // is dropped whole.
            byte[] cut = Byte_Str_Change.StringToBytes("A主持人麦克风扩声", 8);
            Assert.Equal(8, cut.Length);
            Assert.Equal("A主持人", Byte_Str_Change.BytesToString(cut, 8).Trim());
            Assert.Equal("主持人麦", Byte_Str_Change.BytesToString(Byte_Str_Change.StringToBytes("主持人麦克风", 8), 8).Trim());
        }

        /// <summary>
        /// The private base field checks that inherited private state is copied.
        /// </summary>
        private class Copy_Base { private int Hidden; public void Set(int v) { Hidden = v; } public int Get() { return Hidden; } }
        private class Copy_Node : Copy_Base
        {
            /// <summary>
            /// DeepCopy must leave this static untouched, which the test checks against the saved
            /// reference.
            /// </summary>
            public static Copy_Node Shared = new Copy_Node();
            public Copy_Node Parent;
            public Copy_Node[] Children;
            public int[] Values;
            public Uri Link;
        }

        [Fact]
        public void DeepCopy_copies_arrays_cycles_and_base_fields_and_leaves_statics()
        {
            Copy_Node shared = Copy_Node.Shared;
            var root = new Copy_Node { Values = new[] { 1, 2 }, Link = new Uri("http://example.com/a") };
            root.Set(7);
            // The child points back to root, forming a cycle; the copy's child must point to the
            // copy.
            root.Children = new[] { new Copy_Node { Parent = root } };
            Copy_Node copy = Class_Copy.DeepCopy(root);
            Assert.Same(shared, Copy_Node.Shared);
            Assert.NotSame(root, copy);
            Assert.Equal(new[] { 1, 2 }, copy.Values);
            Assert.NotSame(root.Values, copy.Values);
            Assert.Equal("http://example.com/a", copy.Link.ToString());
            Assert.Equal(7, copy.Get());
            Assert.Same(copy, copy.Children[0].Parent);
        }
    }
}
