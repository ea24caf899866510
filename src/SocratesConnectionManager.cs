/*
 * Connection manager that creates one socratesSOAP client on the first Call and keeps it,
 * reporting errors under the SOCRATES group code.
 */
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using SMKsocratesCOMDLL;

public class SocratesConnectionManager : IConnectionManager
{
    private socratesSOAP socrates;

    public string Call(string request)
    {
        if (socrates == null)
            socrates = new socratesSOAP();

        return string.Empty;
    }

    public string GetGroupErrorCode()
    {
        return REMOTE_FAILURE_COD.SOCRATES.ToString();
    }
}
