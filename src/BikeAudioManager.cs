/*
 * Keeps one bike engine loop running on this GameObject. InitManager and every UpdateManager call
 * start it whenever no handle is held, and OnDisable or FinalizeManager stop it.
 */
using TellaDor.Services.Audio.Managers;
using TellaDor.Services;
using TellaDor.Services.Audio;
using static TellaDor.Services.Audio.AudioConstants;

public class BikeAudioManager : BaseAudioManager
{
    struct SpeedInfo
    {
        public int speed;
        public float rpm;
        public AudioGroupID audio;
    }

    private PlayingAudioId trafficSound = null;

    protected override void InitManager()
    {
        CheckAudio();
    }

    void CheckAudio()
    {
        // Before the event starts, the low-velocity switch and an RPM of 300 are set, so the loop
        // always begins in that state.
        if (ObjectUtil.IsNull(trafficSound))
        {
            SetSwitch(Switch.Velocity_Entities_Low, gameObject);
            SetValue(Parameters.RPM_Entities, 300f, gameObject);
            trafficSound = PlayEvent(Event.Byke_Entities, gameObject);
        }
    }

    protected override void UpdateManager()
    {
        CheckAudio();
    }

    void OnDisable()
    {
        StopEvent(ref trafficSound);
    }

    protected override void FinalizeManager()
    {
        StopEvent(ref trafficSound);
    }

}
