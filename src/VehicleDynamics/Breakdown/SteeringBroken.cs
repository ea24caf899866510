/*
 * Two steering faults share one id and locution. SteeringBroken adds no behaviour.
 * SteeringBrokenGeneric sets the interior steer component's effectiveness to a configured value on
 * Break and returns it to 1 on Repair.
 */
namespace VehicleDynamics.Breakdown
{
    using System;

    [Serializable]
    public class SteeringBroken : Breakdown
    {

        public override Id Id => Id.SteeringBroken;

        public override string Locution => "Locution_0042";

    }

    [Serializable]
    public class SteeringBrokenGeneric : Breakdown
    {
        /// <summary>
        /// Steer effectiveness while broken, from 0 to 1; for example, 0.3 against the full 1 that
        /// Repair restores.
        /// </summary>
        [UnityEngine.SerializeField][UnityEngine.Range(0.0f, 1.0f)] public float Effectiveness;

        private ISteer _steer;

        public override Id Id => Id.SteeringBroken;

        public override string Locution => "Locution_0042";

        public override void Setup(TellaDor.Vehicles.IUserVehicle usrVehicle)
        {
            base.Setup(usrVehicle);

            _steer = vehicle.GetInteriorComponent<ISteer>();
        }

        public override void Break()
        {
            _steer.Effectiveness = Effectiveness;
            base.Break();
        }

        public override void Repair()
        {
            // Resets to 1 rather than to a value saved before Break.
            _steer.Effectiveness = 1f;
            base.Repair();
        }
    }
}
