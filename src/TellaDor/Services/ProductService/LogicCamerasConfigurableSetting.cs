/*
 * Asset type that holds one camera setting per named view and can be created from the editor's
 * asset menu. ScreenDataModifier stores one of these per screen count, and ProductService merges a
 * product's instance over the default product's instance field by field.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.ProductService
{
    [Serializable]
    [CreateAssetMenu(fileName = "CameraProductSetting.asset", menuName = "ProductData/Settings/CameraProductSetting", order = 3000)]
    public class LogicCamerasConfigurableSetting : global::ConfigurableSetting
    {
        #region FIELDS
        public LogicCameraSetting SimulationCameraSetting;
        public LogicCameraSetting SimulationExternalCameraSetting;
        public LogicCameraSetting PICameraSetting;
        public LogicCameraSetting POCameraSetting;
        public LogicCameraSetting PIReplayDrivingCameraSetting;
        public LogicCameraSetting POReplayDrivingCameraSetting;
        public LogicCameraSetting VRCameraSetting;
        public LogicCameraSetting PassengerCameraSetting;


        #endregion
    }
}
