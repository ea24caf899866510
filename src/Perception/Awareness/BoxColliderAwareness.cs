/*
 * Turns a trigger box into radar stimuli. Each time the component is enabled, it makes sure the
 * object has a trigger BoxCollider sized from size and a kinematic, gravity-free Rigidbody. A
 * collider that enters the box, is on a layer in layerMask and carries any tag in multiTags is
 * added to the parent consciousness as a RadarStimulus. When such a collider leaves, stimuli are
 * removed by its transform under _stimulusType.
 */
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class BoxColliderAwareness : AwarenessBase
    {
        public StimulusBase.Type _stimulusType;
        private Rigidbody rb;
        private BoxCollider boxCollider;
        public LayerMask layerMask;
        public Tags[] multiTags;

        private void OnEnable()
        {
            boxCollider = GetComponent<BoxCollider>();
            rb = GetComponent<Rigidbody>();
            if (ObjectUtil.IsNull(boxCollider))
            {
                boxCollider = gameObject.AddComponent<BoxCollider>();
            }

            if (ObjectUtil.IsNull(rb))
            {
                rb = gameObject.AddComponent<Rigidbody>();
            }

            boxCollider.size = size;
            // The centre is offset by half the height and half the depth, so the box rises from
            // the pivot and extends forward along local z; with the default size (12, 5, 100) it
            // covers 0 to 5 up and 0 to 100 ahead.
            boxCollider.center = new Vector3(0, size.y / 2, size.z / 2);
            boxCollider.isTrigger = true;
            // Unity raises trigger callbacks only when a Rigidbody is involved; kinematic and
            // gravity-free stops physics from moving this object.
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        public Vector3 size = new Vector3(12f, 5f, 100f);

        public void OnTriggerEnter(Collider other)
        {
            int otherLayer = other.gameObject.layer;
            if (layerMask.IsLayerInLayerMask(otherLayer) && HasMultitag(other))
            {
                consciousness.AddStimulus(new RadarStimulus(other.transform, this));
            }
        }

        public void OnTriggerExit(Collider other)
        {
            int otherLayer = other.gameObject.layer;
            if (layerMask.IsLayerInLayerMask(otherLayer) && HasMultitag(other))
            {
                consciousness.RemoveStimulusBySource(_stimulusType, other.transform);
            }
        }

        /// <summary>
        /// Returns true on the first tag that matches; an empty multiTags array gives false, so no
        /// collider is ever reported.
        /// </summary>
        private bool HasMultitag(Collider other)
        {
            foreach (var tag in multiTags)
            {
                if (MultiTagUtils.HasTag(other.gameObject, tag))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
