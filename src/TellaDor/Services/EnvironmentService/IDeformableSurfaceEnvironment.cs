/*
 * Deformable surface contract: a deformation flag, a default snow thickness, an additional camera,
 * a per-point collision offset, a replay vehicle and snow-thickness toggling. OnDSReady and
 * OnEnvEvent report readiness and events.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public interface IDeformableSurfaceEnvironment
    {
        event EnvironmentEventDelegate OnEnvEvent;

        Camera AdditionalCamera { get; }
        bool EnableDeformation { get; }
        ThicknessSnowMode ThicknessSnowDefault { get; }

        event Action OnDSReady;

        void OnThicknessSnow(bool enable, ThicknessSnowMode thickness);

        float GetCollisionOffset(Vector3 point);

        void SetReplayVehicle(GameObject replayVehicle);
    }
}
