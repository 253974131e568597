// Stand-in for the maker's CommLibrary cloud link (not served here): it is never connected.
namespace CommLibrary
{
    public class NetCilent
    {
        public static NetCilent netCilent = new NetCilent();

        public bool isConnected()
        {
            return false;
        }

        public void disConnect()
        {
        }

        public void disConnect_TCPCC()
        {
        }
    }
}
