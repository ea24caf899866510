/*
 * PlayMaker state action for engine audio. On entry it plays the ignition event named by
 * IgniteAudioId; each update it writes speed to the Velocity parameter and RPM to the Rpm
 * parameter, and starts or stops a reverse sound. On exit it stops and clears all held events. The
 * engine, gearbox and static info are fetched after the vehicle becomes ready, and updates are
 * skipped until the vehicle service reports ready.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.Audio;
using VehicleDynamics;


public class EngineAudioStateAction : WwiseAudioStateActionBase
{
    public FsmString IgniteAudioId;
    public FsmString ReverseAudioId;
    public FsmInt ReverseGear;

    IStaticInfo _staticInfo;
    IGearbox _gearboxController;
    IEngine _engine;

    PlayingAudioId _ignitionPlayingAudio;
    PlayingAudioId _enginePlayingAudio;
    PlayingAudioId _backwardsPlayingAudio;

    public override void OnEnter()
    {
        // Skips playing again while an ignition event is still held; OnExit clears it, so the next
        // entry plays it again.
        if (_ignitionPlayingAudio == null)
            _ignitionPlayingAudio = _globalAudioService.PlayEvent(IgniteAudioId.Value, _model3D);
    }

    public override void OnUpdate()
    {
        if (!_vehicleService.IsServiceReady)
            return;

        // Absolute speed in km/h is rescaled by MathUtils.Scale from 0..MaxSpeed onto 0..1, and
        // RPM from 0..MaxRpm onto 0..1.
        _globalAudioService.SetValue(AudioConstants.Parameters.Velocity, MathUtils.Scale(UnityEngine.Mathf.Abs(_vehicle.VehicleRigidbody.SpeedInKilometersPerHour()), 0, _staticInfo.MaxSpeed, 0, 1));
        _globalAudioService.SetValue(AudioConstants.Parameters.Rpm, MathUtils.Scale(_engine.Rpm(), 0, _engine.MaxRpm, 0, 1));

        // && binds tighter than ||, so this reads as an automatic gearbox in R, or a manual one in
        // a negative gear.
        if (_gearboxController.IsAutomatic() && _gearboxController.GetAutomaticMode() == GearboxAutomaticGear.R || (_gearboxController.IsManual() && _gearboxController.Gear() < 0))
        {
            // Started once per reversing period; the null check stops it from restarting every
            // frame.
            if (ObjectUtil.IsNull(_backwardsPlayingAudio) && ReverseAudioId != null)
                _backwardsPlayingAudio = _globalAudioService.PlayEvent(ReverseAudioId.Value, _vehicleService.MainVehicle.Model3D);
        }
        else
            StopEvent(ref _backwardsPlayingAudio);
    }

    protected override void OnServiceReady()
    {
        base.OnServiceReady();

        // The base call comes first because it sets the _vehicle read here.
        _engine = _vehicle.GetInteriorComponent<IEngine>();
        _gearboxController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
        _staticInfo = _vehicle.GetInteriorComponent<IStaticInfo>();
    }

    public override void OnExit()
    {
        StopEvent(ref _backwardsPlayingAudio);
        StopEvent(ref _enginePlayingAudio);
        StopEvent(ref _ignitionPlayingAudio);
    }
}
