/*
 * Inspector settings read by CullingSphere's occlusion coroutine: the on/off switch, the linecast
 * layers and the seconds between checks.
 */
using System;
using UnityEngine;

namespace Core.CullingSystem
{
    [Serializable]
    public class OcclusionSettings
    {
        [SerializeField] public bool doOcclusion;
        [SerializeField] public LayerMask occludingMask;
        [SerializeField] public float occlusionRate;
    }
}
