namespace VehicleDynamics.ComponentBasedModel
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Reads the vehicle body's velocity each physics step and its acceleration in the vehicle's frame; an acceleration
    /// above the threshold is a collision: it raises OnHighAcceleration with its magnitude and joins the collisions' average.
    /// </summary>
    public class AccelerometerComponent : BaseVehicleComponent, IAccelerometer
    {
        /// <summary>
        /// In m/s²: 2 g, above what driving gives.
        /// </summary>
        [SerializeField] private float highAccelerationThreshold = 19.6f;

        private VehiclePhysics.VehicleBase _vehicleBase;
        private bool _sampled;
        private bool _spawning;
        private int _collisions;

        public event Action<float> OnHighAcceleration;
        public Vector3 Velocity { get; private set; }
        public Vector3 Acceleration { get; private set; }
        public float CollisionAccelerationMagnitude { get; private set; }
        public float CollisionAccelerationAverage { get; private set; }

        public override void InjectDependencies(IContainer container)
        {
            _vehicleBase = container.GetVehicleComponent<Vehicle>().VehicleBase;
        }

        /// <summary>
        /// A spawn moves the body at once: the steps until it is done are not sampled.
        /// </summary>
        public override void OnStartSpawn()
        {
            _spawning = true;
            _sampled = false;
        }

        public override void OnFinishSpawn()
        {
            _spawning = false;
        }

        public override void OnFixedUpdate()
        {
            if (_vehicleBase == null || !_vehicleBase.initialized || _spawning)
            {
                return;
            }

            Vector3 velocity = _vehicleBase.cachedRigidbody.velocity;
            Acceleration = _sampled ? _vehicleBase.cachedTransform.InverseTransformDirection((velocity - Velocity) / Time.deltaTime) : Vector3.zero;
            Velocity = velocity;
            _sampled = true;
            float magnitude = Acceleration.magnitude;
            if (magnitude > highAccelerationThreshold)
            {
                CollisionAccelerationMagnitude = magnitude;
                _collisions++;
                CollisionAccelerationAverage += (magnitude - CollisionAccelerationAverage) / _collisions;
                OnHighAcceleration?.Invoke(magnitude);
            }
        }
    }
}
