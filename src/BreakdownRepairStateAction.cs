/*
 * Sends the inherited event when a listed breakdown is repaired rather than when it occurs.
 */
using VehicleDynamics.Breakdown;

public class BreakdownRepairStateAction : BreakdownEventStateAction
{
    public override void OnEnter()
    {
        _breakdownController.OnRepaired += HandleBreakdown;
    }

    public override void OnExit()
    {
        _breakdownController.OnRepaired -= HandleBreakdown;
    }
}
