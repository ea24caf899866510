/*
 * Camera asset holding normal and low-visibility cull-distance sets, near and far plane values,
 * and a list of CullingDistance entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable,CreateAssetMenu(fileName = "CameraScenerySetting.asset", menuName = "ScenerySetting/Camera Setting", order = 2000)]
    public class CameraScenerySetting : ScenerySetting
    {
        public LogicCameraLayerCullDistanceScriptable 	CullDistances;
        public LogicCameraLayerCullDistanceScriptable 	LowVisibilityCullDistances;

        [Space]
        [Range(0f, 200f)]
        public float Near = 0.2f;
        [Range(0f, 10000f)]
        public float Far = 1800;
        /// <summary>
        /// Unlike Near and Far, this value has no Range limit in the inspector.
        /// </summary>
        public float LowVisibilityFar = 800;

        [Space]
        public List<CullingDistance> DistancesToUse = new List<CullingDistance>();
    }
}
