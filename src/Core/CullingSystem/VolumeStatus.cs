/*
 * Visible whenever inside the volume, even when outside the frustum or occluded.
 */
namespace Core.CullingSystem
{
    public class VolumeStatus : CullingStatus
    {
        public bool isInsideVolume;

        public override bool IsVisible()
        {
            return base.IsVisible() || isInsideVolume;
        }
    }
}
