/*
 * Reports bus stops to the parent consciousness through a trigger box laid out like the radar box.
 * On enable, it creates or reuses a BoxCollider and a Rigidbody and configures them. A collider
 * counts only if it is on a layer in layerMask and has a MultiTag component whose tags include
 * BusStop. Enter adds a BusStopStimulus for that collider's transform; exit removes BusStop
 * stimuli keyed by the same transform.
 */
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class BusStopAwareness : AwarenessBase
    {
        private Rigidbody rb;
        private BoxCollider boxCollider;
        public LayerMask layerMask;
        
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
            // With the default size (12, 5, 100) the centre lands at (0, 2.5, 50), so the box
            // starts at the pivot and reaches 100 units forward.
            boxCollider.center = new Vector3(0, size.y / 2, size.z / 2);
            boxCollider.isTrigger = true;
            rb.isKinematic = true;
            rb.useGravity = false;
        }

        public Vector3 size = new Vector3(12f, 5f, 100f);

        public void OnTriggerEnter(Collider other)
        {
            int otherLayer = other.gameObject.layer;
            var isCorrectLayer = layerMask.IsLayerInLayerMask(otherLayer);
            // Objects without a MultiTag component are ignored, whatever their layer.
            var multiTag = other.gameObject.GetComponent<MultiTag>();
            var isCorrectTag = ObjectUtil.IsNotNull(multiTag) && multiTag.Tags.Contains(Tags.BusStop);
            if (isCorrectLayer && isCorrectTag)
            {
                consciousness.AddStimulus(new BusStopStimulus(other.transform, this));
            }
        }

        public void OnTriggerExit(Collider other)
        {
            int otherLayer = other.gameObject.layer;
            var isCorrectLayer = layerMask.IsLayerInLayerMask(otherLayer);
            var multiTag = other.gameObject.GetComponent<MultiTag>();
            var isCorrectTag = ObjectUtil.IsNotNull(multiTag) && multiTag.Tags.Contains(Tags.BusStop);
            if (isCorrectLayer && isCorrectTag)
            {
                // The transform used here is the same one passed to BusStopStimulus on enter,
                // which lets the removal find that stimulus.
                consciousness.RemoveStimulusBySource(StimulusBase.Type.BusStop, other.transform);
            }
        }
    }
}
