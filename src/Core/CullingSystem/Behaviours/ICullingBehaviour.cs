/*
 * Contract for objects driven by a culling queue: Initialize receives the queue, one pair of
 * setters switches visible and invisible behaviour, and Destroy ends use.
 */
namespace Core.CullingSystem.Behaviours
{
    public interface ICullingBehaviour
    {
        bool IsVisible { get; }

        void Initialize(CullingQueue queue);

        void SetVisibleBehaviour();
        void SetInvisibleBehaviour();

        /// <summary>
        /// The seven distance setters match the seven valid LodLevel values, VeryNear through
        /// VeryFar, one method per band.
        /// </summary>
        void SetVeryNearDistanceBehaviour();
        void SetNearDistanceBehaviour();
        void SetMidNearDistanceBehaviour();
        void SetMidDistanceBehaviour();
        void SetMidFarDistanceBehaviour();
        void SetFarDistanceBehaviour();
        void SetVeryFarDistanceBehaviour();

        void Destroy();
    }
}
