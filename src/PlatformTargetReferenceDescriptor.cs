/*
 * Inspector data only: a target transform plus a local-Euler-angles flag.
 */
using UnityEngine;

public class PlatformTargetReferenceDescriptor : MonoBehaviour
{
    public Transform PlatformTarget;
    public bool UseLocalEulerAngles;
}
