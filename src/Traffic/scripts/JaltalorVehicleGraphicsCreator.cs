/*
 * Initializes a vehicle graphics descriptor once. For each of the minimap icon, dust particle
 * system and dip light, it instantiates the prefab under its pivot when both are set, keeping the
 * dust and light instances on the descriptor. When a pair is incomplete it marks the creator
 * invalid and logs an error with the descriptor's name.
 */
using Zenject;
using UnityEngine;
using TellaDor.SimulatorModes;

namespace Traffic.scripts
{
    public class JaltalorVehicleGraphicsCreator : DescriptorCreators<JALTALORTrafficVehicleGraphicsDescriptor, JaltalorVehicleGraphicsCreator>, IDescriptorCreators
    {
        public bool Validate { get; set; }

        string log = "Faltan componentes en el descriptor JALTALORTrafficVehicleGraphicsCreator ";
        public override void InitializeCreator(TellaDor.SimulatorModes.Mode mode)
        {
            // Both the creator's and the descriptor's flags are set before anything is
            // instantiated, so a repeated call only logs a warning and returns.
            if (_initialized || Descriptor.IsInitialized)
            {
                Debug.LogWarning($"El descriptor {Descriptor} de {Descriptor.gameObject} se está intentando inicializar y ya está inicializado");
                return;
            }

            _initialized = Descriptor.IsInitialized = true;
            
            //Componentes obligatorios del creator
            Validate = true;
            // Validate is reset to true on each run, and a missing pair clears it without stopping
            // the remaining pairs.
            if (ObjectUtil.IsNotNull(Descriptor.MinimapIconPivot) && ObjectUtil.IsNotNull(Descriptor.MinimapIcon))
            {
                GameObject.Instantiate(Descriptor.MinimapIcon, Descriptor.MinimapIconPivot);
            }
            else
                Validate = false;        

            if (ObjectUtil.IsNotNull(Descriptor.DustParticleSystemPivot) && ObjectUtil.IsNotNull(Descriptor.DustParticleSystem))
            {
                Descriptor.DustParticleClone = GameObject.Instantiate(Descriptor.DustParticleSystem, Descriptor.DustParticleSystemPivot);      
            }
            else
                Validate = false;

            if (ObjectUtil.IsNotNull(Descriptor.DipLightPivot) && ObjectUtil.IsNotNull(Descriptor.DipLight))
            {
                Descriptor.DipLightClone = GameObject.Instantiate(Descriptor.DipLight, Descriptor.DipLightPivot).gameObject;
            }
            else
                Validate = false;

            if(!Validate) Debug.LogError(log + Descriptor.name);
        }
    }
}
