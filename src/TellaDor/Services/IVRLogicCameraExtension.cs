/*
 * Exposes the VR HUD camera and the transform used as the HUD pivot.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IVRLogicCameraExtension
    {
        Camera VRHudCamera { get; }
        Transform HudPivot { get; }
    }
}
