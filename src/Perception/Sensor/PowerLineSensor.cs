/*
 * Keeps a list of solid, non-player colliders touching power lines seen by a sight sensor. Each
 * Update subscribes to the trigger events of any newly seen stimulus tagged PowerLine, with no
 * distance check; contact events then add or remove colliders, and PowerLineDetected reports
 * whether any remain. Init must run before Update.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [System.Serializable]
    public class PowerLineSensor : SensorBase
    {
        [Range(0.1f, 20f)] public float maxDistance;
        
        private Dictionary<GameObject, RigidBodyObservable> _powerLineObservables;
        private List<GameObject> _powerLineInContact;

        [HideInInspector] public bool PowerLineDetected => _powerLineInContact.Count > 0;
        
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        /// <summary>
        /// Holds the GameObject of the last stimulus visited by CheckEntities; the exit handler
        /// reads it.
        /// </summary>
        private GameObject stimulusGO;

        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            _powerLineObservables = new  Dictionary<GameObject, RigidBodyObservable>();
            _powerLineInContact = new List<GameObject>();
            EntitiesDetected = entitiesDetected;
        }
        
        public override void Update()
        {
            if (!enabled) return;

            CheckEntities();
        }

        public override void FinalizeInScene()
        {
            if (!enabled) return;
            
            // When enabled, empties the observer dictionary and drops the contact list.
            _powerLineObservables.Clear();
            _powerLineInContact = null;
            _powerLineObservables.Clear();
            _powerLineInContact = null;
        }
        
        private void CheckEntities()
        {
            foreach (var sightStimulus in EntitiesDetected)
            {
                stimulusGO = ((Transform)sightStimulus.Source).gameObject;
                bool hasTag = ObjectUtil.IsNotNull(sightStimulus.multiTag) && sightStimulus.multiTag.Tags.Contains(Tags.PowerLine);
                bool containsKey = _powerLineObservables.Keys.Contains(stimulusGO);
                if (hasTag && !containsKey)
                {
                    // The observable is taken from the stimulus object itself; a null one is still
                    // recorded so the object is not examined again.
                    RigidBodyObservable rigidbodyObservable = stimulusGO.GetComponent<RigidBodyObservable>();
                    AddObservable(stimulusGO, rigidbodyObservable);
                }
            }
        }

        private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= PowerLineInContact;
                rigidbodyObservable.OnTriggerExitObserver -= PowerLineOutContact;
            }
            _powerLineObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += PowerLineInContact;
                rigidbodyObservable.OnTriggerExitObserver += PowerLineOutContact;
            }
            _powerLineObservables.Add(go, rigidbodyObservable);
        }
        
        private void PowerLineOutContact(Collider col, GameObject self)
        {
            // The exit handler unsubscribes the entry for stimulusGO, which is the last stimulus
            // of the latest pass and not necessarily the object whose trigger fired; once removed,
            // a still-tagged stimulus is subscribed again on the next pass.
            bool isPowerline = _powerLineObservables.Keys.Contains(stimulusGO);
            if(_powerLineInContact.Contains(col.gameObject))
            {
                _powerLineInContact.Remove(col.gameObject);
            }

            if (isPowerline)
            {
                RemoveObservable(stimulusGO, _powerLineObservables[stimulusGO]);
            }
        }

        private void PowerLineInContact(Collider col, GameObject self)
        {
            // Any non-trigger collider not tagged Player counts; it is added without checking for
            // an earlier entry.
            if(!col.CompareTag("Player") && !col.isTrigger)
            {
                _powerLineInContact.Add(col.gameObject);
            }
        }
    }
}
