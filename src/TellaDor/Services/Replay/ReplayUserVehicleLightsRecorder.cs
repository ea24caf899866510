using System.Collections.Generic;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records the on or off state of every light group of the user vehicle, in the order of
    /// ReplayUserVehicleLightsPlayer.ShaderKeys, writing a frame only when one of them changes.
    /// </summary>
    public class ReplayUserVehicleLightsRecorder : ReplayBaseRecorder
    {
        [Inject] private IVehicleLightsController lightsController;

        private VehicleLightsDescriptor descriptor;
        private MaterialPropertyBlock block;
        private ReplayMultipleBoolData data;
        private ReplayMultipleBoolData currentData;

        public override RecorderID ID => RecorderID.USERVEHICLE_LIGHTS;

        /// <summary>
        /// Nothing is recorded until the lights controller is ready; the vehicle id, the default
        /// data, is written at that moment so it still comes before the first frame.
        /// </summary>
        protected override void Init()
        {
            Status = RecordStatus.NotReady;
            descriptor = GetComponent<VehicleLightsDescriptor>();
            block = new MaterialPropertyBlock();

            if (lightsController.IsReady)
            {
                DefaultData();
                return;
            }

            lightsController.OnReady += OnLightsReady;
        }

        private void OnLightsReady()
        {
            lightsController.OnReady -= OnLightsReady;
            DefaultData();
        }

        private void DefaultData()
        {
            Writer.Write(descriptor.Vehicle.GetComponent<RegistrableIdentity>().InstanceID);
            data = CurrentStatus();
            currentData = data;
            Status = RecordStatus.Ready;
        }

        protected override void WriteDefaultData()
        {
        }

        protected override void DoRecord()
        {
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            return !data.Equals(currentData) || FirstFrame;
        }

        protected override void Dispose()
        {
            lightsController.OnReady -= OnLightsReady;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 3;
        }

        /// <summary>
        /// The blinkers are read back from the vehicle's shader flags, like the network lights sync
        /// does, because the controller reports the blinker switch and not the lit phase.
        /// </summary>
        private ReplayMultipleBoolData CurrentStatus()
        {
            bool leftBlinker = false;
            bool rightBlinker = false;
            SkinnedMeshRenderer meshRenderer = descriptor.Vehicle.mainSkinnedMesh;
            if (meshRenderer)
            {
                meshRenderer.GetPropertyBlock(block);
                leftBlinker = block.GetFloat("_LBlinker") == 1;
                rightBlinker = block.GetFloat("_RBlinker") == 1;
            }

            return new ReplayMultipleBoolData(new List<bool>
            {
                lightsController.GetLightStatus(VehicleLightsController.LightID.SideLight),
                lightsController.GetLightStatus(VehicleLightsController.LightID.DippedBeam),
                lightsController.GetLightStatus(VehicleLightsController.LightID.FullBeam),
                lightsController.GetLightStatus(VehicleLightsController.LightID.RearFog),
                lightsController.GetLightStatus(VehicleLightsController.LightID.FrontFog),
                leftBlinker,
                rightBlinker,
                lightsController.GetLightStatus(VehicleLightsController.LightID.RearGear),
                lightsController.GetLightStatus(VehicleLightsController.LightID.Brake),
                lightsController.GetLightStatus(VehicleLightsController.LightID.Emergency),
                lightsController.GetLightStatus(VehicleLightsController.LightID.Rotary),
                lightsController.GetLightStatus(VehicleLightsController.LightID.FrontWorkLight),
                lightsController.GetLightStatus(VehicleLightsController.LightID.BackWorkLight)
            });
        }
    }
}
