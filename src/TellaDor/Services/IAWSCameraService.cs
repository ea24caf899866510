/*
 * A scene camera service. It exposes the main camera, its logic camera and the current pivot, and
 * switches cameras by pivot type, by an optional position, or to driving. It changes behaviour
 * either by an enum or by a data object, and raises pivot-change, creation and ceiling events. It
 * also enables groups of cameras and takes breathalyzer and tiredness levels.
 */
using UnityEngine;

namespace TellaDor.Services {
    using TellaDor.Services.AWSCamera;
    
    public interface IAWSCameraService : ISceneService, IService {
        Transform MainCamera { get; }
        ILogicCamera MainLogicCamera { get; }
        GameObject CurrentPivot { get; }

        void SetCamera(PIVOT_TYPE pivotType);
        void SetCamera(PIVOT_TYPE pivotType, int position);
        void SetDrivingCamera();
        void RequestConfiguration();

        TellaDor.Services.AWSCamera.Pivot NextPivot(PIVOT_TYPE pType);
        /// <summary>
        /// Both ChangeBehaviour overloads take the same target and pivot; they differ only in
        /// whether the behaviour comes as a CAMERA_BEHAVIOUR or as an ICameraBehaviourData.
        /// </summary>
        void ChangeBehaviour(CAMERA_BEHAVIOUR behaviour, GameObject target, TellaDor.Services.AWSCamera.Pivot pivot);
        void ChangeBehaviour(ICameraBehaviourData behaviourData, GameObject target, TellaDor.Services.AWSCamera.Pivot pivot);

        //EVENTS
        event CameraPivotChanged OnCameraPivotChanged;
        /// <summary>
        /// Subscribers must match the CameraPivotChanged, LogicCameraCreated and CeilingChanged
        /// delegate signatures respectively.
        /// </summary>
        event LogicCameraCreated OnCameraCreated;
        event CeilingChanged OnCeilingChanged;

        void EnableCameras(bool enable);
        void EnablePassengerCamera(bool enable);
        void EnableCamerasWithLayer(bool enable, string layer);

        /// <summary>
        /// The level handlers receive the level value itself, while the OnNext handlers receive
        /// only a bool.
        /// </summary>
        void OnBreathalyerLevel(BreathalyzerLevel level);
        void OnTirednessLevel(TirednessLevel level);
        void OnNextBreathalyerLevel(bool nextLevel);
        void OnNextTirednessLevel(bool nextLevel);
    }
}
