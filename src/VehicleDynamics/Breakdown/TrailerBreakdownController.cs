/*
 * A trailer's breakdown controller, which carries only a door fault.
 */
using UnityEngine;

namespace VehicleDynamics.Breakdown
{
    public class TrailerBreakdownController : BaseBreakdownController
    {
        [SerializeField]
        private DoorBroken doorBroken;
    }
}
