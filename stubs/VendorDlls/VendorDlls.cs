// Stand-in for the vendor web-service and licence DLLs (Socrates, ProSimulador, Dynadvert, SystemCheck): the training centre's Socrates server answers (SocratesServer.cs), every other server is unreachable and the licence check always refuses.
using System;
using System.Net;

namespace SMKsocratesCOMDLL
{
    public class socratesSOAP
    {
        // The training centre's server answers on a later frame, as a reply over the network comes.
        public void sendSOAPMessage(string request, Action<string> onResponse) => SocratesServer.Send(request, onResponse);
        public string sendSOAPMessage(string request) => throw new WebException("Socrates server unreachable", WebExceptionStatus.ConnectFailure);
    }
}

namespace ProSimuladorDLL
{
    public class proSimSOAP
    {
        public string sendSOAPMessage(string request) => throw new WebException("ProSimulador server unreachable", WebExceptionStatus.ConnectFailure);
    }
}

namespace DynadvertDLL
{
    public class Dynadvert
    {
        public string sendSoapMessage(string request) => throw new WebException("Dynadvert server unreachable", WebExceptionStatus.ConnectFailure);
    }
}

namespace SystemCheckDLL
{
    public struct authStruct
    {
        public int result;
        public string message;
    }

    public class SystemCheck
    {
        private static authStruct Refused() => new authStruct { result = 1, message = "Licence refused: the licence server cannot be reached" };
        public authStruct Authorize(int model, int memorySize) => Refused();
    }
}
