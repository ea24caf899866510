/*
 * Turns a trigger sphere around the object into sight stimuli. On enable it reuses or adds a
 * SphereCollider and Rigidbody, then sets them up. Colliders whose layer is in layerMask add a
 * sight stimulus on entry. Every exit removes sight stimuli keyed by the leaving transform,
 * whatever its layer.
 */
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class ColliderAwareness : AwarenessBase
    {
        public float radius = 5f;

        public LayerMask layerMask;

        Rigidbody rb;
        SphereCollider sphereCollider;

        void OnEnable()
        {
            sphereCollider = this.GetComponent<SphereCollider>();
            rb = this.GetComponent<Rigidbody>();
            if (ObjectUtil.IsNull(sphereCollider))
                sphereCollider = gameObject.AddComponent<SphereCollider>();
            if (ObjectUtil.IsNull(rb))
                rb = gameObject.AddComponent<Rigidbody>();

            // radius is read only here, so changing it after enable does not resize the sphere
            // until the next enable.
            sphereCollider.radius = radius;
            sphereCollider.isTrigger = true;
            // Unity raises trigger events only when one of the two colliders has a Rigidbody.
            // Kinematic with no gravity keeps physics from moving this object.
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        public void OnTriggerEnter(Collider other)
        {
            var l = other.gameObject.layer;
            if (layerMask.IsLayerInLayerMask(l))
            {
                consciousness.AddStimulus(new SightStimulus(other.transform, this));
            }
        }

        public void OnTriggerExit(Collider other)
        {
            consciousness.RemoveStimulusBySource(StimulusBase.Type.Sight, other.transform);
        }

    }
}
