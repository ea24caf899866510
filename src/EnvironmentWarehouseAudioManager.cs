/*
 * Starts the Amb1_On ambience event once, when the manager is initialised.
 */
using TellaDor.Services.Audio.Managers;
using static TellaDor.Services.Audio.AudioConstants;

public class EnvironmentWarehouseAudioManager : BaseAudioManager
{
    protected override void InitManager()
    {
        PlayEvent(Event.Amb1_On);
    }
}
