/*
 * Base component for awareness sensors: it exposes its transform's position and axes through
 * IAwareness, and on Awake it finds the ConsciousnessController that subclasses send stimuli to.
 */
using UnityEngine;

namespace Perception.Awareness
{
    public class AwarenessBase : MonoBehaviour, IAwareness
    {
        protected ConsciousnessController consciousness;

        public Vector3 Position
        {
            get { return transform.position; }
        }

        public Vector3 Forward
        {
            get { return transform.forward; }
        }

        public Vector3 Up
        {
            get { return transform.up; }
        }

        // Use this for initialization
        void Awake()
        {
            // GetComponentInParent checks this GameObject first and then walks up through its
            // ancestors.
            consciousness = GetComponentInParent<ConsciousnessController>();
        }
    }
}
