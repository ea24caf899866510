/*
 * Stops the engine by blocking its fuel flow while broken, and unblocks the flow at repair.
 */
using System;
using UnityEngine;
using TellaDor.Vehicles;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class EngineFailureGeneric : Breakdown
    {
        /// <summary>
        /// Shares Id.EngineFailure with EngineFailure, so both cannot be enabled in one controller.
        /// </summary>
        public override Id Id => Id.EngineFailure;
        public override string Locution => "Locution_0050";

        [Range(0f, 5f)]
        [SerializeField]
        private float _breakdownRestoreTime;
        private IEngine _engine;

        public override void Setup(IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);
            _engine = vehicle.GetInteriorComponent<IEngine>();
        }

        public override void Break()
        {
            // Blocked before base.Break, so listeners to OnBreakDown see the engine already
            // starved.
            _engine.BlockFuelFlow(true);
            base.Break();
        }

        public override void Repair()
        {
            _engine.BlockFuelFlow(false);
            base.Repair();
        }
    }
}
