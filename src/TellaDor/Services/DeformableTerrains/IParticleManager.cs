/*
 * Per-particle queries and edits, each addressed by an int solver index, alongside global values:
 * maximum count, active count, default diameter, material and mesh.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// DeformableTerrains particle manager interface. All methods of DeformableTerrains.ParticleManager have been redirected here.
    /// </summary>
    public interface IParticleManager
    {
        int GetMaxParticles();
        Vector3 GetParticlePosition(int solverIndex);
        Quaternion GetParticleOrientation(int solverIndex);
        float GetDefaultParticleDiameter();
        float GetParticleRadius(int solverIndex);
        /// <summary>
        /// Pairs with GetParticleRadius on the same solver index, as SetParticleVolume pairs with
        /// GetParticleVolume.
        /// </summary>
        void SetParticleRadius(int solverIndex, float newRadius);
        Material GetParticleMaterial();
        Mesh GetParticleMesh();
        int GetNActiveParticles();
        int GetActiveParticle(int solverIndex);
        float GetParticleVolume(int solverIndex);
        void SetParticleVolume(int solverIndex, float newVolume);
        Vector3 GetParticleVelocity(int solverIndex);
        /// <summary>
        /// KillParticle and IsParticleDead take the same solver index as the getters, so a caller
        /// can test a particle before reading its values.
        /// </summary>
        void KillParticle(int solverIndex);
        bool IsParticleDead(int solverIndex);
    }
}
