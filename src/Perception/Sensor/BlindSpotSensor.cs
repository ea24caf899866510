using System;
using System.Collections.Generic;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    /// <summary>
    /// Flags road users in the vehicle's blind spots: beside and behind it, within maxDistance
    /// and between the two bearings of blindSpotAngle (degrees from straight ahead).
    /// </summary>
    [Serializable]
    public class BlindSpotSensor : SensorBase
    {
        [Range(0.1f, 30f)] public float maxDistance = 6f;
        /// <summary>
        /// x is the lower and y the upper bearing, in degrees from straight ahead. They are
        /// compared with the absolute angle, so both sides share them; 90 to 170 covers from
        /// straight beside to just short of straight behind.
        /// </summary>
        public Vector2 blindSpotAngle = new Vector2(90f, 170f);
        public List<Tags> entityTags = new List<Tags> { Tags.TrafficVehicle, Tags.Bike, Tags.Pedestrian, Tags.Emergency };

        [HideInInspector] public bool detectedEntity;
        [HideInInspector] public bool detectedOnTheLeft;
        [HideInInspector] public bool detectedOnTheRight;

        /// <summary>
        /// Until Init is called, Update reports nothing.
        /// </summary>
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
            // The side flags are cleared on every update, so an entity that leaves the zone stops
            // showing on the next one.
            detectedOnTheLeft = false;
            detectedOnTheRight = false;
            if (enabled && EntitiesDetected != null)
            {
                foreach (var entity in EntitiesDetected)
                {
                    if (!IsInBlindSpot(entity)) continue;
                    // Zero and positive angles count as right, negative ones as left.
                    if (entity.positionAngle >= 0)
                        detectedOnTheRight = true;
                    else
                        detectedOnTheLeft = true;
                }
            }
            // This is recomputed even while disabled, so disabling the sensor clears it.
            detectedEntity = detectedOnTheLeft || detectedOnTheRight;
        }

        private bool IsInBlindSpot(SightStimulus entity)
        {
            // Entities without a multi-tag, or whose nearest distance is beyond maxDistance, are
            // never flagged.
            if (ObjectUtil.IsNull(entity.multiTag) || entity.minDistance > maxDistance) return false;
            if (!entityTags.Exists(tag => entity.multiTag.Tags.Contains(tag))) return false;
            // For example, an entity at -120° has an absolute angle of 120, which lies within 90
            // to 170, so it is flagged on the left.
            return MathUtils.IsInRange(Mathf.Abs(entity.positionAngle), blindSpotAngle.x, blindSpotAngle.y);
        }

        public override void FinalizeInScene()
        {
        }
    }
}
