using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    /// <summary>
    /// Follows the bus stops in the vehicle's bus stop trigger: reports each stop when it is
    /// detected, when it comes within nearbyDistance, when the vehicle enters its area and when it
    /// is lost; the next stop is the closest one ahead of the vehicle.
    /// </summary>
    [Serializable]
    public class BusStopSensor : SensorBase
    {
        [Range(1f, 100f)] public float nearbyDistance = 25f;

        public event Action<BusStopPassengersDescriptor> OnBusStopNearby;
        public event Action<BusStopPassengersDescriptor> OnBusStopDetected;
        public event Action<BusStopPassengersDescriptor> OnBusStopMissing;
        public event Action<BusStopPassengersDescriptor> OnBusStopEnter;

        private readonly Dictionary<BusStopPassengersDescriptor, RigidBodyObservable> _detected = new Dictionary<BusStopPassengersDescriptor, RigidBodyObservable>();
        private readonly HashSet<BusStopPassengersDescriptor> _nearby = new HashSet<BusStopPassengersDescriptor>();
        private IVehicleService _vehicleService;
        private IEnumerable<BusStopStimulus> BusStops { get; set; }

        public bool BusStopDetected => _detected.Count > 0;

        public void Init(IEnumerable<BusStopStimulus> busStops, IVehicleService vehicleService)
        {
            BusStops = busStops;
            _vehicleService = vehicleService;
        }

        public override void Update()
        {
            if (!enabled || BusStops == null) return;

            // Holds the stops reported this frame. Any detected stop missing from it is lost after
            // the loop.
            var seen = new HashSet<BusStopPassengersDescriptor>();
            foreach (var stimulus in BusStops)
            {
                var busStop = stimulus.busStop;
                if (ObjectUtil.IsNull(busStop)) continue;
                seen.Add(busStop);

                // Detection fires once per stop until that stop is lost. A stop that drops out and
                // comes back is detected and reported again.
                if (!_detected.ContainsKey(busStop))
                {
                    Detect(busStop);
                }

                if (stimulus.distance <= nearbyDistance)
                {
                    // HashSet.Add is true only on entering the nearby range, so OnBusStopNearby
                    // fires once per approach. Leaving the range below re-arms it.
                    if (_nearby.Add(busStop))
                        OnBusStopNearby?.Invoke(busStop);
                }
                else
                {
                    _nearby.Remove(busStop);
                }
            }

            // ToList copies the matches first, because Lose removes them from _detected.
            foreach (var busStop in _detected.Keys.Where(b => !seen.Contains(b)).ToList())
            {
                Lose(busStop);
            }
        }

        private void Detect(BusStopPassengersDescriptor busStop)
        {
            // A stop without a collider or observable is still tracked, with a null observable. It
            // is detected, nearby and lost as usual but never raises OnBusStopEnter.
            RigidBodyObservable observable = ObjectUtil.IsNotNull(busStop.busStopCollider)
                ? busStop.busStopCollider.GetComponent<RigidBodyObservable>()
                : null;
            if (ObjectUtil.IsNotNull(observable))
                observable.OnTriggerEnterObserver += BusStopAreaEnter;
            _detected.Add(busStop, observable);
            OnBusStopDetected?.Invoke(busStop);
        }

        private void Lose(BusStopPassengersDescriptor busStop)
        {
            var observable = _detected[busStop];
            if (ObjectUtil.IsNotNull(observable))
                observable.OnTriggerEnterObserver -= BusStopAreaEnter;
            _detected.Remove(busStop);
            _nearby.Remove(busStop);
            OnBusStopMissing?.Invoke(busStop);
        }

        private void BusStopAreaEnter(Collider col, GameObject self)
        {
            // Only solid colliders on the P_UserVehicle layer count as the vehicle entering the
            // stop area.
            if (col.isTrigger || col.gameObject.layer != LayerMask.NameToLayer("P_UserVehicle")) return;
            // Maps the trigger object back to its descriptor by scanning the detected stops.
            // Triggers of stops no longer detected find nothing.
            var busStop = _detected.Keys.FirstOrDefault(b => ObjectUtil.IsNotNull(b.busStopCollider) && b.busStopCollider.gameObject == self);
            if (busStop != null)
                OnBusStopEnter?.Invoke(busStop);
        }

        /// <summary>
        /// The closest detected stop in front of the vehicle, or null.
        /// </summary>
        public BusStopPassengersDescriptor GetNextBusStop()
        {
            BusStopPassengersDescriptor next = null;
            float best = float.MaxValue;
            foreach (var stimulus in BusStops ?? Enumerable.Empty<BusStopStimulus>())
            {
                if (ObjectUtil.IsNull(stimulus.busStop) || stimulus.AwareBy == null) continue;
                Vector3 toStop = stimulus.Position - stimulus.AwareBy.Position;
                // A negative dot product means the stop lies behind the vehicle. With forward
                // (0,0,1), an offset of (0,0,-5) gives -5 and is skipped, while (3,0,4) gives 4
                // and is kept even though it is off to the side.
                if (Vector3.Dot(toStop, stimulus.AwareBy.Forward) < 0f) continue;
                // Ranked by the stimulus's own distance, not by the length of toStop.
                if (stimulus.distance < best)
                {
                    best = stimulus.distance;
                    next = stimulus.busStop;
                }
            }
            return next;
        }

        public override void FinalizeInScene()
        {
            // Unsubscribes without raising OnBusStopMissing. BusStops stays set, so an enabled
            // sensor detects the visible stops again on its next Update.
            foreach (var busStop in _detected.Keys.ToList())
            {
                var observable = _detected[busStop];
                if (ObjectUtil.IsNotNull(observable))
                    observable.OnTriggerEnterObserver -= BusStopAreaEnter;
            }
            _detected.Clear();
            _nearby.Clear();
        }
    }
}
