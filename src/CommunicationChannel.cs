/// <summary>
/// Channels of the network manager that the sync behaviours send their commands and RPCs on;
/// Input is the first configured channel (reliable and sequenced).
/// </summary>
public enum CommunicationChannel
{
    Input = 0
}
