using System;

namespace Library_For_All
{
    /// <summary>
    /// Plain holder for one device's details as parsed from a scan reply; MAC_BS starts as six zero
    /// bytes and Name as an empty string.
    /// </summary>
    public class Device_Base_Class
    {
        public string IP;
        public string Port;
        public byte[] Info_BS;

        public int Appid = 0;
        public int Devid = 0;

        public bool IS_Get_Name = false;
        public byte[] MAC_BS = new byte[6];
        public String Name = "";

        public Device_Base_Class()
        {

        }
    }
}
