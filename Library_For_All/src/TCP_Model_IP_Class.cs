namespace Library_For_All
{
    /// <summary>
    /// 广播搜索到的设备：IP、Appid、Devid、Name 同 Device_Base_Class，MAC 为 "AA-BB-CC-DD-EE-FF"
    /// </summary>
    public class TCP_Model_IP_Class : Device_Base_Class
    {
        public string LAN_MAC;
    }
}
