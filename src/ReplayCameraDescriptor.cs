/*
 * Identifies a replay camera whose type is fixed to DRIVING_CAMERA, with protected hooks for
 * registering and unregistering it.
 */
using TellaDor.Services;
using Sirenix.OdinInspector;
using UnityEngine;
using TellaDor.Services.Replay;

public class ReplayCameraDescriptor : MonoBehaviour
{
    public CAMERA_TYPES CameraType { get { return CAMERA_TYPES.DRIVING_CAMERA; } }
    protected void RegisterCamera()
    {
    }

    protected void UnregisterCamera()
    {
    }
}
