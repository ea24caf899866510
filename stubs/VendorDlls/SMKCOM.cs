// Stand-in for the SMKCOM logging library: it sends error logs to the vendor's log server, which is unreachable here, so nothing is sent.
namespace SMKCOM
{
    public static class LOG
    {
        public static void sendLog(string serialNumber, string hwid, string title, string message, string timeStamp, string tag, bool sendNow)
        {
        }
    }
}
