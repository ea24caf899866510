/*
 * Serializable pairing of a particle system object with a left or right blade side.
 */
using System;
using UnityEngine;

[Serializable]
public class BladeParticleSystem
{
    public GameObject particleSystemGO;
    public BladePosition bladePosition;

    public enum BladePosition
    {
        Left, Right
    }
}
