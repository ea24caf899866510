/*
 * Plays shooting and glass sounds while the main vehicle has the ShotOnArmored breakdown.
 * InitManager registers a vehicle-ready callback, which stores the breakdown controller and
 * attaches FireAudio and StopAudio to its broken-down and repaired events. Both handlers ignore
 * other breakdown ids and drive the two AudioSources together.
 */
using UnityEngine;
using TellaDor.Services.Audio.Managers;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

public class ShotOnArmoredAudioManager : BaseAudioManager
{
    public AudioSource _audioSourceShooting;
    public AudioSource _audioSourceGlass;

    [Inject]
    private IVehicleService vehicleService;

    private IBreakdownController breakdownController;

    protected override void InitManager()
    {
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    public void OnVehicleReady()
    {
        breakdownController = vehicleService.MainVehicle.BreakdownController;
        breakdownController.OnBrokendown += FireAudio;
        breakdownController.OnRepaired += StopAudio;
    }

    private void StopAudio(Breakdown breakdown)
    {
        if (breakdown.Id == Id.ShotOnArmored)
        {
            _audioSourceShooting.Stop();
            _audioSourceGlass.Stop();    
        }
    }

    private void FireAudio(Breakdown breakdown)
    {
        if (breakdown.Id == Id.ShotOnArmored)
        {
            _audioSourceShooting.Play();
            _audioSourceGlass.Play();    
        }
    }

    protected override void FinalizeManager()
    {
        // Detaches from the controller stored in OnVehicleReady, which is the only place
        // breakdownController is set.
        breakdownController.OnBrokendown -= FireAudio;
        breakdownController.OnRepaired -= StopAudio;
    }
}
