/*
 * Stores, as a Unity asset, a list of named rearview camera setting sets. Each set carries a
 * culling mask, a field of view, near and far clip distances, and a render priority for low frame
 * rates. It also holds per-layer cull distances for normal and low-visibility conditions, all
 * exposed through read-only properties.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace TellaDor.Services
{
[System.Serializable]
public class RearviewConfiguration : ScriptableObject
{
    /// <summary>
    /// The list starts with capacity for one set, and the serialized asset supplies the actual
    /// entries.
    /// </summary>
    [SerializeField] private List<Sets> _setsRearviews = new List<Sets>(1);
    public List<Sets> SetsRearviews => _setsRearviews;

    [System.Serializable]
    public class Sets
    {
        [SerializeField, Tooltip("Intensidad del ambiente de marmoset")] private string _configurationId = "NewSet";
        public string ConfigurationId => _configurationId;

        [SerializeField, Tooltip("Intensidad del ambiente de marmoset")] private LayerMask _cullingMask;
        /// <summary>
        /// The LayerMask converts to its integer bitmask with one bit per layer; for example,
        /// layers 0 and 3 give 9.
        /// </summary>
        public int CullingMask => (int) _cullingMask;

        /// <summary>
        /// Range limits the value only in the inspector, so the property returns whatever value is
        /// serialized.
        /// </summary>
        [SerializeField, Tooltip("Intensidad del ambiente de marmoset"), Range(1, 179)]
        private int _FOV;
        public int Fov => _FOV;

        [SerializeField, Tooltip("Intensidad del ambiente de marmoset")]
        private float _near;
        public float Near => _near;


        [SerializeField, Tooltip("Intensidad del ambiente de marmoset")]
        private float _far;
        public float Far => _far;

        [SerializeField, Tooltip("Prioridad de render en situaciones de bajo FPS")]
        private TellaDor.Services.FrameRateService.Priority _renderPriority = TellaDor.Services.FrameRateService.Priority.MID_HIGH;
        public TellaDor.Services.FrameRateService.Priority RenderPriority => _renderPriority;

        [SerializeField, Tooltip("Cull Distances por capa")]
        private LogicCameraLayerCullDistances _cullDistances;
        public LogicCameraLayerCullDistances CullDistances => _cullDistances;

        [SerializeField, Tooltip("Low Visibility Cull Distances por capa")]
        private LogicCameraLayerCullDistances _lowVisibilitycullDistances;
        public LogicCameraLayerCullDistances LowVisibilitycullDistances => _lowVisibilitycullDistances;
    }
}
}
