namespace TellaDor.Services.Network.Messages
{
    /// <summary>
    /// Handler of a received network message, already deserialized.
    /// </summary>
    public delegate void NetMessageDelegate<T>(T message) where T : BaseNetMessage;
}
