/*
 * Contract for culling volumes, which switch behaviour on visibility and on whether the viewer is
 * inside or outside.
 */
namespace Core.CullingSystem.Behaviours
{
    public interface IVolumeBehaviour
    {
        bool IsVisible { get; }

        void Initialize(CullingQueue queue);
        void Destroy();

        void SetVisibleBehaviour();
        void SetInvisibleBehaviour();
        void SetInsideBehaviour();
        void SetOutsideBehaviour();
    }
}
