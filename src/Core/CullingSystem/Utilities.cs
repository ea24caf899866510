/*
 * Extension helpers for culling: list and queue cleanup, vector direction and range checks.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem
{
    public static class Utilities
    {
        public static void RemoveAllNulls<T>(this List<T> list)
        {
            list.RemoveAll(t => t == null);
        }

        /// <summary>
        /// Rotates the queue once, dropping every element equal to item and keeping the rest in
        /// order; it returns early when item is absent. Example: [A,B,A,C] minus A gives [B,C].
        /// </summary>
        public static void RemoveItem<T>(this Queue<T> queue, T item)
        {
            if(!queue.Contains(item))
                return;
            int queueCount = queue.Count;
            for (int i = 0; i < queueCount; i++)
            {
                var queueItem = queue.Dequeue();
                if(!queueItem.Equals(item))
                    queue.Enqueue(queueItem);
            }
        }

        public static Vector3 DirectionTo(this Vector3 origin, Vector3 to)
        {
            return Vector3.Normalize(to - origin);
        }

        public static bool InsideRange(this float value, float min, float max)
        {
            // Both ends of the range are inclusive.
            return value >= min && value <= max;
        }

        public static bool IsPositive(this float value)
        {
            return value > 0;
        }

        /// <summary>
        /// Treats point as viewport coordinates: x and y must be within 0..1 and z positive,
        /// meaning in front of the camera.
        /// </summary>
        public static bool PointIsInFrustum(this Vector3 point, Camera camera)
        {
            return point.x.InsideRange(0, 1) &&
                   point.y.InsideRange(0, 1) &&
                   point.z.IsPositive();
        }
    }
}
