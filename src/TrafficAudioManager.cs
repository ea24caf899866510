/*
 * Drives the engine loop and optional siren of one traffic vehicle through the global audio
 * service. InitManager finds the JALTALORTrafficAI among the parents, fills the shared static maps
 * once and registers the instance in a static list. UpdateManager starts any missing sounds,
 * converts the vehicle speed to an RPM parameter and picks a velocity switch. One static input
 * subscription toggles the sirens of all registered instances. The FinalizeManager of any instance
 * resets all shared static state.
 */
using TellaDor.Services.Audio.Managers;
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services.Audio;
using static TellaDor.Services.Audio.AudioConstants;
using System.Linq;

[RequireComponent(typeof(AkGameObj))]
public class TrafficAudioManager : BaseAudioManager
{
    public enum SirenTypes { None, Ambulance, Police, Fire };
    public enum TrafficType { None, Car, Van, Moto, Byke, Bus, Train };

    static Dictionary<SirenTypes, AudioGroupID> sirenToAudio = new Dictionary<SirenTypes, AudioGroupID>();
    static Dictionary<TrafficType, AudioID> typeToAudio = new Dictionary<TrafficType, AudioID>();
    static bool dicInitialized = false;
    /// <summary>
    /// Every initialised instance adds itself here. The static siren toggle reads this list.
    /// </summary>
    static List<TrafficAudioManager> trafficAudioManagers = new List<TrafficAudioManager>();

    private PlayingAudioId trafficSound = null;
    private PlayingAudioId sirenSound = null;
    private JALTALORTrafficAI trafficData;
    [Zenject.Inject] private TellaDor.Services.IInputService inputService;

    [SerializeField]
    private SirenTypes sirenType;
    [SerializeField]
    private TrafficType trafficType;
    private bool sirenAllowed = true;
    /// <summary>
    /// Keeps a single Honk_Traffic subscription across all instances. FinalizeManager resets it, so
    /// the next InitManager subscribes again.
    /// </summary>
    static bool isSubscribed = false;
    private float rpm = 0f;
    private float carSpeed;

    /// <summary>
    /// Five speed bands in km/h. Band k spans Min_Vel[k] to Max_Vel[k] and maps linearly onto
    /// Min_RPMs[k] to Max_RPMs[k].
    /// </summary>
    int[] Min_RPMs = new int[] { 1500, 1750, 2000, 2250, 2500 };
    int[] Max_RPMs = new int[] { 2000, 2250, 2500, 2750, 3000 };
    int[] Min_Vel = new int[] { 0, 30, 60, 90, 120 };
    int[] Max_Vel = new int[] { 30, 60, 90, 120, 200 };

    public bool SirenAllowed 
    {
        get => sirenAllowed;
        set 
        {
            // Turning the siren off plays Siren_Off and drops the handle, so PlaySound starts
            // Siren_On again once the siren is allowed.
            if (!value)
            {
                globalAudioService?.PlayEvent(Event.Siren_Off, gameObject);
                sirenSound = null;
            }
            sirenAllowed = value;
        }
    }

    public SirenTypes SirenType
    {
        get => sirenType;
        set => sirenType = value;
    }

    protected override void InitManager()
    {
        FindTrafficData();
        InitDicts();
        globalAudioService.SetSwitch(Switch.Velocity_Entities_Idle, gameObject);

        if (!isSubscribed)
        {
            inputService.SubscribeButtonPressed(OnEmergencySirenToggle, InputID.Honk_Traffic);
            isSubscribed = true;
        }
        trafficAudioManagers.Add(this);
    }

    void FindTrafficData()
    {
        trafficData = GetComponentInParent<JALTALORTrafficAI>();
    }

    void PlaySound()
    {
        // The maps are empty after any FinalizeManager, so this guard keeps the lookups below from
        // throwing until an InitManager refills them.
        if(!dicInitialized)
        {
            return;
        }
        if (ObjectUtil.IsNull(trafficSound))
        {
            globalAudioService.SetSwitch(Switch.Velocity_Entities_Idle, gameObject);
            // Train maps to Event.None in typeToAudio, so a Train instance plays no engine loop.
            trafficSound = globalAudioService.PlayEvent(typeToAudio[trafficType], gameObject);
        }
        // The siren starts only for a type other than None, with no handle held and while it is
        // allowed. The switch selects the siren variant before the event starts.
        if(sirenType != SirenTypes.None && ObjectUtil.IsNull(sirenSound) && SirenAllowed)
        {
            globalAudioService.SetSwitch(sirenToAudio[sirenType], gameObject);
            sirenSound = globalAudioService.PlayEvent(Event.Siren_On, gameObject);
        }
    }

    protected override void UpdateManager()
    {
        if (trafficData == null)
        {
            FindTrafficData();
            return;
        }
        
        PlaySound();

        float carSpeedKilos = trafficData.CarSpeed * VehicleDynamics.Utils.MeterPerSecond2KilometerPerHour;
        // For example, 45 km/h gives k = 1. A speed of 200 km/h or more matches no branch, so k
        // stays 0.
        int k = 0;
        if (carSpeedKilos < 30)
            k = 0;
        else if (carSpeedKilos < 60)
            k = 1;
        else if (carSpeedKilos < 90)
            k = 2;
        else if (carSpeedKilos < 120)
            k = 3;
        else if (carSpeedKilos < 200)
            k = 4;

        // For example, at 45 km/h: 1750 + (15 * 500) / 30 = 2000 rpm.
        rpm = (Min_RPMs[k] + (((carSpeedKilos - Min_Vel[k]) * (Max_RPMs[k] - Min_RPMs[k])) / (Max_Vel[k] - Min_Vel[k])));
        globalAudioService.SetValue(Parameters.RPM_Entities, rpm, gameObject);

        // These thresholds use the raw CarSpeed, not the km/h figure: below 1 is idle, up to 11 is
        // low, up to 22 is mid, and above 22 is high.
        if (trafficData.CarSpeed < 1)
        {
            SetSwitch(Switch.Velocity_Entities_Idle, gameObject);
        }
        else if (trafficData.CarSpeed <= 11)
        {
            SetSwitch(Switch.Velocity_Entities_Low, gameObject);
        }
        else if (trafficData.CarSpeed <= 22)
        {
            SetSwitch(Switch.Velocity_Entities_Mid, gameObject);   
        }    
        else if (trafficData.CarSpeed > 22)
        {
            SetSwitch(Switch.Velocity_Entities_High, gameObject);
        }          
        carSpeed = trafficData.CarSpeed;
    }

    void OnDisable()
    {
        StopEvent(ref trafficSound);
        StopEvent(ref sirenSound);
    }

    protected override void FinalizeManager()
    {
        // Resets the static state shared by every instance, not just this one. Other instances
        // make no sound until an InitManager rebuilds the maps.
        dicInitialized = false;
        sirenToAudio.Clear();
        typeToAudio.Clear();
        inputService.UnsubscribeButtonPressed(OnEmergencySirenToggle, InputID.Honk_Traffic);
        trafficAudioManagers.Clear();
        isSubscribed = false;
    }

    void InitDicts()
    {
        if (dicInitialized)
        {
            return;
        }
        sirenToAudio.Clear();
        typeToAudio.Clear();
        sirenToAudio.Add(SirenTypes.Ambulance, Switch.Sirens_Ambulance);
        sirenToAudio.Add(SirenTypes.Fire, Switch.Sirens_Fire);
        sirenToAudio.Add(SirenTypes.Police, Switch.Sirens_Police);
        sirenToAudio.Add(SirenTypes.None, Switch.None_);

        typeToAudio.Add(TrafficType.Bus, Event.Bus_Entities);
        typeToAudio.Add(TrafficType.Byke, Event.Byke_Entities);
        typeToAudio.Add(TrafficType.Car, Event.Car_Entities);
        typeToAudio.Add(TrafficType.Moto, Event.Moto_Entities);
        typeToAudio.Add(TrafficType.Van, Event.Van_Entities);
        typeToAudio.Add(TrafficType.None, Event.None);
        typeToAudio.Add(TrafficType.Train, Event.None);
        dicInitialized = true;
    }

    private static void OnEmergencySirenToggle(InputEventData inputEventData)
    {
        // Only active instances with a siren type take part. If any of them has its siren allowed,
        // all are turned off; otherwise each one is flipped, which turns them all on.
        List<TrafficAudioManager> turnedOnSirens = trafficAudioManagers.Where(el => el.gameObject.activeSelf && el.SirenType != SirenTypes.None)
            .ToList();
        if (turnedOnSirens.Any(el => el.SirenAllowed))
        {
            turnedOnSirens.ForEach(el => el.SirenAllowed = false);
        }
        else
        {
            turnedOnSirens.ForEach(el => el.SirenAllowed = !el.SirenAllowed);
        }
    }
}
