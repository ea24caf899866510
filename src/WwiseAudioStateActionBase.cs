/*
 * Base for PlayMaker audio actions. Injection supplies the audio and vehicle services and
 * subscribes OnServiceReady to vehicle readiness, which caches the main vehicle's model and
 * dynamics for subclasses.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using TellaDor.Services.Audio;
using VehicleDynamics;
using Zenject;


public class WwiseAudioStateActionBase : FsmStateAction
{
    protected IGlobalAudioService _globalAudioService;
    protected IVehicleService _vehicleService;
    protected GameObject _model3D;
    protected IVehicle _vehicle;

    [Inject]
    void Construct(IGlobalAudioService globalAudioService, IVehicleService vehicleService)
    {
        _globalAudioService = globalAudioService;
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnServiceReady);
    }

    /// <summary>
    /// Does nothing on null, and clears the caller's field through ref so its later null checks
    /// start a fresh event.
    /// </summary>
    protected void StopEvent(ref PlayingAudioId audioId)
    {
        if (audioId == null)
            return;

        _globalAudioService.StopEvent(audioId);

        audioId = null;
    }

    /// <summary>
    /// Overrides must call this first, since they read _vehicle.
    /// </summary>
    protected virtual void OnServiceReady()
    {
        _model3D = _vehicleService.MainVehicle.Model3D;
        _vehicle = _vehicleService.MainVehicle.Dynamics;
    }
}
