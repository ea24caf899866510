using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    /// <summary>
    /// Watches escape lanes (emergency braking areas) in sight: raises OnVehicleDecelerating(true)
    /// when the user vehicle enters one and (false) when it leaves the last one.
    /// </summary>
    [Serializable]
    public class BrakingAreaSensor : SensorBase
    {
        [Range(0.1f, 50f)] public float maxDistance = 20f;

        private Dictionary<GameObject, RigidBodyObservable> _areaObservables;
        private List<GameObject> _areasInContact;
        private IVehicleService _vehicleService;

        public event Action<bool> OnVehicleDecelerating;

        public bool InBrakingArea => _areasInContact != null && _areasInContact.Count > 0;

        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<SightStimulus> entitiesDetected, IVehicleService vehicleService)
        {
            _areaObservables = new Dictionary<GameObject, RigidBodyObservable>();
            _areasInContact = new List<GameObject>();
            _vehicleService = vehicleService;
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
            // Init creates the collections and FinalizeInScene nulls _areaObservables, so Update
            // does nothing before Init or after cleanup.
            if (!enabled || _areaObservables == null) return;

            foreach (var stimulus in EntitiesDetected)
            {
                if (ObjectUtil.IsNull(stimulus.multiTag) || !stimulus.multiTag.Tags.Contains(Tags.EscapeLane)) continue;
                // Source must be a Transform. The area is the RigidBodyObservable on that object
                // or on one of its parents.
                var observable = ((Transform)stimulus.Source).gameObject.GetComponentInParent<RigidBodyObservable>();
                if (ObjectUtil.IsNull(observable)) continue;

                // The area's GameObject is the key, so each area is subscribed at most once. It is
                // subscribed when first seen within maxDistance and unsubscribed when seen beyond
                // it.
                bool known = _areaObservables.Keys.Contains(observable.gameObject);
                if (stimulus.minDistance <= maxDistance && !known)
                {
                    observable.OnTriggerEnterObserver += AreaInContact;
                    observable.OnTriggerExitObserver += AreaOutContact;
                    _areaObservables.Add(observable.gameObject, observable);
                }
                else if (stimulus.minDistance > maxDistance && known)
                {
                    RemoveObservable(observable.gameObject);
                }
            }
        }

        private void RemoveObservable(GameObject go)
        {
            // The handlers are removed before the entry is dropped, so the area's triggers stop
            // calling this sensor once it is no longer tracked.
            var observable = _areaObservables[go];
            if (ObjectUtil.IsNotNull(observable))
            {
                observable.OnTriggerEnterObserver -= AreaInContact;
                observable.OnTriggerExitObserver -= AreaOutContact;
            }
            _areaObservables.Remove(go);
        }

        private bool IsUserVehicle(Collider col)
        {
            return !col.isTrigger && col.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle");
        }

        private void AreaInContact(Collider col, GameObject self)
        {
            // A second enter from an area already counted is ignored. OnVehicleDecelerating(true)
            // fires only when the count goes from 0 to 1.
            if (!IsUserVehicle(col) || _areasInContact.Contains(self)) return;
            _areasInContact.Add(self);
            if (_areasInContact.Count == 1)
                OnVehicleDecelerating?.Invoke(true);
        }

        private void AreaOutContact(Collider col, GameObject self)
        {
            // Remove returns false for an area never counted, so an unmatched exit neither changes
            // the count nor raises the event.
            if (!IsUserVehicle(col) || !_areasInContact.Remove(self)) return;
            if (_areasInContact.Count == 0)
                OnVehicleDecelerating?.Invoke(false);
        }

        public override void FinalizeInScene()
        {
            if (_areaObservables == null) return;
            // ToList takes a copy of the keys, because RemoveObservable deletes from the
            // dictionary being walked.
            foreach (var go in _areaObservables.Keys.ToList())
            {
                RemoveObservable(go);
            }
            // After this, Update returns early until Init is called again.
            _areaObservables = null;
            _areasInContact.Clear();
        }
    }
}
