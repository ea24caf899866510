/*
 * Culling state for one camera's report or for the sphere's combined result. It counts as visible
 * only when inside a frustum and not occluded.
 */
namespace Core.CullingSystem
{
    public class CullingStatus
    {
        public bool isFrustumVisible;
        public bool isOccluded;
        public LodLevel lodLevel;

        public CullingStatus()
        {

        }

        public CullingStatus(bool isFrustumVisible, LodLevel lodLevel)
        {
            this.isFrustumVisible = isFrustumVisible;
            this.lodLevel = lodLevel;
            // New reports start unoccluded; the sphere's occlusion check sets this flag later.
            this.isOccluded = false;
        }

        public virtual bool IsVisible()
        {
            return isFrustumVisible && !isOccluded;
        }
    }
}
