/*
 * Exposes a settable occlusion switch together with a settable distance value.
 */
namespace Core.CullingSystem
{
    public interface IOccludable
    {
        bool Occludable { get; set; }
        float OccludableDistance { get; set; }
    }
}
