/*
 * LOD comparisons on enum values, plus sphere-overlap and radius helpers that work on GameObject
 * positions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Core.CullingSystem
{
    public static class CullingUtils
    {
        /// <summary>
        /// Checks if a LOD is closer or equal to another
        /// </summary>
        /// <param name="checking">LOD that's checking</param>
        /// <param name="checker">LOD that it's being checked against</param>
        public static bool IsCloserOrEqual(LodLevel checking, LodLevel checker)
        {
            // Compares underlying enum values, so "closer" means a smaller value.
            return checking <= checker;
        }

        public static LodLevel GetCloser(LodLevel a, LodLevel b)
        {
            // Returns the level with the smaller enum value; the sphere uses this when merging
            // camera reports.
            return (LodLevel)Mathf.Min((int)a, (int)b);
        }

        public static bool Intersects(CullingSphere a, CullingSphere b)
        {
            // Uses strict less-than, so spheres that only touch do not intersect.
            return Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
        }

        public static float MinimumRadius(CullingSphere a, CullingSphere b, float minRadius)
        {
            var go = new List<GameObject>();
            go.AddRange(a.cullingBehaviours.Select((cb) => cb.gameObject));
            go.AddRange(b.cullingBehaviours.Select((cb) => cb.gameObject));
            // Pools the objects of both spheres' behaviours, so the result is the radius needed
            // around their shared centroid, never below minRadius.
            var mrad = CullingUtils.MinRadius(go, minRadius);
            go.Clear();
            return mrad;
        }

        public static Vector3 CenterOfGroup(List<GameObject> gosToCheck)
        {
            var res = Vector3.zero;
            foreach (var go in gosToCheck)
            {
                res += go.transform.position;
            }

            // Needs a non-empty list; with none, each component is 0 divided by 0.
            return res / gosToCheck.Count;
        }

        /// <summary>
        /// Measures to object pivots, not their bounds. Example: objects at (0,0,0) and (4,0,0)
        /// give centre (2,0,0) and distance 2, so minRadius 1 returns 2 and minRadius 3 returns 3.
        /// </summary>
        public static float MinRadius(List<GameObject> gosToCheck, float minRadius)
        {
            var center = CenterOfGroup(gosToCheck);
            var res = minRadius;
            foreach (var go in gosToCheck)
            {
                var distance = Vector3.Distance(center, go.transform.position);
                res = distance > res ? distance : res;
            }

            return res;
        }
    }
}
