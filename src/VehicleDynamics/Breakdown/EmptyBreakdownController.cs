/*
 * A breakdown controller type that declares no faults.
 */
namespace VehicleDynamics.Breakdown
{

    public class EmptyBreakdownController : BaseBreakdownController
    {
        
    }
}
