/*
 * Groups environment components that are set up from a transform: a dust cloud, a deformable
 * surface and an events object. IsReady and OnReady report readiness, and SetGraphicVehicle hands
 * over the visible vehicle.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentComponents
    {
        event Action OnReady;
        bool IsReady { get; }
        void Initialize(Transform transform);

        DustCloudEnvironment DustCloudEnvironment { get; }
        IDeformableSurfaceEnvironment DeformableSurfaceEnvironment { get; }
        GameObject EnvEvents { get; }

        void SetGraphicVehicle(GameObject vehicle);
    }
}
