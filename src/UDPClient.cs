/*
 * Provides two independent UDP uses. A listener receives datagrams on a port as ASCII text and
 * raises OnMessageReceived for each one, re-arming the asynchronous receive after each. Sending is
 * done either one-shot through SendMessage or through a socket and endpoint prepared by
 * InitSendParams and reused by SendMessageBinary. Receive callbacks run on a thread-pool thread,
 * so handlers are called off Unity's main thread.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;

public class UDPClient
{
    private UdpClient client;
    /// <summary>
    /// Only used to build the endpoint handed to EndReceive, which overwrites it with the sender's
    /// address.
    /// </summary>
    private int listenerPort;
    private IPEndPoint newEndPoint;
    private Socket socket;

    public event Action<string> OnMessageReceived;

    public void StartListener(int port)
    {
        listenerPort = port;
        // Binding the port throws SocketException if it is already in use.
        client = new UdpClient(port);
        client.BeginReceive(Receive, null);
    }

    public void Close()
    {
        client.Close();
    }

    void Receive(IAsyncResult ar)
    {
        // After Close the callback can still fire, the pending receive aborted; it returns here without re-arming the receive.
        if (client?.Client == null) return;

        IPEndPoint ip = new IPEndPoint(IPAddress.Any, listenerPort);
        byte[] bytes;
        try
        {
            bytes = client.EndReceive(ar, ref ip);
        }
        catch (Exception e) when (e is ObjectDisposedException || e is SocketException s && s.SocketErrorCode == SocketError.OperationAborted)
        {
            return;
        }
        // ASCII decoding turns any byte above 127 into '?'.
        string message = Encoding.ASCII.GetString(bytes, 0, bytes.Length);
        if (OnMessageReceived != null)
            OnMessageReceived(message);

        // Re-armed only after the handlers return, so an exception from a handler stops further
        // receiving.
        client.BeginReceive(Receive, null);
    }

    public void SendMessage(string message, string ip, int port)
    {
        // Opens a new socket for every call and closes it once sent. For repeated sends, use
        // InitSendParams and SendMessageBinary instead.
        Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
        byte[] msg = Encoding.ASCII.GetBytes(message);

        // IPAddress.Parse needs a literal address and throws FormatException for host names or bad
        // text.
        IPEndPoint newEndPoint = new IPEndPoint(IPAddress.Parse(ip), port);
        sock.SendTo(msg, newEndPoint);
        sock.Close();
    }

    /// <summary>
    /// Must be called before SendMessageBinary, which uses both fields set here.
    /// </summary>
    public void InitSendParams(string address, int port)
    {
        newEndPoint = new IPEndPoint(IPAddress.Parse(address), port);
        // Close only closes the listening client; this socket stays open.
        socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
    }

    public void SendMessageBinary(byte[] bytesToSend)
    {
        socket.SendTo(bytesToSend, newEndPoint);
    }
}
