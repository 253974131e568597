/*
 * Specialises the Bluetooth manager for a device identified by 16-bit UUID values: service 0xAE30
 * with write characteristic 0xAE01 and notify characteristic 0xAE02. The constructor chains the
 * base class events, so Start_Connect leads to service discovery, then selection of the matching
 * service, then characteristic discovery, and finally selection of the notify and write
 * characteristics. If a needed item is not found, Disconnect is called; when both characteristics
 * are found, Connect_Handler_Event is raised with this object.
 */
using System;
using System.Collections.Generic;
using Windows.Devices.Bluetooth;
using Windows.Devices.Enumeration;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Storage.Streams;
using Windows.Security.Cryptography;

namespace Library_For_All
{
    public class BlueToothManager_API : BlueToothManager
    {

        public event Connect_HandlerEvent Connect_Handler_Event;

        /// <summary>
        /// Compared against the first group of each 128-bit UUID, so only the 16-bit short value
        /// matters.
        /// </summary>
        public int UUID_Service_Value = 0xAE30;
        public int UUID_Write_Characteristic_Value = 0xAE01;
        public int UUID_Notify_Characteristic_Value = 0xAE02;

        public BlueToothManager_API()
        {
            // Handlers run on the base class's background tasks, once services and characteristics
            // have been collected.
            Service_Over_Event += new BlueToothManager.ServiceChangedEvent(Get_Current_Service_by_uuid);
            GattCharacteristic_Over_Event += new BlueToothManager.GattCharacteristicChangedEvent(Get_Current_Characteristic_by_uuid);
        }

        /// <summary>
        /// 开始连接设备
        /// </summary>
        /// <param name="Device"></param>
        public void Start_Connect(BluetoothLEDevice Device)
        {
            Start_Get_Service(Device);
        }

        /// <summary>
        /// 筛选出需要连接的服务
        /// </summary>
        /// <param name="Services"></param>
        private void Get_Current_Service_by_uuid(List<GattDeviceService> Services)
        {

            bool Has_Find = false;

            for (int i = 0; i < Services.Count; i++)
            {
                // A Guid string such as "0000ae30-0000-1000-8000-00805f9b34fb" yields "0000ae30",
                // which parses as hex to 0xAE30.
                int uuid = int.Parse((Services[i].Uuid.ToString().Split('-')[0]), System.Globalization.NumberStyles.HexNumber);

                if (uuid == UUID_Service_Value)
                {
                    // Sets CurrentDeviceService, which Write later needs for its chunk size,
                    // before characteristic discovery starts.
                    CurrentDeviceService = Services[i];
                    Start_Get_Characteristic(CurrentDeviceService);
                    Has_Find = true;
                    break;
                }
            }
            if (!Has_Find)
            {
                Disconnect();
            }

        }

        /// <summary>
        /// 筛选出需要连接的Characteristic
        /// </summary>
        /// <param name="Characteristics"></param>
        private void Get_Current_Characteristic_by_uuid(List<GattCharacteristic> Characteristics)
        {
            bool Has_Notify = false;
            bool Has_Write = false;
            for (int i = 0; i < Characteristics.Count; i++)
            {
                int uuid = int.Parse((Characteristics[i].Uuid.ToString().Split('-')[0]), System.Globalization.NumberStyles.HexNumber);

                // One characteristic could match both checks; each is tested separately, and later
                // matches replace earlier ones.
                if (uuid == UUID_Notify_Characteristic_Value)
                {
                    Has_Notify = true;
                    SetNotifyOpteron(Characteristics[i]);

                }
                if (uuid == UUID_Write_Characteristic_Value)
                {
                    Has_Write = true;
                    SetWriteOpteron(Characteristics[i]);
                }
            }

            // Disconnect when either characteristic is missing; the event below fires only when
            // both were found.
            if (!Has_Notify || !Has_Write)
            {
                Disconnect();
            }

            if (Has_Write && Has_Notify)
            {
                if (Connect_Handler_Event != null)
                    Connect_Handler_Event(this);
            }

        }
        #region 发送/接收
        public delegate void Connect_HandlerEvent(Object Sender);
        #endregion


    }

}
