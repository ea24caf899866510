/*
 * Tracks cones seen by a sight sensor and raises ConeCollision when the user vehicle touches one.
 * Each Update walks the detected stimuli, subscribes to the trigger events of a cone's
 * RigidBodyObservable once it is within maxDistance and unsubscribes once it moves beyond; the
 * trigger handlers then keep a list of touching objects. Init must run before Update because it
 * creates both collections and stores the stimulus sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [System.Serializable]
    public class ConeSensor : SensorBase
    {
        [Range(0.1f, 20f)] public float maxDistance;
        
        /// <summary>
        /// Maps each cone's GameObject to the observable whose trigger events are subscribed, so a
        /// cone is subscribed at most once.
        /// </summary>
        private Dictionary<GameObject, RigidBodyObservable> _coneObservables;
        private List<GameObject> _coneInContact;

        /// <summary>
        /// Scratch reference reused for each stimulus in CheckEntities.
        /// </summary>
        private RigidBodyObservable rigidbodyObservable;

        /// <summary>
        /// True while at least one user-vehicle collider has entered a tracked cone's trigger and
        /// not yet left it.
        /// </summary>
        [HideInInspector] public bool ConeDetected => _coneInContact.Count > 0;
        
        public event System.Action ConeCollision;
        
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            _coneObservables = new  Dictionary<GameObject, RigidBodyObservable>();
            _coneInContact = new List<GameObject>();
            EntitiesDetected = entitiesDetected;
        }
        
        public override void Update()
        {
            if (!enabled) return;

            CheckEntities();
        }

        public override void FinalizeInScene()
        {
            // When enabled, empties and releases both collections.
            if (!enabled) return;
            
            _coneObservables.Clear();
            _coneObservables = null;
            _coneInContact.Clear();
            _coneInContact = null;
        }
        
        private void CheckEntities()
        {
            foreach (var sightStimulus in EntitiesDetected)
            {
                // The observable may sit on the stimulus object or any of its parents; the
                // dictionary is keyed by the object that holds it.
                rigidbodyObservable = ((Transform)sightStimulus.Source).gameObject.GetComponentInParent<RigidBodyObservable>();
                
                if (ObjectUtil.IsNull(rigidbodyObservable)) continue;
                if (ObjectUtil.IsNull(sightStimulus.multiTag)) continue;
                if (!sightStimulus.multiTag.Tags.Contains(Tags.Cone)) continue;
                
                // Example: with maxDistance 5, a cone reading minDistance 4 is subscribed, and
                // once it reads 6 it is unsubscribed and removed from the dictionary.
                if (sightStimulus.minDistance <= maxDistance)
                {
                    if (!_coneObservables.Keys.Contains(rigidbodyObservable.gameObject))
                    {
                        AddObservable(rigidbodyObservable.gameObject, rigidbodyObservable);
                    }
                }
                else if (_coneObservables.Keys.Contains(rigidbodyObservable.gameObject))
                {
                    RemoveObservable(rigidbodyObservable.gameObject, _coneObservables[rigidbodyObservable.gameObject]);
                }
            }
        }

        private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= ConeInContact;
                rigidbodyObservable.OnTriggerExitObserver -= ConeOutContact;
            }
            _coneObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += ConeInContact;
                rigidbodyObservable.OnTriggerExitObserver += ConeOutContact;
            }
            _coneObservables.Add(go, rigidbodyObservable);
        }
        
        
        private void ConeOutContact(Collider col, GameObject self)
        {
            if(_coneInContact.Contains(col.gameObject))
            {
                _coneInContact.Remove(col.gameObject);
            }
        }


        private void ConeInContact(Collider col, GameObject self)
        {
            // Only solid colliders on the P_UserVehicle layer count, and a collider already in the
            // list is ignored, so ConeCollision fires once per entry rather than on each repeated
            // enter.
            if (!col.isTrigger && col.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle") && !_coneInContact.Contains(col.gameObject))
            {
                if (ObjectUtil.IsNotNull(ConeCollision))
                {
                    ConeCollision.Invoke();
                }

                _coneInContact.Add(col.gameObject);
            }
        }
    }
}
