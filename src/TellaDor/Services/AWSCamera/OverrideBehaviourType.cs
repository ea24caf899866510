using System;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// This class is meant as a container of override behaviour settings. This class is meant as a container of 
    /// override behaviour assigned to pivots. Its fields and attributes can be consulted in the inspector and are used 
    /// as a data structure.
    /// </summary>
    [Serializable]
    public class OverrideBehaviourType
    {
        /// <summary>
        /// The pivot type.
        /// </summary>
        public PIVOT_TYPE PivotType;

        /// <summary>
        /// The camera behaviour to override
        /// </summary>
        public CAMERA_BEHAVIOUR OverrideCameraBehaviour;
        
        /// <summary>
        /// The camera behaviour to override for VR
        /// </summary>
        public CAMERA_BEHAVIOUR OverrideCameraBehaviourVR;
        
        /// <summary>
        /// Only the pivot type is set here; both behaviours keep the enum default until set in the
        /// inspector.
        /// </summary>
        public OverrideBehaviourType(PIVOT_TYPE pivotType)
        {
            this.PivotType = pivotType;
        }
    }
}
