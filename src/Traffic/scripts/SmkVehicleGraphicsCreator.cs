using UnityEngine;

namespace TellaDor.MyCrosstales
{
    /// <summary>
    /// Builds the graphics of an SMK traffic vehicle from its descriptor: the minimap icon, the
    /// dust particles and the dip light are instantiated under their pivots.
    /// </summary>
    public class SmkVehicleGraphicsCreator : DescriptorCreators<SMKTrafficVehicleGraphicsDescriptor, SmkVehicleGraphicsCreator>, IDescriptorCreators
    {
        public bool Validate { get; set; }

        /// <summary>
        /// Runs once per descriptor; a descriptor with missing parts is still marked initialized.
        /// </summary>
        public override void InitializeCreator(TellaDor.SimulatorModes.Mode mode)
        {
            if (_initialized || Descriptor.IsInitialized)
            {
                Debug.LogWarning($"The descriptor {Descriptor} of {Descriptor.gameObject} is already initialized");
                return;
            }

            _initialized = Descriptor.IsInitialized = true;

            Validate = true;
            if (ObjectUtil.IsNotNull(Descriptor.MinimapIconPivot) && ObjectUtil.IsNotNull(Descriptor.MinimapIcon))
                Object.Instantiate(Descriptor.MinimapIcon, Descriptor.MinimapIconPivot);
            else
                Validate = false;

            if (ObjectUtil.IsNotNull(Descriptor.DustParticleSystemPivot) && ObjectUtil.IsNotNull(Descriptor.DustParticleSystem))
                Descriptor.DustParticleClone = Object.Instantiate(Descriptor.DustParticleSystem, Descriptor.DustParticleSystemPivot);
            else
                Validate = false;

            if (ObjectUtil.IsNotNull(Descriptor.DipLightPivot) && ObjectUtil.IsNotNull(Descriptor.DipLight))
                Descriptor.DipLightClone = Object.Instantiate(Descriptor.DipLight, Descriptor.DipLightPivot).gameObject;
            else
                Validate = false;

            if (!Validate) Debug.LogError("Missing components in the SmkVehicleGraphicsCreator descriptor " + Descriptor.name);
        }
    }
}
