/*
 * PlayMaker action that polls the main vehicle's ignition controller on every update and sends the
 * FSM event assigned to the current key state. The controller is fetched once the vehicle service
 * reports readiness; until then updates do nothing.
 */
using HutongGames.PlayMaker;
using VehicleDynamics;
using Zenject;

public class IgnitionStateAction : FsmStateAction
{
    private IVehicleService _vehicleService;
    private IIgnitionController _ignitionController;

    public FsmEvent Off = null;
    public FsmEvent Drive = null;
    public FsmEvent Ignite = null;
    public FsmEvent On = null;

    [Inject]
    private void Construct(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(HandleOnVehicleReady);
    }

    public override void OnUpdate()
    {
        if (_ignitionController == null)
        {
            return;
        }
        // This runs on every update while the state is active, so an event can be sent repeatedly;
        // an unassigned event is skipped, and its key state causes no transition.
        if (_ignitionController.KeyStatus == IgnitionState.Off && null != Off)
        {
            Fsm.Event(Off);
        }
        if (_ignitionController.KeyStatus == IgnitionState.Drive && null != Drive)
        {
            Fsm.Event(Drive);
        }
        if (_ignitionController.KeyStatus == IgnitionState.Ignite && null != Ignite)
        {
            Fsm.Event(Ignite);
        }
        if (_ignitionController.KeyStatus == IgnitionState.On && null != On)
        {
            Fsm.Event(On);
        }
    }

    private void HandleOnVehicleReady()
    {
        _ignitionController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IIgnitionController>();
    }
}
