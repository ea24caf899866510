using System.Net;
using System.Net.Sockets;

/// <summary>
/// Utilidades relacionadas con networking IP.
/// </summary>
public static class NetUtils
{
    /// <summary>
    /// Obtiene la dirección IP de la máquina actual en la red.
    /// </summary>
    /// <returns>La dirección IP local en formato string.</returns>
    public static string GetLocalIPAddress()
    {
        // Returns the first IPv4 address and skips IPv6. A DNS failure throws SocketException.
        var host = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                return ip.ToString();
            }
        }
        // This is the literal text "localhost", not an address that was looked up.
        return "localhost";
    }
}
