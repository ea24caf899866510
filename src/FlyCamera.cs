using UnityEngine;

/// <summary>
/// Marks the training manager editor camera that flies freely in 3D, beside its OrthoCamera for
/// the 2D view; the flight itself is driven by the camera's FSM (Fly3DCameraAction).
/// </summary>
public class FlyCamera : MonoBehaviour
{
}
