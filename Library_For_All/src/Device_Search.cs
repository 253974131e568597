/*
 * Finds devices in two ways and reports them through a Handler callback. The network search sends
 * UDP broadcasts and records each replying address in Device_Base_List. After a wait it opens one
 * TCP link per address, sends info requests, and rebuilds reply frames until each device is marked
 * as named. A 1-second timer then polls the links; once none is connected, it passes the named
 * devices to Over_Search_Event through Dispatcher_BeginInvoke.Make_Action. The serial search
 * probes every COM port and stores reply frames per port name, and a 2-second timer after the
 * sweep reports the ports that answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Threading;
using System.Threading.Tasks;

using System.Net;
using System.Net.Sockets;
using System.IO.Ports;

using static Library_For_All.Communication_Class;

namespace Library_For_All
{
    #region 设备查找类
    //This is a class for searching devices.

    #region UDP广播 & TCP通讯探测设备
    /// <summary>
    /// 探测设备 --UDP_Broadcast & TCP_Client
    /// 收集IP 如何区别设备?
    /// </summary>
    public class Device_Search_Udp_Broadcast_TCP
    {
        #region //Defination
        /// <summary>
        /// Receives broadcast replies. It is closed and set to null when a search finishes.
        /// </summary>
        public Udp_Broadcast UDP_Broadcast;
        /// <summary>
        /// Polls every 1000 ms, starting once every TCP link has begun connecting, and stops when
        /// no link reports being connected.
        /// </summary>
        private System.Timers.Timer TCP_Fast_Connect_Over_Timer;

        /// <summary>
        /// Request payload sent over each TCP link. If Get_Base_Info_BS_Multi is null, it is
        /// wrapped into that array on the first connect; if both are null, nothing is sent.
        /// </summary>
        public byte[] Get_Base_Info_BS;
        /// <summary>
        /// Once set, this array stays in use; its length also sets how long the TCP stage waits for
        /// broadcast replies.
        /// </summary>
        public byte[][] Get_Base_Info_BS_Multi; //发送集合式连接询问
        public byte[][] Broadcast_BS_Multi; //广播集合式连接
        public byte[] Broadcast_BS;

        /// <summary>
        /// Receives only the devices whose name frame arrived. It must be assigned before the
        /// search ends, because it is invoked without a null check.
        /// </summary>
        public Handler Over_Search_Event;
        /// <summary>
        /// Holds one entry per replying IP, with duplicates skipped. It is cleared when the search
        /// ends.
        /// </summary>
        public List<Device_Base_Class> Device_Base_List = new List<Device_Base_Class>();
        /// <summary>
        /// Links opened in this search, which the completion timer polls.
        /// </summary>
        private List<TCP_Comm_Client> TCP_Get_Name_Links = new List<TCP_Comm_Client>();

        public int TCP_Port = 5000;

        /// <summary>
        /// Reassembly buffer for each IP, so bytes from different devices never mix.
        /// </summary>
        private Dictionary<string, List<byte>> Rec_Sort_D_By_IP = new Dictionary<string, List<byte>>();
        #endregion

        #region 广播探测
        /// <summary>
        /// Reception starts at once, so replies that arrive before Start_Search is called are still
        /// recorded.
        /// </summary>
        public Device_Search_Udp_Broadcast_TCP(string Net_IP, int Local_Port, int Target_Port)
        {
            try
            {
                UDP_Broadcast.Close();
            }
            catch (Exception) { }

            UDP_Broadcast = new Udp_Broadcast(Net_IP, Local_Port, Target_Port);
            UDP_Broadcast.Rec_D_Handler += new Udp_Broadcast.Handler(Udp_broadcast_Data_Handler);
            TCP_Fast_Connect_Over_Timer = new System.Timers.Timer(1000);
            TCP_Fast_Connect_Over_Timer.Elapsed += new System.Timers.ElapsedEventHandler(TCP_Get_Name_Over);

            UDP_Broadcast.Begin_Receive();
        }
        #endregion

        /// <summary>
        /// Only the sender's address is used; the datagram content is not checked.
        /// </summary>
        private void Udp_broadcast_Data_Handler(string IP_Adr, int Port, byte[] Rec_D)
        {
            Dispatcher_BeginInvoke.Make_Action(new Action(() =>
            {
                //检测是否重复
                for (int i = 0; i < Device_Base_List.Count; i++)
                {
                    if (Device_Base_List[i].IP == IP_Adr) { return; }
                }
                //Add
                Device_Base_List.Add(new Device_Base_Class() { IP = IP_Adr });
            }));
        }
        /// <summary>
        /// 发起广播 探测
        /// </summary>
        public void Start_Search(byte[] BS)
        {
            // Stored only; the TCP wait length depends on Broadcast_BS_Multi, not on this.
            Broadcast_BS = BS;

            Task.Factory.StartNew(new Action(()=> {
                // Three sends 500 ms apart take about 1.5 s, while the TCP stage, started in
                // parallel, waits 4 s by default.
                for (int i = 0; i < 3; i++)
                {
                    this.UDP_Broadcast.Send_Data_To_All(BS);
                    Thread.Sleep(500);
                }
            }));
            // Called without waiting for the broadcast task; the TCP stage uses its own sleep to
            // cover the broadcast time.
            TCP_Over_Get_IP();
        }
        /// <summary>
        /// 发送数组 内容
        /// </summary>
        public void Start_Search_Multi(byte[][] BS)
        {
            Broadcast_BS_Multi = BS;

            Task.Factory.StartNew(new Action(() =>
            {
                Console.WriteLine("Broadcast_BS_Multi_Start {0}", DateTime.Now.ToLongTimeString());
                //发送两遍
                for (int j = 0; j < 2; j++)
                {
                    // Each payload goes out twice, 500 ms apart; for example, 3 payloads give 6
                    // sends, about 3 s.
                    for (int i = 0; i < BS.Length; i++)
                    {
                        this.UDP_Broadcast.Send_Data_To_All(BS[i]);
                        Thread.Sleep(500);
                    }
                }
                Console.WriteLine("Broadcast_BS_Multi_Over {0}", DateTime.Now.ToLongTimeString());
            }));

            TCP_Over_Get_IP();
        }

        #region TCP快速测试设备
        /// <summary>
        /// 等待网络广播外设消息 然后遍历所有IP请求名称
        /// 得到所有的设备IP 开始并发TCP连接请求名称 
        /// </summary>
        private void TCP_Over_Get_IP()
        {
            Task.Factory.StartNew(new Action(() =>
            {
                Console.WriteLine("TCP_Over_Start {0}", DateTime.Now.ToLongTimeString());
                int Time_Length = 4000;

                //根据发送的长度来定位
                if (this.Broadcast_BS_Multi != null && this.Broadcast_BS_Multi.Length > 0)
                {
                    // Example: 3 payloads give 1000 × 3 × 2 = 6000 ms, which is twice the
                    // broadcast time. A later single-payload Start_Search still uses this value,
                    // because the field is not reset.
                    Time_Length = 1000 * this.Broadcast_BS_Multi.Length * 2;
                }
                Thread.Sleep(Time_Length);

                Console.WriteLine("TCP_Over_Over  {0}", DateTime.Now.ToLongTimeString());
                //遍历IP
                for (int i = 0; i < Device_Base_List.Count; i++)
                {
                    //连接指定IP
                    TCP_Comm_Client TCP_Fast_Connect = new TCP_Comm_Client(IPAddress.Parse(Device_Base_List[i].IP), TCP_Port);
                    TCP_Fast_Connect.Connect_TCP = TCP_Fast_Connect;
                    //连接成功后发送数据
                    TCP_Fast_Connect.Connect_Handle_Event += new TCP_Comm_Client.Connect_Handle(TCPCC_Fast_Connect_Handle_Event);
                    //接收到数据
                    TCP_Fast_Connect.Rec_Data_Handle += new TCP_Comm_Client.Handle(TCP_Fast_Handler);
                    //添加此对象 用于最后关闭
                    TCP_Get_Name_Links.Add(TCP_Fast_Connect);
                    //开始进行TCP连接
                    TCP_Fast_Connect.TCP_BeginConnect();
                }
                // The first completion check runs 1 s after the last connect is started.
                TCP_Fast_Connect_Over_Timer.Start();
            }));
        }
        /// <summary>
        /// 发送查询名称
        /// </summary>
        /// <param name="TCPC"></param>
        private void TCPCC_Fast_Connect_Handle_Event(TCP_Comm_Client TCPC)
        {
            // Runs on its own task so the 100 ms and 300 ms sleeps do not hold up the connect
            // callback.
            Task.Factory.StartNew(new Action(()=> {
                //判断连接的是不是已经在表中的IP
                //标记点 为暂时添加
                Device_Base_Class Temp_Device = null;
                for (int i = 0; i < Device_Base_List.Count; i++)
                {
                    if (TCPC.IP == Device_Base_List[i].IP) {
                        Temp_Device = Device_Base_List[i];
                    }
                }

                // Links to IPs that are not in the list receive no request.
                if (Temp_Device == null) {
                    return;
                }

                //判断发送数据类型
                if (Get_Base_Info_BS_Multi == null && Get_Base_Info_BS == null) {
                    return;
                }

                //统一
                if (Get_Base_Info_BS_Multi == null) {
                    // This writes the shared field, so every later connection uses this
                    // one-element array.
                    Get_Base_Info_BS_Multi = new byte[1][];//创建新的地址
                    Get_Base_Info_BS_Multi[0] = Get_Base_Info_BS;
                }

                //根据数据类型发送 ， 只需要发送一种类型就可以
                
                for (int z = 0; z < 3; z++)
                {
                    bool is_get = false;
                    for (int i = 0; i < Get_Base_Info_BS_Multi.Length; i++)
                    {
                        TCPC.Send(Get_Base_Info_BS_Multi[i]);
                        Thread.Sleep(100);
                        //是否已经检测到名称
                        if (Temp_Device.IP == TCPC.IP)
                        {
                            is_get = Temp_Device.IS_Get_Name;
                        }
                        if (is_get) {
                            break;
                        }
                    }
                    if (is_get)
                    {
                        break;
                    }
                }
                // The short delay leaves time for a late reply before the link closes; closing
                // lets the completion timer see the link as finished.
                Thread.Sleep(300);
                TCPC.TCP_Close();//得到名称后 关闭连接
            }));
        }
        /// <summary>
        /// TCP 接收数据
        /// </summary>
        /// <param name="IP"></param>
        /// <param name="Rec_Data"></param>
        private void TCP_Fast_Handler(string IP, byte[] Rec_Data)
        {
            // Frames are rebuilt byte by byte because a reply can be split or merged across reads.
            // A frame starts 01 20 03 and bytes 3-4 hold the big-endian total length. Example: 00
            // 10 means a 16-byte frame. Each connection (IP) has its own buffer.
            List<byte> Rec_Sort_D;
            // The dictionary lock covers only lookup and insert; the buffer lock below keeps two
            // reads for the same IP from interleaving.
            lock (Rec_Sort_D_By_IP)
            {
                if (!Rec_Sort_D_By_IP.TryGetValue(IP, out Rec_Sort_D))
                {
                    Rec_Sort_D = new List<byte>();
                    Rec_Sort_D_By_IP.Add(IP, Rec_Sort_D);
                }
            }
            lock (Rec_Sort_D)
            foreach (byte Rec_B in Rec_Data)
            {
                Rec_Sort_D.Add(Rec_B); //添加
                //判断第一字节
                if (Rec_Sort_D.Count == 1)
                {
                    // A wrong byte clears the buffer and is dropped rather than tried as a new
                    // start, so a header is recognised only right after a reset.
                    if (Rec_Sort_D[0] != 0x01) { Rec_Sort_D.Clear(); }
                }
                //第二字节
                if (Rec_Sort_D.Count == 2)
                {
                    if (Rec_Sort_D[1] != 0x20) { Rec_Sort_D.Clear(); }
                }
                //第三字节
                if (Rec_Sort_D.Count == 3)
                {
                    if (Rec_Sort_D[2] != 0x03) { Rec_Sort_D.Clear(); }
                }

                //检查长度 先获取长度
                if (Rec_Sort_D.Count > 5)
                {
                    //长度
                    int Lenth = Rec_Sort_D[3] * 256 + Rec_Sort_D[4];
                    if (Rec_Sort_D.Count == Lenth) //刚好
                    {
                        // The code at bytes 9–10 is big-endian and needs at least 11 bytes; a
                        // shorter frame gets -1. Only code 3 marks a name reply, and any other
                        // complete frame is discarded.
                        int Check_Count = Rec_Sort_D.Count > 10 ? Rec_Sort_D[9] * 256 + Rec_Sort_D[10] : -1;
                        if (Check_Count == 0x03)  //获取名称数据
                        {
                            Device_Base_Class Temp_Device = null;
                            for (int i = 0; i < Device_Base_List.Count; i++)
                            {
                                if (Device_Base_List[i].IP == IP)
                                {
                                    Temp_Device = Device_Base_List[i];
                                }
                            }

                            if (Temp_Device == null) { return; }

                            Temp_Device.IP = IP;
                            Temp_Device.IS_Get_Name = true;
                            // The whole frame, header included, is kept as the device info.
                            Temp_Device.Info_BS = Rec_Sort_D.ToArray();
                        }
                        Rec_Sort_D.Clear();
                    }
                    else //超过长度
                        if (Rec_Sort_D.Count >= Lenth)
                    {
                        Rec_Sort_D.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// //触发订阅事件
        /// </summary>
        private void TCP_Get_Name_Over(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stays true only if no link reports Connect_State as true.
            bool is_Connect = true;
            for (int i = 0; i < this.TCP_Get_Name_Links.Count; i++)
            {
                if (this.TCP_Get_Name_Links[i].Connect_State())
                {
                    is_Connect = false;
                }
            }
            //没有连接
            if (is_Connect)
            {
                TCP_Fast_Connect_Over_Timer.Stop();
                // Only devices with a name frame are reported. The device list and the link
                // registry are emptied, and the broadcast socket is closed.
                Dispatcher_BeginInvoke.Make_Action(new Action(() =>
                {
                        List<Device_Base_Class> Temp_Device = new List<Device_Base_Class>();
                        for (int i = 0; i < Device_Base_List.Count; i++)
                        {
                            if (Device_Base_List[i].IS_Get_Name)
                            {
                                Temp_Device.Add(Device_Base_List[i]);
                            }
                        }
                        Device_Base_List.Clear();

                        TCP_Get_Name_Links.Clear();

                        UDP_Broadcast.Close();
                        UDP_Broadcast = null;
                        Over_Search_Event.Invoke(Temp_Device);
                }));
            }
        }
        #endregion

        public delegate void Handler(List<Device_Base_Class> Device_List);
    }
    #endregion

    #region USB通讯扫描设备
    /// <summary>
    /// 探测设备 --USB_SerialPort
    /// 收集Port 如何区别设备?
    /// </summary>
    public class Device_Search_SerialPortManager
    {
        #region //Defination
        /// <summary>
        /// Fires 2000 ms after the sweep over all ports finishes.
        /// </summary>
        private System.Timers.Timer USB_Model_Over_Timer;
        /// <summary>
        /// Every manager in this list is closed and the list cleared when the scan ends.
        /// </summary>
        public List<SerialPortManager> SerialPort_Get_Name_Links = new List<SerialPortManager>();

        public Handler Over_Search_Event;
        /// <summary>
        /// Holds at most one entry per port name, updated if the same port answers again.
        /// </summary>
        public List<Device_Base_Class> USB_Ports = new List<Device_Base_Class>();

        //业务类
        private List<byte> Rec_Sort_D = new List<byte>();
        #endregion

        //实例化
        public Device_Search_SerialPortManager()
        {
            USB_Model_Over_Timer = new System.Timers.Timer(2000);
            USB_Model_Over_Timer.Elapsed += new System.Timers.ElapsedEventHandler(USB_Get_Name_Over);
        }
        /// <summary>
        /// 开始查询
        /// </summary>
        public void Start_Search(byte[] BS)
        {
            // Ports are probed one after another, about 400 ms each; for example, 3 ports take
            // about 1.2 s before the timer starts. Each port is also closed 1 s after its last
            // send by a separate task.
            Task.Factory.StartNew(new Action(() => {
                string[] PortNames = SerialPort.GetPortNames();
                for (int i = 0; i < PortNames.Length; i++)
                {
                    SerialPortManager SPM = new SerialPortManager();
                    SPM.DataReceived_event += new EventHandler<SerialPortManager.return_EventArgs>(DataReceived_Fast_event);
                    SPM.InitCOM(PortNames[i]);
                    Thread.Sleep(200);
                    SPM.SendCommand(BS);
                    Thread.Sleep(100);
                    SPM.SendCommand(BS);
                    Thread.Sleep(100);
                    SPM.SendCommand(BS);
                    //1s后强制关闭端口
                    Task.Factory.StartNew(new Action(() => 
                    {
                        Thread.Sleep(1000);
                        SPM.ClosePort();
                    }));
                }
                USB_Model_Over_Timer.Start();
            }));
        }
        /// <summary>
        /// 数据接收
        /// </summary>
        private void DataReceived_Fast_event(object send, SerialPortManager.return_EventArgs e)
        {
            foreach (byte Rec_B in e.readBuffer)
            {
                Rec_Sort_D.Add(Rec_B); //添加
                //判断第一字节
                if (Rec_Sort_D.Count == 1) {
                    if (Rec_Sort_D[0] != 0x01) { Rec_Sort_D.Clear(); }
                }
                //第二字节
                if (Rec_Sort_D.Count == 2)
                {
                    if (Rec_Sort_D[1] != 0x20) { Rec_Sort_D.Clear(); }
                }
                //第三字节
                if (Rec_Sort_D.Count == 3) { 
                    if (Rec_Sort_D[2] != 0x03) { Rec_Sort_D.Clear(); }
                }

                //检查长度 先获取长度
                if (Rec_Sort_D.Count > 5)
                {
                    //长度
                    int Lenth = Rec_Sort_D[3] * 256 + Rec_Sort_D[4];
                    // Unlike the TCP path, no reply code is checked; any complete frame marks the
                    // port as named.
                    if (Rec_Sort_D.Count == Lenth) //刚好后面的字节就是校验位置
                    {
                        byte[] Base_Info_BS = Rec_Sort_D.ToArray();
                        byte[] Check_Count = new byte[16];

                        //让相同端口情况下 一个端口只能有一个名称
                        int Same_Port = -1;
                        // An entry is added only when none matches, so this finds at most one
                        // index.
                        for (int i = 0; i < USB_Ports.Count; i++)
                        {
                            if (USB_Ports[i].Port == e.PortName) {
                                Same_Port = i;
                            }
                        }
                        Device_Base_Class Temp;
                        if (Same_Port == -1)
                        {
                            Temp = new Device_Base_Class() { Port = e.PortName };
                            USB_Ports.Add(Temp);
                        }
                        else
                        {
                            Temp = USB_Ports[Same_Port];
                        }

                        Temp.IS_Get_Name = true;
                        Temp.Info_BS = Rec_Sort_D.ToArray();
                        Rec_Sort_D.Clear();

                        // The port that delivered the frame is closed at once; the delayed close
                        // task later calls ClosePort on it as well.
                        SerialPortManager SPM = (SerialPortManager)send;
                        SPM.ClosePort();
                    }
                    else //超过长度
                    if (Rec_Sort_D.Count >= Lenth)
                    {
                        Rec_Sort_D.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// USB模式 扫描结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void USB_Get_Name_Over(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stopped first so the completion work runs only once per scan.
            USB_Model_Over_Timer.Stop();

            for (int i = 0; i < SerialPort_Get_Name_Links.Count; i++)
            {
                SerialPort_Get_Name_Links[i].ClosePort();
            }
            SerialPort_Get_Name_Links.Clear();

            Dispatcher_BeginInvoke.Make_Action(new Action(() => {
                //检验数据格式
                List<Device_Base_Class> Temp_Device = new List<Device_Base_Class>();
                for (int i = 0; i < USB_Ports.Count; i++)
                {
                    if (USB_Ports[i].IS_Get_Name)
                    {
                        Temp_Device.Add(USB_Ports[i]);
                    }
                }
                USB_Ports.Clear();
                // Called directly, so a null Over_Search_Event throws here.
                Over_Search_Event(Temp_Device);
            }));
        }
        public delegate void Handler(List<Device_Base_Class> Device_List);
    }
    #endregion

    #endregion
}
