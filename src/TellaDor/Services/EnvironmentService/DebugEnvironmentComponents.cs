/*
 * Stands in for the real environment components with no behaviour: both methods are empty, OnReady
 * is never raised, and IsReady and every component property keep their default values.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class DebugEnvironmentComponents : IEnvironmentComponents
    {
        public event Action OnReady;

        public bool IsReady { get; }

        public void Initialize(Transform transform)
        {
            
        }

        public DustCloudEnvironment DustCloudEnvironment { get; }
        public IDeformableSurfaceEnvironment DeformableSurfaceEnvironment { get; }
        public GameObject EnvEvents { get; }
        public void SetGraphicVehicle(GameObject vehicle)
        {
            
        }
    }
}
