/*
 * Tracks whether the vehicle is touching a railway. Each enabled Update scans sight stimuli; for
 * every railway-tagged object not yet tracked, it records the object and subscribes to the trigger
 * events of its RigidBodyObservable. Qualifying enter events set the flag. Qualifying exit events
 * clear it and unsubscribe that object, so a later scan can track it again. Init must run first,
 * because it creates the dictionary that Update and FinalizeInScene use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Debug = UnityEngine.Debug;

namespace Perception.Sensor
{
    [Serializable]
    public class RailwaySensor : SensorBase
    {
        [Range(.1f, 20f)] public float maxDistance;

        /// <summary>
        /// Maps each tracked railway object to its observable, which may be null; a present key
        /// stops the object from being subscribed twice.
        /// </summary>
        private Dictionary<GameObject, RigidBodyObservable> _railwayObservables;
        private bool _inARailway;

        [HideInInspector]
        public bool RailwayDetected => _inARailway;

        private IEnumerable<Stimulus.SightStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<Stimulus.SightStimulus> entitiesDetected)
        {
            _railwayObservables = new Dictionary<GameObject, RigidBodyObservable>();
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
            if (!enabled) return;
            CheckEntities();
        }

        public override void FinalizeInScene()
        {
            // Forgets every tracked object without touching their event subscriptions; it requires
            // Init to have created the dictionary.
            _railwayObservables.Clear();
        }

        private void CheckEntities()
        {
            foreach (var stimulus in EntitiesDetected)
            {
                // Source must be a Transform, because the as-cast gives null otherwise and reading
                // gameObject from null throws.
                GameObject stimulusGO = (stimulus.Source as Transform).gameObject;
                bool isCorrectTag = ObjectUtil.IsNotNull(stimulus.multiTag) &&
                                    stimulus.multiTag.Tags.Contains(Tags.Railway);
                bool hasObservable = _railwayObservables.Keys.Contains(stimulusGO);

                if (!isCorrectTag || hasObservable) continue;

                var rigidBodyObservable = stimulusGO.GetComponent<RigidBodyObservable>();
                // Objects without a RigidBodyObservable are still recorded with a null value, so
                // they are skipped from then on and never raise events.
                AddObservable(stimulusGO, rigidBodyObservable);
            }
        }

        private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= PowerLineInContact;
                rigidbodyObservable.OnTriggerExitObserver -= PowerLineOutContact;
            }

            _railwayObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += PowerLineInContact;
                rigidbodyObservable.OnTriggerExitObserver += PowerLineOutContact;
            }

            _railwayObservables.Add(go, rigidbodyObservable);
        }

        private void PowerLineOutContact(Collider col, GameObject self)
        {
            // Like the enter, only a non-player, non-trigger collider counts.
            if (col.CompareTag("Player") || col.isTrigger) return;

            bool hasObservable = _railwayObservables.Keys.Contains(self);
            
            // The flag is a single boolean, so a qualifying exit from any one railway object
            // clears it, even if other contacts remain.
            _inARailway = false;
            if (hasObservable)
            {
                // Removing the key lets CheckEntities subscribe this object again the next time it
                // is seen.
                RemoveObservable(self, _railwayObservables[self]);
            }
        }

        private void PowerLineInContact(Collider col, GameObject self)
        {
            // Player-tagged colliders and trigger colliders never set the flag.
            if (col.CompareTag("Player") || col.isTrigger) return;
            
            _inARailway = true;
        }
    }
}
