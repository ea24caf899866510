/*
 * Filters sight stimuli by tag and by geometry relative to a reference, so callers can ask whether
 * tagged entities share space with them. Init stores the enumerable, and Update does nothing, so
 * each query scans EntitiesDetected afresh. Every public query loops over entities and then tags.
 * It returns true for the first entity that has a MultiTag containing one of the tags and passes
 * the query's geometry test. The layer variants also require the entity's source object to be on
 * the named layer. An empty tag list or no entities gives false.
 */
using System;
using System.Collections.Generic;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    [Serializable]
    public class ProximitySensor : SensorBase
    {
        /// <summary>
        /// Scratch vectors for IsNearAndNotBehind; they are overwritten on every call and carry
        /// nothing between calls.
        /// </summary>
        private Vector3 forward;
        private Vector3 toOther;
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
        }

        /// <summary>
        /// angle.x and angle.y are passed to MathUtils.IsInRange as the bounds for the absolute
        /// position angle; the sign of the angle chooses which side's distance limit applies.
        /// </summary>
        public bool HasEntitiesOfTypesAround(List<Tags> entityTag, Vector2 angle, float distanceFromRight, float distanceFromLeft, float offset)
        {
            foreach (var entity in EntitiesDetected)
            {
                foreach (var tag in entityTag)
                {
                    if (ObjectUtil.IsNotNull(entity.multiTag) && entity.multiTag.Tags.Contains(tag) &&
                        IsInSharedSpace(entity, angle, distanceFromRight, distanceFromLeft, offset)) return true;
                }
            }

            return false;
        }

        public bool HasEntitiesOfTypesInLowerDistance(List<Tags> entityTag, float distance, float offset,
            Transform t, float entityOffset)
        {
            foreach (var entity in EntitiesDetected)
            {
                foreach (var tag in entityTag)
                {
                    if (ObjectUtil.IsNotNull(entity.multiTag) && entity.multiTag.Tags.Contains(tag) &&
                        IsInSharedSpaceForDistance(entity, distance, offset, t, entityOffset)) return true;
                }
            }

            return false;
        }

        public bool HasEntitiesOfTypesInLowerDistanceInLayer(List<Tags> entityTag, float distance, float offset,
            Transform t, float entityOffset, string layer)
        {
            foreach (var entity in EntitiesDetected)
            {
                foreach (var tag in entityTag)
                {
                    // The direct cast requires every checked stimulus to have a Transform as
                    // Source, and the layer name must match exactly, including case.
                    if (ObjectUtil.IsNotNull(entity.multiTag) && entity.multiTag.Tags.Contains(tag) &&
                        IsInSharedSpaceForDistance(entity, distance, offset, t, entityOffset) &&
                        LayerMask.LayerToName(((Transform) entity.Source).gameObject.layer).Equals(layer)) return true;
                }
            }

            return false;
        }

        private bool IsInSharedSpaceForDistance(SightStimulus entityDetected, float distance, float offset, Transform t, float entityOffset)
        {
            // Only lateral spread counts: the absolute local x of the entity in t's space, minus
            // both offsets. For example, local x = -4 with entityOffset 1 and offset 0.5 gives
            // 2.5, which passes for a distance of 3.
            if (Mathf.Abs(t.InverseTransformPoint(entityDetected.Position).x) - entityOffset - offset <= distance) return true;
            
            return false;
        }

        public bool HasEntitiesOfTypesInLowerDistanceNotBehindInLayer(List<Tags> entityTag, float distance,
            float offset,
            Transform t, float entityOffset, string layer)
        {
            foreach (var entity in EntitiesDetected)
            {
                foreach (var tag in entityTag)
                {
                    if (ObjectUtil.IsNotNull(entity.multiTag) && entity.multiTag.Tags.Contains(tag) &&
                        IsNearAndNotBehind(entity, distance, offset, t, entityOffset) &&
                        LayerMask.LayerToName(((Transform) entity.Source).gameObject.layer).Equals(layer)) return true;
                }
            }

            return false;
        }
        
        private bool IsNearAndNotBehind(SightStimulus entityDetected, float distance, float offset, Transform t,
            float entityOffset)
        {
            // TransformDirection ignores scale, so forward is a unit vector; toOther is not
            // normalized, so the dot products below are distances along forward, not cosines.
            forward = t.TransformDirection(Vector3.forward);
            toOther = entityDetected.Position - t.position;

            // First case: the entity lies within the combined radius and is less than 0.5 units
            // behind t along forward.
            if (Vector3.Distance(t.position, entityDetected.Position) < (distance + offset + entityOffset) &&
                Vector3.Dot(forward, toOther) > -0.5f)
                return true;

            // Second case: the entity lies between 0.5 and 0.7 units behind along forward and is
            // laterally within distance, measured the same way as in IsInSharedSpaceForDistance.
            if (Mathf.Abs(t.InverseTransformPoint(entityDetected.Position).x) - entityOffset - offset <= distance &&
                Vector3.Dot(forward, toOther) < -0.5f && Vector3.Dot(forward, toOther) > -0.7f) return true;

            return false;
        }

        private bool IsInSharedSpace(SightStimulus entity, Vector2 angle, float distanceFromRight,
            float distanceFromLeft,
            float offset)
        {
            // An angle of exactly 0 falls on the right side and uses distanceFromRight.
            if (entity.positionAngle >= 0)
            {
                // en la derecha
                //return false if the distance is bigger than the distance right
                if (entity.minDistance - offset > distanceFromRight) return false;
            }
            else
            {
                // en la izquierda
                //return false if the distance is bigger than the distance left
                if (entity.minDistance - offset > distanceFromLeft) return false;
            }

            //true if the angle is between the minimum and maximum of the angle
            return MathUtils.IsInRange(Mathf.Abs(entity.positionAngle), angle.x, angle.y);
        }

        public override void FinalizeInScene()
        {
        }
    }
}
