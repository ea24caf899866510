/*
 * Computes the mean position of a list of GameObjects and the largest distance from that mean to
 * any member, the radius of a sphere around the centre that encloses them all.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENVENIA.TreeSystem
{
    public class GameObjectGroup : MonoBehaviour
    {
        public List<GameObject> gos = new List<GameObject>();

        public Vector3 CenterOfGroup()
        {
            return CenterOfGroup(gos);
        }

        public float MinRadius()
        {
            return MinRadius(gos);
        }

        public static Vector3 CenterOfGroup(List<GameObject> gosToCheck)
        {
            Vector3 center = Vector3.zero;
            foreach (GameObject go in gosToCheck)
            {
                center += go.transform.position;
            }

            // An empty list divides zero by zero, giving NaN components.
            return center / gosToCheck.Count;
        }

        public static float MinRadius(List<GameObject> gosToCheck)
        {
            Vector3 center = CenterOfGroup(gosToCheck);

            // Example: objects at (0,0,0) and (4,0,0) give centre (2,0,0) and radius 2. An empty
            // list returns float.MinValue.
            float radius = float.MinValue;

            foreach (GameObject go in gosToCheck)
            {
                float distance = Vector3.Distance(center, go.transform.position);
                radius = distance > radius ? distance : radius;
            }

            return radius;
        }
    }
}
