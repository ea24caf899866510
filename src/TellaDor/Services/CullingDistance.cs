using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The distances, in metres, that end each culling level of a camera, from very near to very
    /// far (see Core.CullingSystem.LodLevel); beyond the last one objects are culled.
    /// </summary>
    [CreateAssetMenu(fileName = "CullingDistance.asset", menuName = "ScenerySetting/Culling Distance", order = 2000)]
    public class CullingDistance : ScriptableObject
    {
        public float[] cullingDistances = new float[] { 15, 30, 50, 100, 150, 200, 300 };
    }
}
