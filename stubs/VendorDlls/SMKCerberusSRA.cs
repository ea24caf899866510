// Stand-in for the SMKCerberusSRA licence client: its licence server is unreachable here, so every check is refused.
using System.Net;

namespace SMKCerberusSRA.Net
{
    public class Cerberus
    {
        public string checkSim(string request) => throw new WebException("Licence server unreachable", WebExceptionStatus.ConnectFailure);
        public string getHWID() => throw new WebException("Licence server unreachable", WebExceptionStatus.ConnectFailure);
        public string getSerialNumber() => throw new WebException("Licence server unreachable", WebExceptionStatus.ConnectFailure);
    }
}
