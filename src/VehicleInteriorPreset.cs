/*
 * ScriptableObject asset holding local transform values for named interior items of one vehicle
 * id, camera state and circulation direction. VehicleInteriorManager picks the preset matching all
 * three and applies each InteriorData to the transform named by ToPrefabName.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using VehicleDatabase;
using PivotTypeExtensions = TellaDor.Services.AWSCamera.PivotTypeExtensions;
using Object = UnityEngine.Object;

[Serializable]
public class VehicleInteriorPreset : ScriptableObject
{
    [SerializeField][ConstPopup(typeof(MotorVehicleId))] public int id;
    [SerializeField] public TCameraState cameraState;
    [SerializeField] public TellaDor.Services.EnvironmentService.EnvironmentParams.TCirculationDirection circulationDirection;

    [Serializable]
    public struct InteriorData
    {
        [SerializeField] public string itemName;
        [SerializeField] public Vector3 localPosition;
        /// <summary>
        /// Euler angles in degrees, applied as localEulerAngles.
        /// </summary>
        [SerializeField] public Vector3 localRotation;
        [SerializeField] public Vector3 localScale;
        public InteriorData(string itemName, Vector3 localPosition, Vector3 localRotation, Vector3 localScale)
        {
            this.itemName = itemName;
            this.localPosition = localPosition;
            this.localRotation = localRotation;
            this.localScale = localScale;
        }

        /// <summary>
        /// Maps the display name to the transform name: "Rear Mirror" becomes "RearMirror_bn". Only
        /// space characters are removed.
        /// </summary>
        public string ToPrefabName()
        {
            return itemName.Replace(" ", "") + "_bn";
        }
    }

    [SerializeField]
    public List<InteriorData> itemsStatus = new List<InteriorData>();
}
