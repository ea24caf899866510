/*
 * Records whether a vehicle's rotating lights are turning, read from the Rotate bool of the
 * vehicle's animator. Init starts in NotReady and, if needed, waits for the lights controller's
 * OnReady; DefaultData then writes the vehicle's instance id and locates the animator. From then
 * on, HasToRecord samples the flag on each check, and DoRecord writes it as one byte when it has
 * changed or on the first frame.
 */
using System.Linq;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayUserVehicleRotaryLightsRecorder : ReplayBaseRecorder
    {
        #region Vars

        // **********************
        [Inject] private IVehicleLightsController _vehicleLights;

        private VehicleLightsDescriptor _vehicleLightsDescriptor;
        
        /// <summary>
        ///animator of vehicle to deactivate the animator with the rotative lights
        /// </summary>
        private Animator _animator;

        private ReplayBoolData data;
        private ReplayBoolData currentData;

        #endregion
        #region Functions

        protected override void Init()
        {
            Status = RecordStatus.NotReady;
            _vehicleLightsDescriptor = GetComponent<VehicleLightsDescriptor>();

            // The animator is still unset at this point, so both samples start as false.
            data = CurrentStatus();
            currentData = CurrentStatus();

            // If the controller is already ready, defaults are written at once. Otherwise the
            // OnReady handler runs DefaultData later and unsubscribes itself so it runs only once.
            if (_vehicleLights.IsReady)
            {
                DefaultData();
                return;
            }

            _vehicleLights.OnReady += OnVehicleLightsReady;
        }

        private ReplayBoolData CurrentStatus()
        {
            if (ObjectUtil.IsNull(_animator))
            {
                return new ReplayBoolData(false);
            }
            return new ReplayBoolData(_animator.GetBool("Rotate"));
        }

        private void OnVehicleLightsReady()
        {  
            _vehicleLights.OnReady -= OnVehicleLightsReady;
            DefaultData();
        }

        private void DefaultData()
        {
            int instanceID = _vehicleLightsDescriptor.Vehicle.GetComponent<RegistrableIdentity>().InstanceID;
            // This instance id is the default data that ReplayUserVehicleRotaryLightsPlayer reads
            // back in LoadDefaultData to find the vehicle during playback.
            Writer.Write(instanceID);

            _animator = _vehicleLightsDescriptor.Vehicle.gameObject.GetComponentInChildren<Animator>();
            if(ObjectUtil.IsNull(_animator))
            {
                // Falls back to the animator exposed by RotaryLightsAnimationSync when no child
                // has one.
                _animator = _vehicleLightsDescriptor.Vehicle.gameObject.GetComponent<RotaryLightsAnimationSync>().RotaryLightAnimator;
            }
            Status = RecordStatus.Ready;
        }

        protected override void WriteDefaultData()
        {

        }

        protected override void DoRecord()
        {
            // The sample taken in HasToRecord becomes the new baseline for later change checks.
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            currentData = CurrentStatus();
            // Only the flag is compared, so a switch from false to true records once, and steady
            // frames write nothing after the first.
            return !data.Status.Equals(currentData.Status) || FirstFrame;
        }

        public override RecorderID ID => RecorderID.USERVEHICLE_ROTARYLIGHTS;

        public override bool ShouldAddRecorder()
        {
            // The recorder is added only to objects with a VehicleLightsDescriptor that lists at
            // least one rotating light.
            return ObjectUtil.IsNotNull(GetComponent<VehicleLightsDescriptor>()) && GetComponent<VehicleLightsDescriptor>().RotatingLights.Any();
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();

            // Rate is set after the base defaults so it replaces their value.
            Rate = 8;
        }

        #endregion
    }
}
