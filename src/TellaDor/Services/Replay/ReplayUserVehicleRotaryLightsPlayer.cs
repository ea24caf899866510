using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Replays the rotating-light state of a vehicle by driving its animator "Rotate" bool and
    /// attaching the lights to the vehicle's containers.
    /// </summary>
    public class ReplayUserVehicleRotaryLightsPlayer : ReplayBasePlayer<ReplayBoolData>
    {
        #region Vars

        // **********************
        [Inject] private ISceneReplayService replayService;
        private VehicleLightsDescriptor vehicleLightsDescriptor;

        /// <summary>
        ///vehicle id
        /// </summary>
        private int vehicleId;

        private bool placedLights;

        /// <summary>
        ///animator of vehicle to deactivate the animator with the rotative lights
        /// </summary>
        private Animator _animator;

        private GameObject vehicle;

        #endregion
        #region Functions

        public override void InitPlayer()
        {
            vehicleLightsDescriptor = GetComponent<VehicleLightsDescriptor>();
        }


        public override void LoadDefaultData(BinaryReader reader)
        {
            // Must match what the recorder's DefaultData writes first: the vehicle InstanceID.
            vehicleId = reader.ReadInt32();
        }

        protected override void DoDestroy()
        {

        }


        /// <summary>
        /// sets the data of index to the rotary lights and sets the animator visibility
        /// to false in the player when currentState is true
        /// </summary>
        /// <param name="index"></param>
        public override void Play(int index)
        {
            // Lights are placed once, on the first played frame, because the vehicle may not exist
            // at init.
            if (!placedLights)
            {
                PositioningRotaryLights();
            }

            if (ObjectUtil.IsNull(vehicle))
            {
                vehicle = replayService.GetReplayObjectById(vehicleId);
                _animator = vehicle.GetComponentInChildren<Animator>();

            }


            // Reads the recorded state for the requested frame.
            ReplayBoolData currentStatus = RecordData.Get(index);

            if (_animator != null)
            {
                SetLocalAnimator(_animator.GetLayerIndex("RotativeLight"), currentStatus);
            }
        }


        /// <summary>
        /// sets localy the animator visibility to true or false
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="currentStatus"></param>
        private void SetLocalAnimator(int layer, ReplayBoolData currentStatus)
        {
            // Only the "Rotate" bool is set; the layer argument is not used.
            _animator.SetBool("Rotate", currentStatus.Status);
        }

        /// <summary>
        /// Search for the equivalent static lights of the current vehicle
        /// and locates it in the corresponding lights
        /// </summary>
        private void PositioningRotaryLights()
        {
            // Set before the lookup so a vehicle without containers is not searched again every
            // frame.
            placedLights = true;
            SelectionRotatingLightContainerDescriptor selectionRotatingLightContainerDescriptor = replayService.GetReplayObjectById(vehicleId).GetComponent<SelectionRotatingLightContainerDescriptor>();

            if (ObjectUtil.IsNotNull(selectionRotatingLightContainerDescriptor))
            {
                //search the containers
                for (int i = 0; i < selectionRotatingLightContainerDescriptor.selectionRotatingLightContainers.Count; i++)
                {
                    // Indexed by container count, so RotatingLights must hold at least as many
                    // entries as there are containers.
                    vehicleLightsDescriptor.RotatingLights[i].transform.SetParent(selectionRotatingLightContainerDescriptor.selectionRotatingLightContainers[i]);
                    vehicleLightsDescriptor.RotatingLights[i].transform.localPosition = Vector3.zero;
                    vehicleLightsDescriptor.RotatingLights[i].transform.localRotation = Quaternion.identity;
                }
            }
        }
        #endregion
    }
}
