/*
 * Answers distance questions about radar stimuli on demand rather than once per frame: Update does
 * nothing, and each query resets shared result fields and then scans EntitiesDetected. Both
 * queries write into the same reused fields. The array returned by HasEntitiesInThisDistances is
 * that buffer, so its contents change on the next query of either kind.
 */
using System;
using System.Collections.Generic;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class ProximityRadarSensor : SensorBase
    {
        /// <summary>
        /// A reused buffer of three bands, so the distances passed in must have at least three
        /// entries.
        /// </summary>
        private bool[] _hasEntitiesInThisDistances = new bool[3];
        public IEnumerable<RadarStimulus> EntitiesDetected { get; set; }

        private float _offsetDistanceToEntity = 3f;
        private bool _hasAnyEntityInFrontOf;

        public void Init(IEnumerable<RadarStimulus> entitiesDetected)
        {
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
        }

        public override void FinalizeInScene()
        {
        }

        public bool[] HasEntitiesInThisDistances(float[] distances)
        {
            ResetParams();
            foreach (var radarStimulus in EntitiesDetected)
            {
                // Stimuli at distance exactly 0 are skipped here, whereas HasAnyEntityInFrontOf
                // counts them.
                if (radarStimulus.distance != 0)
                {
                    // Bands are checked nearest first, and a hit in band 0 returns at once.
                    // Because of the else-if chain, once band 1 is set a later match falls through
                    // to band 2. For example, with distances {5, 10, 20}, two stimuli both at 8
                    // give [false, true, true], and stimuli at 15 and then 8 give the same result.
                    if (radarStimulus.distance <= distances[0])
                    {
                        _hasEntitiesInThisDistances[0] = true;
                        return _hasEntitiesInThisDistances;
                    }
                    else if (!_hasEntitiesInThisDistances[1] &&
                             radarStimulus.distance <= distances[1])
                    {
                        _hasEntitiesInThisDistances[1] = true;
                    }
                    else if (!_hasEntitiesInThisDistances[2] &&
                             radarStimulus.distance <= distances[2])
                    {
                        _hasEntitiesInThisDistances[2] = true;
                    }
                }
            }

            return _hasEntitiesInThisDistances;
        }

        public bool HasAnyEntityInFrontOf(float distance)
        {
            ResetParams();
            foreach (var radarStimulus in EntitiesDetected)
            {
                // Returns on the first stimulus at or within distance; a distance of 0 counts.
                if (radarStimulus.distance <= distance)
                {
                    _hasAnyEntityInFrontOf = true;
                    return _hasAnyEntityInFrontOf;
                }
            }
            return _hasAnyEntityInFrontOf;
        }

        private void ResetParams()
        {
            for (var i = 0; i < _hasEntitiesInThisDistances.Length; i++)
            {
                _hasEntitiesInThisDistances[i] = false;
            }

            _hasAnyEntityInFrontOf = false;
        }
    }
}
