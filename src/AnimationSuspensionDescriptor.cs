using UnityEngine;
using UnityEngine.Serialization;

/// <summary>
/// Container of the required variables for the animation based suspension system attached to each vehicle.
/// </summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(Animator))]
public class AnimationSuspensionDescriptor : MonoBehaviour
{
    /// <summary>
    /// Existing scene data under the old field names still loads into these fields.
    /// </summary>
    [NotNull]
    [FormerlySerializedAs("BodyTransform")]
    public Transform bodyTransform;

    [NotNull]
    [FormerlySerializedAs("Animator")] public Animator animator;
    public bool OverrideBehaviour = false;

    /// <summary>
    /// Suspension values used when OverrideBehaviour is true, each limited to 0..1.
    /// </summary>
    [Range(0, 1)] public float OverrideFrontSuspension;
    [Range(0, 1)] public float OverrideRearSuspension;

    public Vector3 SuspensionFailureOffset;
}
