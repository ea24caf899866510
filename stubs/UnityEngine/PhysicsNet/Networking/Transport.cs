// Stand-in for UNet's transport layer: a remote client's connection carries its framed messages over a TCP socket, discovery over UDP broadcasts; every socket is polled on the main thread each frame.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace UnityEngine.Networking
{
    public partial class NetworkConnection
    {
        /// <summary>
        /// How long a send may wait on a peer that takes nothing in before the link counts as lost.
        /// </summary>
        internal const int SendTimeoutMs = 5000;

        internal Socket socket;
        byte[] received = new byte[4096];
        int receivedCount;

        bool SocketSend(byte[] bytes, int numBytes)
        {
            try
            {
                socket.Send(bytes, 0, numBytes, SocketFlags.None);
                return true;
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                // A message may be cut: the link ends here, and the next poll hears it lost.
                lastError = NetworkError.Timeout;
                try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
                return false;
            }
        }

        /// <summary>
        /// Reads what the socket holds and dispatches each whole message (a 2-byte size, a 2-byte type, the payload, as
        /// NetworkWriter frames it); a partial message waits for the rest. False once the other end closed the link.
        /// </summary>
        internal bool PollSocket()
        {
            try
            {
                while (socket != null && socket.Poll(0, SelectMode.SelectRead))
                {
                    int available = socket.Available;
                    if (available == 0) return false;
                    if (received.Length < receivedCount + available) Array.Resize(ref received, Math.Max(received.Length * 2, receivedCount + available));
                    receivedCount += socket.Receive(received, receivedCount, available, SocketFlags.None);
                    int whole = 0;
                    while (receivedCount - whole >= 4)
                    {
                        int size = received[whole] | (received[whole + 1] << 8);
                        if (receivedCount - whole < 4 + size) break;
                        whole += 4 + size;
                    }
                    byte[] messages = new byte[whole];
                    Buffer.BlockCopy(received, 0, messages, 0, whole);
                    Buffer.BlockCopy(received, whole, received, 0, receivedCount - whole);
                    receivedCount -= whole;
                    TransportReceive(messages, whole, Channels.DefaultReliable);
                }
                return true;
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
                return false;
            }
        }

        /// <summary>
        /// A link that broke or that the other end closed: the connection closes and its own side hears Disconnect.
        /// </summary>
        internal void PollOrLose()
        {
            if (PollSocket() || !isConnected) return;
            Closed();
            InvokeHandlerNoData(MsgType.Disconnect);
        }

        internal void CloseSocket()
        {
            if (socket == null) return;
            try { socket.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
            socket.Close();
            socket = null;
        }

        /// <summary>
        /// An address by name or number, IPv4 first (the server listens on IPv4).
        /// </summary>
        internal static IPAddress Resolve(string host)
        {
            IPAddress address;
            if (IPAddress.TryParse(host, out address)) return address;
            IPAddress[] all = Dns.GetHostAddresses(host);
            foreach (IPAddress a in all) if (a.AddressFamily == AddressFamily.InterNetwork) return a;
            return all[0];
        }
    }

    public partial class NetworkClient
    {
        /// <summary>
        /// How long a connect waits for an answer before it ends as a timeout (UNet's default connect timeout).
        /// </summary>
        const int ConnectTimeoutMs = 2000;

        Socket connecting;
        readonly Stopwatch connectClock = new Stopwatch();

        /// <summary>
        /// Starts the connect; the frames after it finish it (Connect) or end it (Disconnect: Timeout where nothing
        /// answers, DNSFailure for a name that does not resolve).
        /// </summary>
        void ConnectSocket(NetworkConnection conn, string serverIp, int serverPort)
        {
            IPAddress address;
            try
            {
                address = NetworkConnection.Resolve(serverIp);
            }
            catch (Exception e) when (e is SocketException || e is ArgumentException)
            {
                conn.lastError = NetworkError.DNSFailure;
                connectFailed = true;
                return;
            }
            connecting = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp) { NoDelay = true, Blocking = false };
            connectClock.Restart();
            try { connecting.Connect(address, serverPort); }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.WouldBlock || e.SocketErrorCode == SocketError.InProgress) { }
            catch (SocketException) { connectClock.Reset(); }
        }

        void PollSocket()
        {
            if (connecting != null) PollConnect();
            else if (connection != null && connection.socket != null) connection.PollOrLose();
        }

        /// <summary>
        /// A connect that the other end refused, or that found no answer in time, fails (a stopped clock: refused at once).
        /// </summary>
        void PollConnect()
        {
            Socket s = connecting;
            bool failed = !connectClock.IsRunning || s.Poll(0, SelectMode.SelectError);
            bool answered = failed || s.Poll(0, SelectMode.SelectWrite);
            if (!answered && connectClock.ElapsedMilliseconds <= ConnectTimeoutMs) return;
            bool connected = answered && !failed && (int)s.GetSocketOption(SocketOptionLevel.Socket, SocketOptionName.Error) == 0;
            connecting = null;
            if (!connected)
            {
                s.Close();
                connection.lastError = NetworkError.Timeout;
                connection.InvokeHandlerNoData(MsgType.Disconnect);
                return;
            }
            s.Blocking = true;
            s.SendTimeout = NetworkConnection.SendTimeoutMs;
            connection.socket = s;
            connection.isConnected = true;
            connection.InvokeHandlerNoData(MsgType.Connect);
        }

        /// <summary>
        /// Drops a connect still under way and closes the client's socket.
        /// </summary>
        void CloseSockets()
        {
            if (connecting != null) connecting.Close();
            connecting = null;
            if (connection != null) connection.CloseSocket();
        }
    }

    public sealed partial class NetworkServer
    {
        static Socket listener;

        /// <summary>
        /// Listens for remote clients on the port, on the given address or on every address of this machine.
        /// </summary>
        static bool OpenListener(string ipAddress, int port)
        {
            CloseListener();
            Socket s = null;
            try
            {
                IPAddress address = string.IsNullOrEmpty(ipAddress) ? IPAddress.Any : NetworkConnection.Resolve(ipAddress);
                s = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                s.Bind(new IPEndPoint(address, port));
                s.Listen(16);
                listener = s;
                return true;
            }
            catch (Exception e) when (e is SocketException || e is ArgumentException)
            {
                if (s != null) s.Close();
                Debug.LogError("NetworkServer could not listen on " + (ipAddress ?? "any address") + ":" + port + ": " + e.Message);
                return false;
            }
        }

        static void CloseListener()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        /// <summary>
        /// Each frame: takes the clients that connected (each a connection with the next free id, heard as Connect) and
        /// reads every remote connection.
        /// </summary>
        static void Pump()
        {
            while (listener != null && listener.Poll(0, SelectMode.SelectRead))
            {
                Socket s;
                try { s = listener.Accept(); }
                catch (SocketException) { break; }
                s.NoDelay = true;
                s.SendTimeout = NetworkConnection.SendTimeoutMs;
                NetworkConnection conn = new NetworkConnection { fallbackHandlers = handlers, socket = s, isConnected = true };
                Add(conn, ((IPEndPoint)s.RemoteEndPoint).Address.ToString(), 1);
                conn.InvokeHandlerNoData(MsgType.Connect);
            }
            foreach (NetworkConnection c in conns.ToArray())
                if (c != null && c.socket != null) c.PollOrLose();
        }
    }

    public partial class NetworkDiscovery
    {
        Socket socket;

        /// <summary>
        /// Where a broadcast goes: the broadcast address of each IPv4 network of this machine (its loopback's among them).
        /// </summary>
        static List<IPAddress> BroadcastAddresses()
        {
            List<IPAddress> all = new List<IPAddress>();
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                foreach (UnicastIPAddressInformation u in ni.GetIPProperties().UnicastAddresses)
                {
                    if (u.Address.AddressFamily != AddressFamily.InterNetwork || u.IPv4Mask == null) continue;
                    byte[] a = u.Address.GetAddressBytes(), mask = u.IPv4Mask.GetAddressBytes();
                    for (int i = 0; i < a.Length; i++) a[i] |= (byte)~mask[i];
                    IPAddress broadcast = new IPAddress(a);
                    if (!all.Contains(broadcast)) all.Add(broadcast);
                }
            return all;
        }

        bool OpenSocket(bool listen)
        {
            Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp) { EnableBroadcast = true };
            try
            {
                if (listen)
                {
                    s.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                    s.Bind(new IPEndPoint(IPAddress.Any, broadcastPort));
                }
            }
            catch (SocketException e)
            {
                s.Close();
                Debug.LogError("NetworkDiscovery could not listen on port " + broadcastPort + ": " + e.Message);
                return false;
            }
            socket = s;
            return true;
        }

        void CloseSocket()
        {
            if (socket != null) socket.Close();
            socket = null;
        }

        /// <summary>
        /// One announcement: the key, version and subversion (four bytes each), then broadcastData as UTF-16.
        /// </summary>
        void Broadcast()
        {
            byte[] data = System.Text.Encoding.Unicode.GetBytes(broadcastData);
            byte[] packet = new byte[12 + data.Length];
            BitConverter.GetBytes(broadcastKey).CopyTo(packet, 0);
            BitConverter.GetBytes(broadcastVersion).CopyTo(packet, 4);
            BitConverter.GetBytes(broadcastSubVersion).CopyTo(packet, 8);
            data.CopyTo(packet, 12);
            foreach (IPAddress address in BroadcastAddresses())
            {
                try { socket.SendTo(packet, new IPEndPoint(address, broadcastPort)); }
                catch (SocketException) { }
            }
        }

        /// <summary>
        /// Takes the announcements that arrived; those of another key or version are ignored.
        /// </summary>
        void Receive()
        {
            byte[] packet = new byte[4096];
            while (socket != null && socket.Available > 0)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n = socket.ReceiveFrom(packet, ref from);
                if (n < 12 || BitConverter.ToInt32(packet, 0) != broadcastKey || BitConverter.ToInt32(packet, 4) != broadcastVersion
                    || BitConverter.ToInt32(packet, 8) != broadcastSubVersion) continue;
                string address = "::ffff:" + ((IPEndPoint)from).Address;
                byte[] data = new byte[n - 12];
                Array.Copy(packet, 12, data, 0, data.Length);
                broadcastsReceived[address] = new NetworkBroadcastResult { serverAddress = address, broadcastData = data };
                try { OnReceivedBroadcast(address, System.Text.Encoding.Unicode.GetString(data)); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
