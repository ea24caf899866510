/*
 * Unity asset holding a list of TSLaneInfo.VehicleType values; FormerlySerializedAs lets data
 * saved under assignedTypes load into allowedLanes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace TellaDor.Services.Infraction
{
    public class VehicleAllowedLanes : ScriptableObject
    {
        #region Atributtes

        [FormerlySerializedAs("assignedTypes")]
        public List<TSLaneInfo.VehicleType> allowedLanes;
        #endregion
    
    }
}
