/*
 * Holds the fingertip transform of a hand rig, assigned in the Inspector.
 */
using UnityEngine;

public class HDES_LeapRig : MonoBehaviour
{
    public Transform fingerIndex;
}
