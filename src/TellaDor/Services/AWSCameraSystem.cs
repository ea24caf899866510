using System.Linq;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Builds logic cameras with the camera factory and configures them: the render setting, the
    /// pivot (its offsets for the pivot type) and the behaviour, alone or all together. Behaviours
    /// given by their enum take their data from the bound behaviour data.
    /// </summary>
    public class AWSCameraSystem : IAWSCameraSystem
    {
        const string logTag = "AWSCameraSystem";

        private readonly IFactory<LogicCameraSetting, CamParams, ILogicCamera> _cameraFactory;
        private readonly AbstractCameraBehaviourData[] _behaviourData;

        public AWSCameraSystem(IFactory<LogicCameraSetting, CamParams, ILogicCamera> cameraFactory,
            [InjectOptional] AbstractCameraBehaviourData[] behaviourData)
        {
            _cameraFactory = cameraFactory;
            _behaviourData = behaviourData ?? new AbstractCameraBehaviourData[0];
        }

        public ILogicCamera CreateCamera(LogicCameraSetting setting, CamParams camParams)
        {
            return _cameraFactory.Create(setting, camParams ?? new CamParams());
        }

        public void ApplyUsing(ILogicCamera camera, Pivot pivot, CAMERA_BEHAVIOUR cameraBehaviour, GameObject cameraBehaviourTarget, LogicCameraSetting setting)
        {
            AbstractCameraBehaviourData template = _behaviourData.FirstOrDefault(b => b != null && b.Behaviour == cameraBehaviour);
            if (template == null)
            {
                Debug.LogError($"{logTag} No behaviour data for {cameraBehaviour}");
                return;
            }
            ICameraBehaviourData behaviour = template.Copy();
            behaviour.Target = cameraBehaviourTarget;
            behaviour.Pivot = pivot;
            ApplyUsing(camera, pivot, behaviour, setting);
        }

        public void ApplyUsing(ILogicCamera camera, Pivot pivot, ICameraBehaviourData behaviour, LogicCameraSetting setting)
        {
            if (camera == null)
                return;
            if (setting != null && setting != camera.Setting)
                ChangeRenderMode(camera, setting);
            if (pivot != null && behaviour != null)
                ChangePivot(camera, pivot, behaviour.PivotType);
            ChangeBehaviour(camera, behaviour);
        }

        /// <summary>
        /// A camera object that is a logic camera is configured as one; any other object is
        /// placed on the pivot at the offsets of the behaviour's pivot type.
        /// </summary>
        public void ApplyUsing(GameObject camera, Pivot pivot, ICameraBehaviourData behaviour, LogicCameraSetting setting)
        {
            if (camera == null)
                return;
            ILogicCamera logicCamera = camera.GetComponent<ILogicCamera>();
            if (logicCamera != null)
            {
                ApplyUsing(logicCamera, pivot, behaviour, setting);
                return;
            }
            if (pivot == null)
                return;
            camera.transform.SetParent(pivot.transform, false);
            PivotTypeIsUsed info = behaviour != null ? pivot.GetPivotTypeInfo(behaviour.PivotType) : null;
            camera.transform.localPosition = info != null ? info.PositionOffset : Vector3.zero;
            camera.transform.localEulerAngles = info != null ? info.RotationOffset : Vector3.zero;
        }

        public void ChangeBehaviour(ILogicCamera camera, ICameraBehaviourData behaviour)
        {
            if (camera == null || behaviour == null)
                return;
            camera.ChangeBehaviour(behaviour);
        }

        /// <summary>
        /// A pivot that does not offer the type keeps the camera where it is.
        /// </summary>
        public void ChangePivot(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
        {
            if (camera == null || pivot == null || pivot.GetPivotTypeInfo(type) == null)
                return;
            camera.ChangePivot(pivot, type);
        }

        public void ChangeRenderMode(ILogicCamera camera, LogicCameraSetting setting)
        {
            if (camera == null || setting == null)
                return;
            camera.ChangeRenderMode(setting, changed => Debug.Log($"{logTag} {changed.CameraGameObject.name} renders with {setting.Id}"));
        }
    }
}
