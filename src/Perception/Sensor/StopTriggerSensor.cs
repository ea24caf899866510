/*
 * Raises events when a player-tagged collider passes through stop-trigger objects at a suitable
 * heading. Each enabled Update scans sight stimuli. For a StopTrigger-tagged object that has a
 * RigidBodyObservable and is not yet tracked, it stores the stimulus and subscribes to the
 * observable's enter and exit events. The handlers compare the stored stimulus's YAngleDiff with
 * 30 before raising an event, and a player exit unsubscribes that trigger so a later scan can pick
 * it up again. Init must run before Update, and after FinalizeInScene the sensor needs Init again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;

namespace Perception.Sensor
{
    [Serializable]
    public class StopTriggerSensor : SensorBase
    {
        private Dictionary<GameObject, RigidBodyObservable> _stopTriggersObservables;
        private IEnumerable<Stimulus.SightStimulus> EntitiesDetected { get; set; }
        /// <summary>
        /// Holds the stimulus each trigger was subscribed with; entries remain after unsubscription
        /// and are overwritten on re-subscription.
        /// </summary>
        private readonly Dictionary<GameObject, Stimulus.SightStimulus> _stimuliByTrigger =
            new Dictionary<GameObject, Stimulus.SightStimulus>();

        /// <summary>
        /// Both events are invoked directly, so a listener must be attached before a qualifying
        /// trigger event happens.
        /// </summary>
        public event Action onStopTriggerEnterFromRightAngle;
        public event Action onStopTriggerExit;

        public void Init(IEnumerable<Stimulus.SightStimulus> entitiesDetected)
        {
            _stopTriggersObservables = new Dictionary<GameObject, RigidBodyObservable>();
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
            if (!enabled) return;
            CheckEntities();
        }

        private void CheckEntities()
        {
            foreach (var stimulus in EntitiesDetected)
            {
                // The dictionary null check lets scans after FinalizeInScene skip every stimulus.
                if (ObjectUtil.IsNull(stimulus) || ObjectUtil.IsNull(_stopTriggersObservables) ||
                    ObjectUtil.IsNull(stimulus.Source)) continue;

                GameObject stimulusGO = (stimulus.Source as Transform).gameObject;

                // Triggers that are already subscribed are skipped, so each one gets a single pair
                // of handlers.
                if (ObjectUtil.IsNull(stimulusGO) || _stopTriggersObservables.Keys.Contains(stimulusGO)) continue;

                if (ObjectUtil.IsNotNull(stimulus.multiTag) && stimulus.multiTag.Tags.Contains(Tags.StopTrigger))
                {
                    // Each trigger keeps its own stimulus, so both handlers measure the angle
                    // against the trigger that actually fired.
                    RigidBodyObservable rigidBodyObservable = stimulusGO.GetComponent<RigidBodyObservable>();
                    // Triggers without an observable are not recorded, so they are looked up again
                    // on every scan.
                    if (ObjectUtil.IsNotNull(rigidBodyObservable))
                    {
                        _stimuliByTrigger[stimulusGO] = stimulus;
                        AddObservable(stimulusGO, rigidBodyObservable);
                    }
                }
            }
        }

        private void OnStopTriggerEnterFromRightAngle(Collider col, GameObject self)
        {
            // The enter event fires only when YAngleDiff is at or below 30.
            if (col.CompareTag("Player") && _stimuliByTrigger[self].YAngleDiff() <= 30f)
            {
                onStopTriggerEnterFromRightAngle();
            }
        }

        private void OnStopTriggerExit(Collider col, GameObject self)
        {
            if (col.CompareTag("Player"))
            {
                // The exit event uses the same angle limit, but the trigger is unsubscribed on any
                // player exit, whatever the angle.
                if (_stimuliByTrigger[self].YAngleDiff() <= 30f)
                {
                    onStopTriggerExit();
                }

                if (_stopTriggersObservables.Keys.Contains(self))
                {
                    RemoveObservable(self, _stopTriggersObservables[self]);
                }
            }
        }

        private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= OnStopTriggerEnterFromRightAngle;
                rigidbodyObservable.OnTriggerExitObserver -= OnStopTriggerExit;
            }

            _stopTriggersObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += OnStopTriggerEnterFromRightAngle;
                rigidbodyObservable.OnTriggerExitObserver += OnStopTriggerExit;
            }

            _stopTriggersObservables.Add(go, rigidbodyObservable);
        }

        public override void FinalizeInScene()
        {
            // When the sensor is disabled, nothing is unsubscribed and the dictionary stays in
            // place.
            if (!enabled) return;
            // ToList copies the pairs first, because RemoveObservable removes keys during the
            // loop.
            foreach (var pair in _stopTriggersObservables.ToList())
            {
                RemoveObservable(pair.Key, pair.Value);
            }
            _stopTriggersObservables.Clear();
            // Leaving the dictionary null makes CheckEntities skip everything until Init creates a
            // new one.
            _stopTriggersObservables = null;
        }
    }
}
