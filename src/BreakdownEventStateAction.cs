/*
 * PlayMaker state action that sends a chosen FSM event when the main vehicle's breakdown
 * controller reports a breakdown whose Id is in BreakdownsToCheck. Zenject injection subscribes to
 * vehicle readiness, and that callback caches the controller. OnEnter attaches the handler and
 * OnExit removes it, so only breakdowns raised while the state is active are seen.
 */
using HutongGames.PlayMaker;
using System.Linq;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;

public class BreakdownEventStateAction : FsmStateAction
{
    public Id[] BreakdownsToCheck;
    public FsmEvent BreakdownEvent;

    protected IVehicleService _vehicleService;
    protected IBreakdownController _breakdownController;
    
    [Inject]
    private void Construct(IVehicleService vehicleService)
    {
        _vehicleService = vehicleService;
        // The controller is only available once the vehicle is ready; a state entered before
        // then listens to no breakdowns.
        _vehicleService.SubscribeVehicleReady(HandleVehicleReady);
    }
    
    public override void OnEnter()
    {
        if (_breakdownController != null)
        {
            _breakdownController.OnBrokendown += HandleBreakdown;
        }
    }

    public override void OnExit()
    {
        if (_breakdownController != null)
        {
            _breakdownController.OnBrokendown -= HandleBreakdown;
        }
    }

    protected void HandleBreakdown(Breakdown breakdown)
    {
        // The check is a linear search over the array; an empty list never matches, so the event
        // is never sent.
        if (BreakdownsToCheck.Contains(breakdown.Id))
        {
            Fsm.Event(BreakdownEvent);
        }
    }
    
    private void HandleVehicleReady()
    {
        _breakdownController = _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IBreakdownController>();
    }
}
