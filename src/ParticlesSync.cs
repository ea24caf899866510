/*
 * Mirrors the state of an object's particle systems from the authority owner to the other clients.
 * AddBehaviourToGameObject collects the child particle systems that have a renderer and a
 * material, and stores their material names in the parallel materials array. With the default
 * sendRate of 3, NetUpdate sends each system's emission, lifetime, start alpha, speed, size, play
 * state and material name by index about every third of a second. The server relays these values,
 * and RpcSetParticle applies them on every client without authority.
 */
using System.Linq;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using UnityEngine.Networking;

public class ParticlesSync : NetAuthorityBehaviour
{
    public ParticleSystem[] particles;
    public string[] materials;

    protected override void NetUpdate()
    {
        if (particles == null || particles.Length == 0)
            return;
        for (var i = 0; i < particles.Length; i++)
        {
            var particle = particles[i];
            // Only startColor.color, startSpeed.constant and startSize.constant are read, so just
            // the single colour and the constant values are sent; materials[i] must line up with
            // particles[i].
            CmdBroadcastParticle(i, particle.emission.enabled, particle.main.startLifetimeMultiplier,
                particle.main.startColor.color.a, particle.isPlaying, particle.main.startSpeed.constant,
                particle.main.startSize.constant, materials[i]);
        }
    }

    [Command(channel = 5)]
    private void CmdBroadcastParticle(int particleIndex, bool emissionEnabled, float startLifeTime, float startColor,
        bool isPlaying, float startSpeed, float startSize, string material)
    {
        if (!IsValidIndex(particleIndex))
            return;
        RpcSetParticle(particleIndex, emissionEnabled, startLifeTime, startColor, isPlaying, startSpeed, startSize, material);
    }

    [ClientRpc(channel = 5)]
    private void RpcSetParticle(int particleIndex, bool emissionEnabled, float startLifeTime, float startColor,
        bool isPlaying, float startSpeed, float startSize, string material)
    {
        //if authority. There is no need to change the settings, since it is already true.
        if (hasAuthority)
            return;
        if (!IsValidIndex(particleIndex))
            return;
        var renderer = particles[particleIndex].GetComponent<Renderer>();

        // The material is swapped only when the name differs, and only to the default material or
        // to the first configured one with that exact name; if nothing matches, or there is no
        // ParticleSystemEnvironmentConfiguration, the renderer keeps its current material.
        if (renderer.sharedMaterial.name.Equals(material) == false)
        {
            var pssEnvironmentConfiguration = particles[particleIndex].GetComponent<ParticleSystemEnvironmentConfiguration>();

            if (ObjectUtil.IsNotNull(pssEnvironmentConfiguration))
            {
                if (pssEnvironmentConfiguration.defaultMaterial.name.Equals(material))
                {
                    renderer.material = pssEnvironmentConfiguration.defaultMaterial;
                }
                else if (pssEnvironmentConfiguration.particleSystemMaterialConfigurations.Any())
                {
                    foreach (var mat in pssEnvironmentConfiguration.particleSystemMaterialConfigurations)
                    {
                        if (mat.material.name.Equals(material))
                        {
                            renderer.material = mat.material;
                            break;
                        }
                    }
                }
            }
        }

        // The module accessors are Unity wrapper structs whose setters write through to the
        // particle system, so changing these local copies updates the system.
        var mainModule = particles[particleIndex].main;
        var emissionModule = particles[particleIndex].emission;
        emissionModule.enabled = emissionEnabled;
        mainModule.startLifetimeMultiplier = startLifeTime;
        mainModule.startSize = startSize;
        mainModule.startSpeed = startSpeed;
        var mainModuleColor = particles[particleIndex].main;
        var currentColor = mainModuleColor.startColor.color;
        // This keeps the local RGB values and takes only the alpha from the message.
        currentColor = new Color(currentColor.r, currentColor.g, currentColor.b, startColor);
        mainModuleColor.startColor = currentColor;

        // Play or Stop is called only when the state differs, so a running system is not restarted
        // on each message.
        if (isPlaying)
        {
            if (particles[particleIndex].isPlaying == false) particles[particleIndex].Play();
        }
        else
        {
            if (particles[particleIndex].isPlaying) particles[particleIndex].Stop();
        }
    }

    private bool IsValidIndex(int particleIndex)
    {
        return particles != null && particleIndex >= 0 && particleIndex < particles.Length;
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponentInChildren<ParticleSystem>());
    }

    protected override void AddBehaviourToGameObject()
    {
        particles = GetComponentsInChildren<ParticleSystem>();

        var cleanParticleSystems = new System.Collections.Generic.List<ParticleSystem>();
        var particleMaterialsList = new System.Collections.Generic.List<string>();
        if (particles == null || particles.Length == 0)
            return;
        // Systems with no renderer or no shared material are skipped, so both arrays hold entries
        // only for usable systems. For example, with three systems where the middle one has no
        // renderer, particles becomes [first, third] and index 1 then refers to the third.
        for (var i = 0; i < particles.Length; i++)
        {
            var particle = particles[i];
            var renderer = particle.GetComponent<Renderer>();
            if (renderer == null)
            {
                Debug.LogError("ParticlesSync . Particle system does not have any renderer component. " +
                               particle.gameObject.name + " . Removing from list.");
                continue;
            }
            if (renderer.sharedMaterial == null)
            {
                Debug.LogError("ParticlesSync . Particle system's renderer does not have any material set. " +
                               particle.gameObject.name + " . Removing from list.");
                continue;
            }
            cleanParticleSystems.Add(particle);
            particleMaterialsList.Add(renderer.sharedMaterial.name);
        }

        particles = cleanParticleSystems.ToArray();
        materials = particleMaterialsList.ToArray();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }
}
