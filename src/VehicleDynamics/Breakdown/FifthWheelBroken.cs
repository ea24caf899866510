/*
 * Sets the fifth wheel's state to false while broken and back to true at repair.
 */
using System;
using UnityEngine;
using TellaDor.Vehicles;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [Serializable]
    public class FifthWheelBroken : Breakdown
    {
        public override Id Id => Id.FifthWheelBroken;
        public override string Locution => "Locution_0053";
        
        private IFifthWheel fifthWheel;

        public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            
            // Only a MotorVehicle keeps the fault enabled; the lookup below still runs for other
            // vehicles.
            if (!(userVehicle is MotorVehicle))
            {
                enabled = false;
            }
            fifthWheel = vehicle.GetInteriorComponent<IFifthWheel>();
        }

        public override void Break()
        {
            fifthWheel.SetState(false);
            base.Break();
        }

        public override void Repair()
        {
            // Not guarded, so a repair sets the state to true and raises OnRepair even when the
            // fault was not broken.
            fifthWheel.SetState(true);
            base.Repair();
        }
    }
}
