/*
 * Serializable asset holding two editable lists, logic camera settings and camera behaviour data,
 * both empty when created.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;

[Serializable]
public class VehicleCameraSettings : ScriptableObject
{
    [SerializeField] public List<LogicCameraSetting> CameraSettings = new List<LogicCameraSetting>();
    [SerializeField] public List<AbstractCameraBehaviourData> BehaviourData = new List<AbstractCameraBehaviourData>();
}
