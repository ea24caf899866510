namespace VehicleDynamics.ComponentBasedModel
{
    using UnityEngine;

    /// <summary>
    /// The vehicle's fixed data: its top speed, the one the vehicle computes from its engine and gearing, and the
    /// inspector's infraction limits (a speed limit of 0 is none) and the factors of the motion system's signals.
    /// </summary>
    public class StaticInfoComponent : BaseVehicleComponent, IStaticInfo
    {
        [SerializeField] private Vector3 maxAccelerationInfractionThreshold;
        [SerializeField] private int maxSpeedInfractionLimit;
        [SerializeField] private float selfAlignmentTorqueFactor = 1f;
        [SerializeField] private float accelerationMSFactor = 1f;

        public Vector3 MaxAccelerationInfractionThreshold => maxAccelerationInfractionThreshold;

        public float MaxSpeed { get; private set; }

        public int MaxSpeedInfractionLimit => maxSpeedInfractionLimit;

        public float SelfAlignmentTorqueFactor { get => selfAlignmentTorqueFactor; set => selfAlignmentTorqueFactor = value; }

        public float AccelerationMSFactor { get => accelerationMSFactor; set => accelerationMSFactor = value; }

        public override void InjectDependencies(IContainer container)
        {
            MaxSpeed = container.GetVehicleComponent<Vehicle>().MaxSpeedInKilometersPerHour();
        }
    }
}
