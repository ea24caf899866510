/*
 * Input component whose modules come from an array set in the editor instead of the base class's
 * field lookup, with its data stored through Odin serialization callbacks into serializationData.
 */
using JetBrains.Annotations;
using Sirenix.OdinInspector;
using Sirenix.Serialization;
using UnityEngine;
using static VehicleDynamics.Utils;
using Zenject;

namespace VehicleDynamics.Input
{
    [ShowOdinSerializedPropertiesInInspector]
    public class ConfigurableInput : BaseInput, ISerializationCallbackReceiver, ISupportsPrefabSerialization
    {
        /// <summary>
        /// Separate from BaseInput's private array of the same name, which receives this reference
        /// during injection.
        /// </summary>
        [SerializeField] private BaseInputModule[] inputModules;
        
        [SerializeField, HideInInspector]
        private SerializationData serializationData;

        protected override BaseInputModule[] GetInputModules()
        {
            // Returned unfiltered, so modules whose enabled flag is false are still injected,
            // initialized and updated.
            return inputModules;
        }

        SerializationData ISupportsPrefabSerialization.SerializationData {
            get { return this.serializationData; }
            set { this.serializationData = value; }
        }

        public void OnBeforeSerialize()
        {
            UnitySerializationUtility.SerializeUnityObject(this, ref this.serializationData);
        }

        public void OnAfterDeserialize()
        {
            UnitySerializationUtility.DeserializeUnityObject(this, ref this.serializationData);
        }
    }
}
