/*
 * Sends requests through one proSimSOAP client, created on the first Call and reused after that,
 * and reports errors under the PROSIMULADOR group code.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using ProSimuladorDLL;

public class ProsimuladorConnectionManager : IConnectionManager
{
    private proSimSOAP prosimulador;

    public string Call(string request)
    {
        if (prosimulador == null) prosimulador = new proSimSOAP();
        
        return prosimulador.sendSOAPMessage(request);
    }

    public string GetGroupErrorCode()
    {
        return REMOTE_FAILURE_COD.PROSIMULADOR.ToString();
    }
}
