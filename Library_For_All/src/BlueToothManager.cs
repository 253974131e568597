/*
 * Scans for Bluetooth LE devices, connects to one, finds its GATT services and characteristics,
 * subscribes to notifications and sends queued byte arrays split to fit the link. Each stage
 * starts an asynchronous WinRT operation whose Completed callback fills a shared list (DeviceList,
 * GattLocalService_List, GattCharacteristic_List), while a background task sleeps for a fixed time
 * and then raises the matching event with whatever the list holds. The expected order is
 * Start_Search, Start_Get_Service, Start_Get_Characteristic, then SetNotifyOpteron and
 * SetWriteOpteron, after which Write and Receive_Handler_Event carry data. Write needs
 * CurrentDeviceService to be set first, because chunk size comes from its session's MaxPduSize.
 * Incoming notifications clear all three discovery lists before their bytes are passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Windows.Storage.Streams;
using Windows.Security.Cryptography;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Enumeration;
using Windows.Devices.Bluetooth.Advertisement;

namespace Library_For_All
{
    /// <summary>
    /// 蓝牙管理类
    /// </summary>
    public class BlueToothManager
    {

        /// <summary>
        /// 发现设备时事件
        /// </summary>
        /// <param name="BluetoothLEDevice_List">发现的设备</param>
        public delegate void DeviceWatcherChangedEvent(BluetoothLEDevice[] BluetoothLEDevice_List);
        /// <summary>
        /// Raised by the Start_Search poll task up to ten times per search, each time with a fresh
        /// array copy of DeviceList.
        /// </summary>
        public event DeviceWatcherChangedEvent BluetoothWatcher_Over_Event;

        /// <summary>
        /// 连接设备获取服务时事件
        /// </summary>
        /// <param name="Service_List">服务列表</param>
        public delegate void ServiceChangedEvent(List<GattDeviceService> Service_List);
        public event ServiceChangedEvent Service_Over_Event;

        /// <summary>
        /// 从服务中获取所有特性时事件
        /// </summary>
        /// <param name="GattCharacteristic_List">特性列表</param>
        public delegate void GattCharacteristicChangedEvent(List<GattCharacteristic> GattCharacteristic_List);
        public event GattCharacteristicChangedEvent GattCharacteristic_Over_Event;

        /// <summary>
        /// 接收事件
        /// </summary>
        /// <param name="Datas"></param>
        public delegate void Receive_HandlerEvent(byte[] Datas);
        public event Receive_HandlerEvent Receive_Handler_Event;

        /// <summary>
        /// 当前连接设备
        /// </summary>
        public BluetoothLEDevice CurrentDevice { get; set; }

        /// <summary>
        /// 当前设备Service
        /// </summary>
        public GattDeviceService CurrentDeviceService;

        /// <summary>
        /// 当前设备发送通道
        /// </summary>
        public GattCharacteristic CurrentWriteCharacteristic { get; set; }

        /// <summary>
        /// 当前设备接收通道
        /// </summary>
        public GattCharacteristic CurrentNotifyCharacteristic { get; set; }

        /// <summary>
        /// 当前设备读取通道
        /// </summary>
        public GattCharacteristic CurrentReadCharacteristic { get; set; }

        /// <summary>
        /// 当前设备匹配的MAC
        /// </summary>
        private string CurrentDeviceMAC { get; set; }

        /// <summary>
        /// Non-null only while a search is running; Start_Search returns at once if it is set, so
        /// only one watcher exists at a time.
        /// </summary>
        private BluetoothLEAdvertisementWatcher BluetoothWatcher;

        /// <summary>
        /// 搜素时间
        /// </summary>
        public int SearchTimer = 1000;

        /// <summary>
        /// 蓝牙设备设置是否成功  Set_Operate_Success[0]：Notify；Set_Operate_Success[1]：Write；
        /// </summary>
        public bool[] Set_Operate_Success = new bool[2];

        /// <summary>
        /// Descriptor value written by EnableNotifications so the peripheral pushes value changes
        /// instead of being polled.
        /// </summary>
        const GattClientCharacteristicConfigurationDescriptorValue CHARACTERISTIC_NOTIFICATION_TYPE = GattClientCharacteristicConfigurationDescriptorValue.Notify;

        /// <summary>
        /// 发送缓存区
        /// </summary>
        public List<byte[]> Send_Byte_List = new List<byte[]>();

        /// <summary>
        /// 处理精简后数据缓存区
        /// </summary>
        public List<byte[]> Separate_Send_Byte_List = new List<byte[]>();

        /// <summary>
        /// 是否重连
        /// </summary>
        public bool IS_Reconnect = false;


        /// <summary>
        /// 最大重连次数
        /// </summary>
        public int Reconnect_Max_Times = 3;


        /// <summary>
        /// 当前搜索到的设备列表
        /// </summary>
        public List<BluetoothLEDevice> DeviceList = new List<BluetoothLEDevice>();

        /// <summary>
        /// 获取的服务列表
        /// </summary>
        public List<GattDeviceService> GattLocalService_List = new List<GattDeviceService>();

        /// <summary>
        /// 获取的特性列表
        /// </summary>
        public List<GattCharacteristic> GattCharacteristic_List = new List<GattCharacteristic>();



        /// <summary>
        /// Drain task started by Write; a new one is created only when this is null or has run to
        /// completion, so one drain loop runs at a time.
        /// </summary>
        Task Separate_Send_Byte_Task;

        public BlueToothManager()
        {
        }

        #region 搜素设备

        /// <summary>
        /// 开始搜素
        /// </summary>
        public void Start_Search()
        {

            // A second call during an active search does nothing; the poll task nulls the watcher
            // when it finishes, which allows the next search.
            if (BluetoothWatcher != null)
                return;
            BluetoothWatcher = new BluetoothLEAdvertisementWatcher();
            // Active scanning asks advertisers for scan responses as well as passive
            // advertisements.
            BluetoothWatcher.ScanningMode = BluetoothLEScanningMode.Active;

            //信号强度
            BluetoothWatcher.SignalStrengthFilter.InRangeThresholdInDBm = -80;
            // Advertisements weaker than -80 dBm are not reported as in range, and a device counts
            // as gone after staying below -90 dBm for the 6 s timeout.
            BluetoothWatcher.SignalStrengthFilter.OutOfRangeThresholdInDBm = -90;
            BluetoothWatcher.SignalStrengthFilter.OutOfRangeTimeout = TimeSpan.FromMilliseconds(6000);
            BluetoothWatcher.SignalStrengthFilter.SamplingInterval = TimeSpan.FromMilliseconds(3000);

            BluetoothWatcher.Received += OnAdvertisementReceived;


            // Both flags go back to false so a new search starts with neither notify nor write
            // marked as ready.
            for (int i = 0; i < Set_Operate_Success.Length; i++)
            {
                Set_Operate_Success[i] = false;
            }


            BluetoothWatcher.Start();

            // Polls for ten rounds of SearchTimer milliseconds each (10 × 1000 ms = about 10 s by
            // default), reporting the list each round and ending early once CurrentDevice has been
            // set.
            Task.Factory.StartNew(() =>
                {
                    for (int i = 0; i < 10; i++)
                    {
                        // Sleeps before the first report, so subscribers first hear from the
                        // search after one SearchTimer interval.
                        System.Threading.Thread.Sleep(SearchTimer);

                        if (CurrentDevice != null)
                        {
                            break;
                        }
                        if (BluetoothWatcher_Over_Event != null)
                        {
                            BluetoothWatcher_Over_Event(DeviceList.ToArray());
                        }
                    }

                    // Stopping and nulling the watcher allows the next Start_Search; every listed
                    // device other than CurrentDevice is then disposed and the list emptied.
                    BluetoothWatcher.Stop();
                    BluetoothWatcher = null;

                    //销毁
                    for (int i = 0; i < DeviceList.Count; i++)
                    {
                        // The chosen device is kept alive because CurrentDevice still references
                        // it; every other device in the list is disposed.
                        if (DeviceList[i] != CurrentDevice)
                            DeviceList[i].Dispose();
                        DeviceList[i] = null;
                    }
                    DeviceList.Clear();


                }
            );
        }

        /// <summary>
        /// 搜素设备  新
        /// </summary>
        /// <param name="watcher"></param>
        /// <param name="eventArgs"></param>
        private void OnAdvertisementReceived(BluetoothLEAdvertisementWatcher watcher, BluetoothLEAdvertisementReceivedEventArgs eventArgs)
        {

            // Each advertisement is resolved to a device object by its Bluetooth address; a failed
            // or null lookup is ignored.
            BluetoothLEDevice.FromBluetoothAddressAsync(eventArgs.BluetoothAddress).Completed
                   = async (asyncInfo, asyncStatus) =>
                   {
                       if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                       {
                           BluetoothLEDevice currentDevice = asyncInfo.GetResults();
                           //  Device Is Find
                           if (currentDevice == null)
                           {
                               return;
                           }
                           else
                           {
                               bool contain = false;
                               // Devices advertise repeatedly, so a DeviceId comparison keeps only
                               // one list entry per device.
                               for (int i = 0; i < DeviceList.Count; i++)
                               {
                                   if (DeviceList[i].DeviceId == currentDevice.DeviceId)
                                   {
                                       contain = true;
                                   }
                               }
                               if (!contain)
                               {
                                   DeviceList.Add(currentDevice);
                               }
                           }
                       }
                   };

        }

        #endregion


        #region 连接服务
        /// <summary>
        /// 开始连接Service
        /// </summary>
        /// <param name="CurrentDevice"></param>
        public void Start_Get_Service(BluetoothLEDevice CurrentDevice)
        {
            // The parameter shadows the property, so the retry task below checks the passed
            // device; assigning the property also stops a running search poll.
            this.CurrentDevice = CurrentDevice;
            Get_Service(CurrentDevice);
            Task.Factory.StartNew(() =>
            {
                // Checks the connection every 2 s up to Reconnect_Max_Times (3 by default, about 6
                // s); if it never reports Connected, Service_Over_Event is not raised.
                for (int i = 0; i < Reconnect_Max_Times; i++)
                {
                    System.Threading.Thread.Sleep(2000);
                    // The list passed on is whatever the latest Get_Service callback has filled by
                    // this time.
                    if (CurrentDevice.ConnectionStatus == BluetoothConnectionStatus.Connected)
                    {
                        Service_Over_Event(GattLocalService_List);
                        break;
                    }
                    else
                    {
                        // Not yet connected: the service request is issued again, which also
                        // clears the list gathered so far.
                        Get_Service(CurrentDevice);
                    }
                }
            }
            );
        }

        /// <summary>
        /// 连接Service 重连
        /// </summary>
        /// <param name="CurrentDevice"></param>
        public void Get_Service(BluetoothLEDevice CurrentDevice)
        {
            // Cleared synchronously, while the list is filled later in the Completed callback, so
            // right after this call returns the list may still be empty.
            GattLocalService_List.Clear();


            // Only a Completed status adds services; error or cancelled requests leave the list
            // empty.
            CurrentDevice.GetGattServicesAsync().Completed = async (asyncInfo, asyncStates) =>
            {
                if (asyncStates == Windows.Foundation.AsyncStatus.Completed)
                {
                    System.Collections.Generic.IReadOnlyList<GattDeviceService> services = asyncInfo.GetResults().Services;
                    foreach (GattDeviceService ser in services)
                    {
                        // Services with a Uuid already in the list are skipped, so repeated
                        // requests do not add duplicates.
                        bool Is_Exict = false;
                        for (int i = 0; i < GattLocalService_List.Count; i++)
                        {
                            if (GattLocalService_List[i].Uuid == ser.Uuid)
                            {
                                Is_Exict = true;
                                break;
                            }
                        }

                        if (!Is_Exict)
                        {
                            GattLocalService_List.Add(ser);
                        }
                    }
                }
            };
        }
        #endregion




        #region  获取所有特性
        /// <summary>
        /// 连接到特性
        /// </summary>
        /// <param name="gattDeviceService"></param>
        public void Start_Get_Characteristic(GattDeviceService gattDeviceService)
        {
            // Starts each lookup from an empty list so characteristics from a previous service are
            // not mixed in.
            GattCharacteristic_List.Clear();

            FindCharacteristic(gattDeviceService);

            Task.Factory.StartNew(() =>
            {
                // Waits a fixed 2 s for the asynchronous lookup, then hands over the live list;
                // characteristics arriving later are not reported again.
                System.Threading.Thread.Sleep(2000);
                GattCharacteristic_Over_Event(GattCharacteristic_List);
            }
            );
        }
        /// <summary>
        /// 查找特性
        /// </summary>
        public void FindCharacteristic(GattDeviceService gattDeviceService)
        {
            gattDeviceService.GetCharacteristicsAsync().Completed = async (asyncInfo, asyncStates) =>
            {
                if (asyncStates == Windows.Foundation.AsyncStatus.Completed)
                {
                    System.Collections.Generic.IReadOnlyList<GattCharacteristic> Characteristicses = asyncInfo.GetResults().Characteristics;
                    foreach (GattCharacteristic Character in Characteristicses)
                    {
                        bool Is_Exict = false;
                        // Same Uuid check as for services: only the first characteristic per Uuid
                        // is kept.
                        for (int j = 0; j < GattCharacteristic_List.Count; j++)
                        {
                            if (GattCharacteristic_List[j].Uuid == Character.Uuid)
                            {
                                Is_Exict = true;
                                break;
                            }
                        }

                        if (!Is_Exict)
                        {
                            GattCharacteristic_List.Add(Character);
                        }


                    }
                }
            };

        }

        #endregion

        #region 设定Notify属性
        public void SetNotifyOpteron(GattCharacteristic gattCharacteristic)
        {
            // Flag test: any characteristic whose properties include Notify gets subscribed.
            if (gattCharacteristic.CharacteristicProperties.HasFlag(GattCharacteristicProperties.Notify))
            {
                CurrentNotifyCharacteristic = gattCharacteristic;
                // Plain protection level requests no encryption or authentication for this
                // characteristic's operations.
                CurrentNotifyCharacteristic.ProtectionLevel = GattProtectionLevel.Plain;
                CurrentNotifyCharacteristic.ValueChanged += Characteristic_ValueChanged;
                EnableNotifications(CurrentNotifyCharacteristic);
            }
            // Status handler is attached even when the characteristic has no Notify property.
            Connect();
        }

        #endregion

        #region 设定Write属性
        public void SetWriteOpteron(GattCharacteristic gattCharacteristic)
        {
            CurrentWriteCharacteristic = gattCharacteristic;
            // Selecting a write characteristic counts as success at once; no write is attempted
            // here.
            Set_Operate_Success[1] = true;

        }

        #endregion

        #region 连接设备
        /// <summary>
        /// 在特性选择完成后连接设置
        /// </summary>
        private void Connect()
        {
            // Adds the handler on each call, so calling SetNotifyOpteron more than once adds it
            // again.
            CurrentDevice.ConnectionStatusChanged += CurrentDevice_ConnectionStatusChanged;
        }

        /// <summary>
        /// 连接状态改变
        /// </summary>
        private void CurrentDevice_ConnectionStatusChanged(BluetoothLEDevice sender, object args)
        {
            if (sender.ConnectionStatus == BluetoothConnectionStatus.Disconnected)
            {

            }
            else
            {
            }
        }

        #endregion

        #region 订阅通知
        public void EnableNotifications(GattCharacteristic characteristic)
        {
            //WE WILL SEND 1 TO THE CONFIG DESCRIPTOR TO TELL THE PERIPHERAL DEVICE TO SEND US NOTIFICATION
            //INSTEAD OF US KEEPING A POLLING TIMER, THIS IS MORE EFFICIENT TO LET THE DEVICE SEND US DATA WHENEVER THE DEVICE WANTS TO INSTEAD OF US ASKING FOR IT!
            characteristic.WriteClientCharacteristicConfigurationDescriptorAsync(CHARACTERISTIC_NOTIFICATION_TYPE).Completed = (asyncInfo, asyncStatus) =>
            {
                if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                {

                    var result = asyncInfo.GetResults();

                    // Notify
                    if (result == GattCommunicationStatus.Success)
                    {
                        // Set_Operate_Success[0] becomes true only after the peripheral accepted
                        // the descriptor write.
                        Set_Operate_Success[0] = true;
                    }
                    // On Unreachable the same descriptor write is issued again, and again each
                    // time Unreachable comes back; other failures leave the flag false.
                    if (result == GattCommunicationStatus.Unreachable)
                    {

                        if (CurrentNotifyCharacteristic != null)
                        {
                            EnableNotifications(CurrentNotifyCharacteristic);
                        }

                    }
                }
            };

        }
        #endregion


        #region 耳机的匹配方法

        /// <summary>
        /// 通过字符串上匹配到设备 Android
        /// </summary>
        /// <param name="Id"></param>
        public void Matching(string Id)
        {
            // Resolves a device from its device Id string and passes the result, which may be
            // null, to Match_By_ID_Event.
            BluetoothLEDevice.FromIdAsync(Id).Completed = (asyncInfo, asyncStatus) =>
            {
                if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                {
                    BluetoothLEDevice device = asyncInfo.GetResults();
                    Match_By_ID_Event(device);

                }
            };


        }
        public delegate void Match_By_ID_HandlerEvent(BluetoothLEDevice Device);
        public event Match_By_ID_HandlerEvent Match_By_ID_Event;

        #endregion


        #region 数据接收

        private void Characteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            // Each incoming notification empties the three discovery lists; the device, service
            // and characteristic objects are not disposed here.
            if (DeviceList.Count > 0)
                DeviceList.Clear();

            if (GattCharacteristic_List.Count > 0)
                GattCharacteristic_List.Clear();

            if (GattLocalService_List.Count > 0)
                GattLocalService_List.Clear();

            byte[] bytes;
            // Copies the notified buffer into a new byte array; for example three bytes 0x01 0x02
            // 0x03 print as "READ 01 02 03 ".
            CryptographicBuffer.CopyToByteArray(args.CharacteristicValue, out bytes);
            Console.WriteLine("READ {0}", Console_Array(bytes));

            #region  OTA解析
            if (Receive_Handler_Event != null)
                Receive_Handler_Event(bytes);
            #endregion
        }

        #endregion


        #region 数组转字符串 调试用
        /// <summary>
        /// Builds a hex dump with two upper-case digits and a space per byte, e.g. {0x0A, 0xFF}
        /// gives "0A FF " with a trailing space; an empty array gives "".
        /// </summary>
        public static string Console_Array(byte[] BS)
        {
            string BS_str = "";

            for (int i = 0; i < BS.Length; i++)
            {
                BS_str += BS[i].ToString("X2") + " ";
            }
            return BS_str;
        }
        #endregion



        #region 发送文件

        /// <summary>
        /// 当前是否正在发送
        /// </summary>
        Boolean Is_Sending = false;
        /// <summary>
        /// 发送到蓝牙端
        /// </summary>
        public void Write(byte[] data)
        {

            // Queued first so a drain task that is already running also picks this item up.
            Separate_Send_Byte_List.Add(data);

            // A task that threw still ends as RanToCompletion because its body catches every
            // exception, so a later Write can start a new one.
            if ((Separate_Send_Byte_Task == null) || (Separate_Send_Byte_Task.Status == TaskStatus.RanToCompletion))
            {
                Separate_Send_Byte_Task = Task.Factory.StartNew(() =>
                 {
                     try
                     {

                         while (Separate_Send_Byte_List.Count > 0)
                         {
                             // 先添加的先发送
                             byte[] new_BS = Separate_Send_Byte_List[0];

                             // Items are taken from the front, so data goes out in the order Write
                             // received it.
                             Separate_Send_Byte_List.RemoveAt(0);

                             // The 3 subtracted bytes are the ATT write header, so each write
                             // carries at most MaxPduSize - 3 payload bytes; a null
                             // CurrentDeviceService throws here and the catch ends the loop.
                             if (new_BS.Length <= (CurrentDeviceService.Session.MaxPduSize - 3))
                             {
                                 Send_Byte_List.Add(new_BS);
                                 if (!Is_Sending)
                                 {
                                     byte[] data_temp = Send_Byte_List[0];
                                     Send_Byte_List.RemoveAt(0);
                                     Write_Min(data_temp);
                                 }
                             }
                             else
                             {

                                 // Example: MaxPduSize 23 gives send_count 20; a 45-byte array
                                 // gives count_num = ceil(45 / 20) = 3 chunks of 20, 20 and 5
                                 // bytes.
                                 int count_num = (int)System.Math.Ceiling(new_BS.Length * 1.0 / (CurrentDeviceService.Session.MaxPduSize - 3));
                                 int send_count = (int)(CurrentDeviceService.Session.MaxPduSize - 3);
                                 for (int i = 0; i < count_num; i++)
                                 {
                                     if (i != count_num - 1)
                                     {
                                         byte[] temp = new byte[send_count];
                                         Array.Copy(new_BS, send_count * i, temp, 0, send_count);
                                         Send_Byte_List.Add(temp);
                                     }
                                     else
                                     {
                                         // The last chunk takes whatever is left: 45 - 20 × 2 = 5
                                         // bytes in the example above.
                                         int count_last = (int)(new_BS.Length - send_count * i);
                                         byte[] temp = new byte[count_last];
                                         Array.Copy(new_BS, send_count * i, temp, 0, count_last);
                                         Send_Byte_List.Add(temp);
                                     }
                                 }
                                 // Starts the send chain only if none is running; a running chain
                                 // takes the new chunks from Send_Byte_List itself.
                                 if (!Is_Sending)
                                 {
                                     byte[] data_temp = Send_Byte_List[0];
                                     Send_Byte_List.RemoveAt(0);
                                     Write_Min(data_temp);
                                 }
                             }
                         }


                     }
                     catch (Exception)
                     {
                     }

                 });
            }

        }

        /// <summary>
        /// Sends one chunk as WriteWithoutResponse; its completion callback takes the next chunk
        /// from Send_Byte_List, so chunks go out one at a time until the list is empty. If
        /// CurrentWriteCharacteristic is null, nothing is sent and Is_Sending keeps its value.
        /// </summary>
        public void Write_Min(byte[] data)
        {
            // Write Device
            if (CurrentWriteCharacteristic != null)
            {
                Is_Sending = true;

                CurrentWriteCharacteristic.WriteValueWithResultAsync(CryptographicBuffer.CreateFromByteArray(data), GattWriteOption.WriteWithoutResponse).Completed = (asyncInfo, asyncStatus) =>
                {
                    // Is_Sending is set when the write is issued and stays true here.
                    Is_Sending = true;
                    if (asyncStatus == Windows.Foundation.AsyncStatus.Completed)
                    {
                        Console.WriteLine("Send Data {0}", Console_Array(data));
                        if (Send_Byte_List.Count > 0)
                        {
                            byte[] data_temp = Send_Byte_List[0];
                            Send_Byte_List.RemoveAt(0);
                            // A 50 ms pause after each successful write, before the next chunk
                            // goes out.
                            System.Threading.Thread.Sleep(50);
                            Write_Min(data_temp);
                        }
                        else
                        {
                            Is_Sending = false;
                        }

                    }
                    else if (asyncStatus == Windows.Foundation.AsyncStatus.Error)
                    {
                        Console.WriteLine("Error  {0}", Console_Array(data));
                        // A failed chunk is logged and dropped, and the chain goes on with the
                        // next chunk without the 50 ms pause.
                        if (Send_Byte_List.Count > 0)
                        {
                            byte[] data_temp = Send_Byte_List[0];
                            Send_Byte_List.RemoveAt(0);
                            Write_Min(data_temp);
                        }
                        else
                        {
                            Is_Sending = false;
                        }
                    }

                };
            }

        }
        #endregion


        #region 断开连接
        /// <summary>
        /// 断开连接
        /// </summary>
        public void Disconnect()
        {
            // Disposes the service before the device that owns it, then nulls both so later calls
            // see no connection.
            if (CurrentDeviceService != null)
            {
                CurrentDeviceService.Dispose();
                CurrentDeviceService = null;
            }



            if (CurrentDevice != null)
            {
                CurrentDevice.Dispose();
                CurrentDevice = null;
            }

            // The characteristic objects belong to the disposed service, so only the references
            // are dropped.
            CurrentWriteCharacteristic = null;
            CurrentNotifyCharacteristic = null;
        }
        #endregion
    }
}
