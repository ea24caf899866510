namespace TellaDor.Services
{
    /// <summary>
    /// Handle of one client message handler registered with the network message service: the
    /// message type it handles and the number the service gave it. Pass it back to unregister
    /// that handler alone.
    /// </summary>
    public class NetworkMessageID
    {
        public NetworkMessageID(NetMessageType type, int id)
        {
            Type = type;
            Id = id;
        }

        public NetMessageType Type { get; private set; }

        public int Id { get; private set; }

        public override string ToString()
        {
            return Type + "#" + Id;
        }
    }
}
