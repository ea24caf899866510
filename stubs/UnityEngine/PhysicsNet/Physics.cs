// Stand-in for Unity's Physics queries and settings: every query answers "nothing hit"; layer and collider ignores are kept.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static partial class Physics
    {
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;
        const QueryTriggerInteraction G = QueryTriggerInteraction.UseGlobal;
        const float Inf = float.PositiveInfinity;
        static readonly bool[,] ignoredLayers = new bool[32, 32];
        static readonly HashSet<(Collider, Collider)> ignoredPairs = new HashSet<(Collider, Collider)>();
        static readonly RaycastHit[] NoHits = new RaycastHit[0];
        static readonly Collider[] NoColliders = new Collider[0];

        static Physics()
        {
            FrameLoop.OnReset += () => { Array.Clear(ignoredLayers); ignoredPairs.Clear(); };
        }

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static float defaultContactOffset { get; set; } = 0.01f;
        public static int defaultSolverIterations { get; set; } = 6;
        public static int defaultSolverVelocityIterations { get; set; } = 1;
        public static bool queriesHitTriggers { get; set; } = true;

        static bool Layers(int layer1, int layer2)
        {
            if ((uint)layer1 < 32 && (uint)layer2 < 32) return true;
            Debug.LogError("layer numbers must be between 0 and 31");
            return false;
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (Layers(layer1, layer2)) ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;
        }
        // Colliders read their transforms live here, so there is nothing to push.
        public static void SyncTransforms() { }
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) { ignoredPairs.Add((collider1, collider2)); ignoredPairs.Add((collider2, collider1)); }
            else { ignoredPairs.Remove((collider1, collider2)); ignoredPairs.Remove((collider2, collider1)); }
        }

        static bool Miss(out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }

        /// <summary>
        /// Always reports no hit, unlike Unity, which tests the scene's colliders; the other
        /// queries here likewise return false, zero or an empty array.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return Miss(out hitInfo); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return Miss(out hitInfo); }
        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return 0; }
        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return false; }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return Miss(out hitInfo); }
        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return NoHits; }
        public static RaycastHit[] BoxCastAll(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default(Quaternion), float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return NoHits; }
        public static int BoxCastNonAlloc(Vector3 center, Vector3 halfExtents, Vector3 direction, RaycastHit[] results, Quaternion orientation = default(Quaternion), float maxDistance = Inf, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return 0; }

        /// <summary>
        /// Every call returns the same empty array, where Unity builds a new array listing the
        /// overlapping colliders.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = G) { return NoColliders; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Bounds bounds { get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); } }
    }
    public class EdgeCollider2D : Collider2D { }
}
