/*
 * Drives a snow plow's visuals from its controller state. Each frame, the left and right blade
 * parts are yawed and the lift parts pitched by the controller's percentages. On every blade-mode
 * change, the collider pair for floating or normal mode is switched. The constructor subscribes to
 * the mode event and applies the current mode once, so the colliders are correct before any change
 * occurs; Dispose removes that subscription. A helper can also send the floating-mode flag to the
 * server through the network message service.
 */
using DG.Tweening;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;

namespace VehicleDynamics
{
    using static SnowPlowDescriptor;

    public class SnowPlowAnimationHandler : IUserVehicleBehaviourDeprecated
    {
        private ISnowPlow  _snowPlow;
        private SnowPlowDescriptor _snowPlowDescriptor;
        private INetworkMessageService _networkMessageService;

        public SnowPlowAnimationHandler(ISnowPlow snowPlow, SnowPlowDescriptor snowPlowDescriptor, INetworkMessageService networkMessageService)
        {
            _snowPlow = snowPlow;
            _snowPlowDescriptor = snowPlowDescriptor;
            _networkMessageService = networkMessageService;
            this._snowPlow.OnChangeBladeMode += OnChangeBladeMode;
            OnChangeBladeMode();
        }

        private void OnChangeBladeMode()
        {
            foreach (SnowPlowObjects snow in _snowPlowDescriptor.snowPlowObjects)
            {
                // Exactly one collider of each pair is active: the floating one while
                // IsInFloatingMode is true, the normal one otherwise.
                snow._floatingModeCollider.SetActive(_snowPlow.IsInFloatingMode);
                snow._normalModeCollider.SetActive(!_snowPlow.IsInFloatingMode);
            }
        }

        private void SendIsFloatingModeMessage(bool value)
        {
            // Sends the flag from client to server as a single-bool message of type
            // ChangeSnowBladeFloatingMode.
            this._networkMessageService.ClientSendMessageToServer(NetMessageType.ChangeSnowBladeFloatingMode, new SingleBoolNetMessage(value));
        }

        public void OnUpdate()
        {
            RotateBlade();
            LiftBlade();
        }

        public void Dispose()
        {
            this._snowPlow.OnChangeBladeMode -= OnChangeBladeMode;
        }

        private void RotateBlade()
        {
            foreach (AnimComponent animComponent in _snowPlowDescriptor.snowplowContainer.RotateLeftBladeContainer)
            {
                // Angle = TurnPercentage × |RotationA − RotationB|, negated when Invert is set.
                // RotationA 10, RotationB −20 and a 0.5 turn give 15 degrees, or −15 when
                // inverted. The angle is measured from zero, not from either bound, and X and Z
                // are kept.
                float dif = Mathf.Abs(animComponent.RotationA - animComponent.RotationB);
                animComponent.Component.transform.localEulerAngles = new Vector3(animComponent.Component.transform.localEulerAngles.x,
                    _snowPlow.LeftBlade.TurnPercentage * dif * (animComponent.Invert ? -1 : 1),
                    animComponent.Component.transform.localEulerAngles.z);
            }
            // Same rule for the right blade, driven by the right blade's turn percentage.
            foreach (AnimComponent animComponent in _snowPlowDescriptor.snowplowContainer.RotateRightBladeContainer)
            {
                float dif = Mathf.Abs(animComponent.RotationA - animComponent.RotationB);
                animComponent.Component.transform.localEulerAngles = new Vector3(animComponent.Component.transform.localEulerAngles.x,
                    _snowPlow.RightBlade.TurnPercentage * dif * (animComponent.Invert ? -1 : 1),
                    animComponent.Component.transform.localEulerAngles.z);
            }
        }

        private void LiftBlade()
        {
            foreach (AnimComponent animComponent in _snowPlowDescriptor.snowplowContainer.LiftBladeContainer)
            {
                float dif = Mathf.Abs(animComponent.RotationA - animComponent.RotationB);
                // Lift uses the same formula on local X with LiftPercentage, keeping Y and Z.
                animComponent.Component.transform.localEulerAngles = new Vector3(
                    _snowPlow.LiftPercentage * dif * (animComponent.Invert ? -1 : 1),
                    animComponent.Component.transform.localEulerAngles.y,
                    animComponent.Component.transform.localEulerAngles.z);
            }
        }

        public void OnFixedUpdate()
        {
        }
    }
}
