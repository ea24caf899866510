/*
 * Vegetation scene service whose distances and densities are set either from a VegetationSetting
 * preset or from three raw floats. It also adds or removes cameras.
 */
using TellaDor.Services.SceneryService;
using UnityEngine;

namespace TellaDor.Services
{
    public interface IVegetationService : ISceneService
    {
        void UpdateVegetationDistances(VegetationSetting.VegetationDistance vd);
        /// <summary>
        /// The float overloads take vegetation, tree and billboard for distance, and tree, plant
        /// and grass for density, in those orders.
        /// </summary>
        void UpdateVegetationDistances(float vegetationDist, float treeDist, float billboardDist);
        void UpdateVegetationDensity(VegetationSetting.VegetationDensity vd);
        void UpdateVegetationDensity(float treeDens, float plantDens, float grassDens);

        void AddCamera(Camera camera);
        void RemoveCamera(Camera camera);
    }
}
