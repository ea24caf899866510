/*
 * Tags a particle emitter with its mining role and arm side.
 */
using UnityEngine;

public class MiningParticleDescriptor : MonoBehaviour
{
    public ParticleSystem ParticleEmmiter;
    public TMiningParticleSystem ParticleEmmiterType;
    public bool isBackArm;

}
