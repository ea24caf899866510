/*
 * Base ScriptableObject for camera behaviour settings. It holds an id, the behaviour kind, the
 * pivot type, a target and a pivot, and each subclass constructor presets the kind and often the
 * pivot type.
 */
using HutongGames.PlayMaker;
using Sirenix.Serialization;
using System;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    public abstract class AbstractCameraBehaviourData : ScriptableObject, ICameraBehaviourData
    {
        public PIVOT_TYPE PivotType
        {
            get { return pivotType; }
            set { pivotType = value; }
        }

        /// <summary>
        /// Unity serializes only this id. The pivot type is marked NonSerialized, and Unity does
        /// not serialize auto-properties, so those values come from constructors or runtime
        /// assignment.
        /// </summary>
        [SerializeField]
        protected string id;
        /// <summary>
        /// El tipo de camara que hemos seleccionado
        /// </summary>
        [NonSerialized]
        protected PIVOT_TYPE pivotType;

        public string ID
        {
            get { return id; }
            set { id = value; }
        }

        public CAMERA_BEHAVIOUR Behaviour { get; set; }
        public GameObject Target { get; set; }
        public Pivot Pivot { get; set; }

        public ICameraBehaviourData Copy()
        {
            // MemberwiseClone makes a shallow copy, so the clone shares the same Target and Pivot
            // object references as the original.
            return (AbstractCameraBehaviourData)MemberwiseClone();
        }

        /// <summary>
        /// Console debug result.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}: ID [{1}], Behaviour [{2}]", GetType().Name, ID, Behaviour);
        }
    }
}
