namespace Library_For_All
{
    /// <summary>
    /// 广播搜索到的设备
    /// </summary>
    public class TCP_Model_IP_Class
    {
        public string IP { get; set; }
        public string LAN_MAC { get; set; }
        public string Name { get; set; }
        public int Appid { get; set; }
        public int Devid { get; set; }
    }
}
