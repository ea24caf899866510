/*
 * At Start, finds the scene's Manager and registers every DeformableTerrain and every
 * TerrainModifier currently in the scene with it.
 */
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    public class FakeService : MonoBehaviour
    {
        void Start()
        {
            Manager manager = FindObjectOfType<Manager>();
            foreach (DeformableTerrain terrain in FindObjectsOfType<DeformableTerrain>())
            {
                manager.RegisterTerrain(terrain);
            }

            foreach (TerrainModifier modifier in FindObjectsOfType<TerrainModifier>())
            {
                manager.RegisterTerrainModifier(modifier);
            }
        }
    }
}
