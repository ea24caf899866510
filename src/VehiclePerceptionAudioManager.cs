/*
 * Plays the blind-spot sensor sound on the main vehicle's model. It sounds while the perception
 * controller reports an entity in a blind spot and the driver holds that same side's blind-spot
 * button. UpdateManager polls both sides each frame. The alreadyPlaying flag makes the on event
 * fire once per episode and the off event once when neither side applies any more. FinalizeManager
 * plays the off event in every case and drops the controller.
 */
using Perception;
using TellaDor.Services;
using TellaDor.Services.Audio.Managers;
using VehicleDynamics;
using Zenject;
using static TellaDor.Services.Audio.AudioConstants;

public class VehiclePerceptionAudioManager : BaseAudioManager
{
    [Inject] private IVehicleService vehicleService;
    [Inject] private IInputService inputService;
    
    private IVehiclePerceptionController perception;
    private bool alreadyPlaying;

    protected override void InitManager()
    {
        // The controller is read once, so the main vehicle must already exist when the manager
        // initialises.
        perception = vehicleService.MainVehicle.PerceptionController;
    }

    protected override void FinalizeManager()
    {
        StopBlind();
        perception = null;
    }

    protected override void UpdateManager()
    {
        if (ShouldPlayBlindLeft() || ShouldPlayBlindRight())
        {
            if (!alreadyPlaying)
            { 
                PlayBlind();
            }
        }

        if (!ShouldPlayBlindLeft() && !ShouldPlayBlindRight() && alreadyPlaying)
        {
            StopBlind();
        }
    }

    private bool ShouldPlayBlindRight()
    {
        return perception.IsEntityInBlindSpotOnTheRight && inputService.GetButton(InputID.Blind_Right_Holding);
    }

    private bool ShouldPlayBlindLeft()
    {
        return perception.IsEntityInBlindSpotOnTheLeft && inputService.GetButton(InputID.Blind_Left_Holding);
    }

    private void PlayBlind()
    {
        alreadyPlaying = true;
        PlayEvent(Event.Blind_Sensor_On, vehicleService.MainVehicle.Model3D);
    }

    private void StopBlind()
    {
        alreadyPlaying = false;
        PlayEvent(Event.Blind_Sensor_Off, vehicleService.MainVehicle.Model3D);
    }
}
