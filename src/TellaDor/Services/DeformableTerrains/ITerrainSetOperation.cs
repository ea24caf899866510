using UnityEngine;

namespace TellaDor.Services.DeformableTerrains
{
    /// <summary>
    /// From DeformableTerrains external usage documentation
    /// This interface is implemented by the set operation classes, which can additionally be registered in the DeformableTerrain component.
    /// </summary>
    public interface ITerrainSetOperation
    {
        /// <summary>
        /// Runs one set operation on a terrain; sizes and neighbours come by ref so the operation
        /// can change them.
        /// </summary>
        float Execute(DeformableTerrain terrain, ref DeformableTerrain.SizeDataStruct sizes, ref DeformableTerrain.NeighbourDataStruct neighbours, 
                      TerrainSetOperationData data);
    }
}
