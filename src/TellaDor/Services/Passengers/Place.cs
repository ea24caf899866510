/*
 * Represents one spot a passenger can occupy, copying its transform from a PlaceDescriptor and
 * exposing the descriptor's pose. Create builds a new game object and starts the place free.
 * Reserve and Release toggle IsFree and then call UpdateColor.
 */
using UnityEngine;
using static TellaDor.Services.Passengers.PassengerAnimationController;

namespace TellaDor.Services.Passengers
{
    public class Place : MonoBehaviour
    {
        public bool IsFree { get; private set; }
        public Vector3 Postion { get { return transform.position; } }
        public Quaternion Rotation { get { return transform.rotation; } }
        /// <summary>
        /// Read from the descriptor on each access, so it follows later changes to descriptor.pose.
        /// </summary>
        public Pose Pose { get { return descriptor.pose; } }

        private PlaceDescriptor descriptor;

        public static Place Create(PlaceDescriptor descriptor)
        {
            GameObject go = new GameObject("Place");
            Place p = go.AddComponent<Place>();
            p.Init(descriptor);
            return p;
        }

        private void Init(PlaceDescriptor descriptor)
        {
            this.descriptor = descriptor;

            transform.CopyTransform(descriptor.transform);

            // Every new place starts free.
            Release();
        }

        public void Reserve()
        {
            IsFree = false;
            UpdateColor();
        }

        public void Release()
        {
            IsFree = true;
            UpdateColor();
        }

        private void UpdateColor()
        {
        }
    }
}
