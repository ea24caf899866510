/*
 * Turns a column of terrain height at one sample into Obi fluid particles. CreateParticleColumn
 * resolves samples beyond the edge to the neighbour terrain through NeighbourUtils and converts
 * the height into particles one ParticleDiameter apart. For each particle it adds a distribution
 * point to the emitter shape and a matching BornParticleData, holding an equal share of the
 * column's volume, to the caller's list. It returns the leftover fraction of a particle so the
 * next call can carry it over. DebugCreateParticles stacks a given count of particles at a world
 * position, and both methods do nothing while the solver is disabled.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using UnityEngine;

using Obi;

namespace TellaDor.Services.DeformableTerrains
{
    public class ParticleGenerator
    {
        public delegate void ParticlesAddedEventHandler(float volume, bool startSmall);
        
        Obi.ObiSolver _obiSolver;
        DeformableTerrain _terrain;
        DeformableTerrain.SizeDataStruct _terrainSizeData;
        Obi.ObiEmitter _obiEmitter;
        Obi.ObiEmitterShape _obiEmitterShape;

        public ParticleGenerator(Obi.ObiSolver solver, DeformableTerrain terrain, Obi.ObiEmitter emitter)
        {
            _terrain = terrain;
            _terrainSizeData = _terrain.SizeData;
            _obiEmitter = emitter;
            _obiSolver = solver;
            _obiEmitterShape = emitter.GetComponent<Obi.ObiEmitterShape>();
        }

        //Returns the height percentage of a particle that has not been born yet.
        public float CreateParticleColumn(List<Manager.BornParticleData> particleData, int sampleX, int sampleZ, float height, float accumulatedHeightPercentage = 0, bool isNormalized = true, float heightOffset = 0) //Returns height percentage of last particle position
        {
            //Early failure
            if (!_obiSolver.enabled || height <= 0)
            {
                return accumulatedHeightPercentage;
            }
            
            DeformableTerrain targetTerrain = _terrain;
            DeformableTerrain neighbourTerrain;
            // Remaps out-of-range indices onto the neighbour that holds them; the sizes used
            // afterwards still come from this terrain's size data.
            if (NeighbourUtils.GetNeighbourFromSample(ref _terrain.SizeData, ref _terrain.NeighbourData, ref sampleX, ref sampleZ, out neighbourTerrain))
            {
                targetTerrain = neighbourTerrain;
            }

            if (isNormalized)
            {
                height *= _terrainSizeData.MaxSizeY;
            }

            float destroyedParticleHeight = MeshUtils.FindMinParticleHeightWithNoCollision(targetTerrain, _terrainSizeData.ParticleRadius, sampleX, sampleZ, _terrainSizeData.NumSamplesX, _terrainSizeData.NumSamplesZ);
            // When the column is taller than one diameter, whole diameters of
            // destroyedParticleHeight are subtracted from the particle count, and a value near 0
            // counts as none. The same height also raises the column's starting position.
            int destroyedParticles = height > _terrainSizeData.ParticleDiameter ? Mathf.FloorToInt((Mathf.Approximately(destroyedParticleHeight, 0) ? 0 : destroyedParticleHeight) / _terrainSizeData.ParticleDiameter) : 0;

            // Carries in the fraction left over from a previous call. A diameter of 0.5, height
            // 1.1 and accumulated 0.4 give a height of 1.3, two particles and a returned fraction
            // of about 0.6.
            float accumulatedHeightOffset = accumulatedHeightPercentage * _terrainSizeData.ParticleDiameter;
            height = height + accumulatedHeightOffset;

            float heightOffsetResult = (height % _terrainSizeData.ParticleDiameter)/_terrainSizeData.ParticleDiameter; //Height percentage of last particle born

            int numOfParticles = Mathf.FloorToInt(height / _terrainSizeData.ParticleDiameter) - destroyedParticles;
            if(numOfParticles > 0)
            {
                // Caps the count to the emitter's remaining capacity.
                if (_obiEmitter.ActiveParticles + numOfParticles > _obiEmitter.NumParticles)
                {
                    numOfParticles = _obiEmitter.NumParticles - _obiEmitter.ActiveParticles;
                    
                }

                //Particles are centered
                Vector3 pos = targetTerrain.GetPositionFromSample(sampleX, sampleZ, true);
                pos.y += destroyedParticleHeight;
                pos.y += heightOffset;
                // Distribution points are stored as offsets from the emitter's position.
                pos = pos - _obiEmitter.transform.position;

                // Splits the sample's footprint times the full column height evenly. Samples of
                // 0.5 x 0.5, height 1.3 and 2 particles give 0.1625 each.
                float particleVolume = _terrainSizeData.SampleSizeX * _terrainSizeData.SampleSizeZ * height / numOfParticles;

                // Particles stack upward one diameter apart from the base position, each paired
                // with one BornParticleData entry in the same order.
                for (int i = 0; i < numOfParticles; i++)
                {
                    Vector3 particlePos = pos + new Vector3(0, i * _terrainSizeData.ParticleDiameter, 0);
                    _obiEmitterShape.distribution.Add(new ObiEmitterShape.DistributionPoint(particlePos, Vector3.zero, _obiEmitterShape.color));
                    particleData.Add(new Manager.BornParticleData(particleVolume, _terrainSizeData.ParticleRadius));
                }
            }

            return heightOffsetResult;
        }

        /// <summary>
        /// Starts one radius above pos so the first particle rests on it. The float count is
        /// compared directly, so 2.5 produces three particles.
        /// </summary>
        public void DebugCreateParticles(ref List<Manager.BornParticleData> particleData, Vector3 pos, float nParticles, float volumePerParticle)
        {
            if (!_obiSolver.enabled)
            {
                return;
            }

            for (int i = 0; i < nParticles; i++)
            {
                particleData.Add(new Manager.BornParticleData(volumePerParticle, _terrainSizeData.ParticleRadius));
                Vector3 _pos = pos + new Vector3(0, i * _terrainSizeData.ParticleDiameter + _terrainSizeData.ParticleRadius, 0);
                _obiEmitterShape.distribution.Add(new ObiEmitterShape.DistributionPoint(_pos, Vector3.zero, _obiEmitterShape.color));
            }
        }
    }
}
