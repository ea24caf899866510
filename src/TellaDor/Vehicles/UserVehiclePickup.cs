/*
 * Pickup vehicle that adds optional tyre chains, a transfer case and a lockable differential on
 * top of the motor vehicle. InstantiateGadgets creates the chain gadget. InitUserVehicleBehaviours
 * then attaches the chain visuals to the wheels, records the baseline differential ratio and
 * splitter stiffness, and subscribes to the transfer's events. The transfer, differential and
 * broken-transmission handlers rewrite the controller's ratio and stiffness from those baselines,
 * and the weather configuration decides whether chains can be on at all. Dispose removes the same
 * subscriptions.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using TellaDor.Vehicles;
using VehiclePhysics;

namespace TellaDor.Vehicles
{
    [RequireComponent(typeof(MotorVehicle))]
    public class UserVehiclePickup : UserVehicleMotor
    {
        public bool activeInclinometer;
        public bool activeChains;
        public bool transmissionBroken;
        public bool incompatibleWeather;
        /// <summary>
        /// Splitter stiffness and differential ratio are read once at init. Every transfer change
        /// restores from these, so they must hold the unmodified values.
        /// </summary>
        float originStiffness;
        float originalGearRatio;

        [Inject]
        TellaDor.Services.EnvironmentService.IEnvironmentService environmentService;
        [Inject]
        TellaDor.Services.INetworkMessageService netService;
        [Inject]
        VehicleDynamics.IVehicleService vehicleService;

        Chains chain;
        ITransfer transfer;
        VPVehicleController vehicleController;

        protected override void InstantiateGadgets(Transform p)
        {
            base.InstantiateGadgets(p);
            activeInclinometer = parsedSettings.inclinometer;
            activeChains = parsedSettings.chains;
            // Chains exist only when the vehicle's static info offers them. Otherwise chain stays
            // null and nothing below is set up, including the weather subscription.
            if (vehicleService.StaticInfo.HasChainsAvailable())
            {
                chain = motorVehicleFactory.InstantiateChains();
            }

            if (ObjectUtil.IsNull(chain)) return;
            // The two entries on each side map to axles 0 and 1, as the parenting in
            // InitUserVehicleBehaviours shows.
            chain.GetVisualLeft[0].enabled = activeChains;
            chain.GetVisualLeft[1].enabled = activeChains;
            chain.GetVisualRight[0].enabled = activeChains;
            chain.GetVisualRight[1].enabled = activeChains;
            chain.EnabledChains = activeChains;
            environmentService.OnEnvConfiguration += OnEnvConfiguration;
        }

        protected override void InitUserVehicleBehaviours()
        {
            base.InitUserVehicleBehaviours();

            transfer = Dynamics.GetInteriorComponent<ITransfer>();
            vehicleController = (VPVehicleController) vehiclePhysics;

            // Must run before the transfer handlers are subscribed, since they compute from the
            // backed-up values.
            BackupOriginalValues();

            transfer.OnTransfer += ChangeTransfer;
            transfer.OnDifferential += ChangeDifferential;
            if (ObjectUtil.IsNotNull(chain))
            {
                WheelsDescriptor wheelsDescriptor = Model3D.GetComponent<WheelsDescriptor>();
                // Parents each chain visual to its wheel with zeroed local position and rotation,
                // so it follows that wheel.
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescriptor.axles[0].leftWheel.wheel, chain.GetVisualLeft[0].transform);
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescriptor.axles[0].rightWheel.wheel, chain.GetVisualRight[0].transform);
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescriptor.axles[1].leftWheel.wheel, chain.GetVisualLeft[1].transform);
                TransformUtils.AddChildAndResetItsLocalPositionAndRotation(wheelsDescriptor.axles[1].rightWheel.wheel, chain.GetVisualRight[1].transform);
                if (ObjectUtil.IsNotNull(chain.GetSplashCollider))
                {
                    TransformUtils.AddChildAndResetItsLocalPositionAndRotation(vehiclePhysics.transform,
                                                                       chain.GetSplashCollider.transform);
                }
                // Subscribed only when chains exist, matching the conditional removal in Dispose.
                transfer.OnChains += ChangeChains;
            }
        }

        void BackupOriginalValues()
        {
            originStiffness = vehicleController.torqueSplitter.stiffness;
            originalGearRatio = vehicleController.differential.gearRatio;
        }

        protected override void ApplySerializedSettings()
        {
            base.ApplySerializedSettings();
            // Stalling is disabled only when the settings forbid it and the gearbox is automatic.
            // For example, canStall false with a manual gearbox gives !(true && false), which is
            // still true.
            bool canStall = !(!serializedSettings.canStall && parsedSettings.gearboxType == Gearbox.Type.Automatic);
            Dynamics.GetInteriorComponent<IEngine>().CanStall = canStall;
        }

        protected override void ApplyParsedSettings()
        {
            base.ApplyParsedSettings();
            if (serializedSettings.hasGearbox) SetTransmission();
            SetAids(true, true, true);
        }

        void ChangeChains()
        {
            // In incompatible weather the toggle is ignored, all chain parts are forced off and
            // the client gets an environment error.
            if (!incompatibleWeather) activeChains = !activeChains;
            chain.GetVisualLeft[0].enabled = activeChains && !incompatibleWeather;
            chain.GetVisualLeft[1].enabled = activeChains && !incompatibleWeather;
            chain.GetVisualRight[0].enabled = activeChains && !incompatibleWeather;
            chain.GetVisualRight[1].enabled = activeChains && !incompatibleWeather;
            chain.EnabledChains = activeChains && !incompatibleWeather;

            if (incompatibleWeather) netService.ClientSendErrorMessage(NetError.ENVIRONMENT);
        }

        void ChangeTransfer()
        {
            // Example with a baseline ratio of 4 and a lowRangeGearRatio of 2.5: FourH gives 4,
            // FourL gives 2.5 × 4 = 10, and any other position gives 4 with zero splitter
            // stiffness.
            if (transfer.TransferPosition == TransferState.FourH)
            {
                vehicleController.differential.gearRatio = originalGearRatio;
                vehicleController.torqueSplitter.stiffness = originStiffness;
            }
            else if (transfer.TransferPosition == TransferState.FourL)
            {
                vehicleController.differential.gearRatio = serializedSettings.lowRangeGearRatio * originalGearRatio;
                vehicleController.torqueSplitter.stiffness = originStiffness;
            }
            else
            {
                vehicleController.differential.gearRatio = originalGearRatio;
                vehicleController.torqueSplitter.stiffness = 0f;
            }

            // A broken transmission overrides whatever the position chose, setting ratio 20 and
            // zero stiffness.
            if (transmissionBroken)
            {
                vehicleController.differential.gearRatio = 20;
                vehicleController.torqueSplitter.stiffness = 0f;
            }
        }

        public void SetBrokenTransmission(bool broken)
        {
            transmissionBroken = broken;
            // Breaking zeroes only the stiffness here; the ratio of 20 is set by ChangeTransfer on
            // the next transfer change.
            if (transmissionBroken) vehicleController.torqueSplitter.stiffness = 0;
            else
            {
                vehicleController.differential.gearRatio = transfer.TransferPosition == TransferState.FourL
                    ? serializedSettings.lowRangeGearRatio * originalGearRatio
                    : originalGearRatio;
                // In TwoH the stiffness is left as it is, so coming back from a break in that
                // position keeps it at zero.
                if (transfer.TransferPosition != TransferState.TwoH) vehicleController.torqueSplitter.stiffness = originStiffness;
            }
        }

        void ChangeDifferential()
        {
            // The transfer's block flag switches between a locked and a viscous differential.
            if (transfer.DifferentialBlock)
            {
                vehicleController.differential.type = Differential.Type.Locked;
            }
            else
            {
                vehicleController.differential.type = Differential.Type.Viscous;
            }
        }

        void OnEnvConfiguration(TellaDor.Services.EnvironmentService.IEnvironmentConfiguration environmentConfiguration)
        {
            // Only snow and ice allow chains, and then they are shown according to activeChains.
            if (environmentConfiguration.CurrentWeather == TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather.SNOW ||
                environmentConfiguration.CurrentWeather == TellaDor.Services.EnvironmentService.EnvironmentParams.TWeather.ICY)
            {
                chain.GetVisualLeft[0].enabled = activeChains;
                chain.GetVisualLeft[1].enabled = activeChains;
                chain.GetVisualRight[0].enabled = activeChains;
                chain.GetVisualRight[1].enabled = activeChains;
                chain.EnabledChains = activeChains;
                incompatibleWeather = false;
            }
            else
            {
                chain.GetVisualLeft[0].enabled = false;
                chain.GetVisualLeft[1].enabled = false;
                chain.GetVisualRight[0].enabled = false;
                chain.GetVisualRight[1].enabled = false;
                chain.EnabledChains = false;
                incompatibleWeather = true;
                // Clearing activeChains means chains stay off after the weather turns to snow
                // again, until the driver toggles them.
                activeChains = false;
            }
        }

        public override void Dispose()
        {
            // The chain-related handlers were added only when chain exists, so they are removed
            // only then.
            if (ObjectUtil.IsNotNull(chain))
            {
                environmentService.OnEnvConfiguration -= OnEnvConfiguration;
                transfer.OnChains -= ChangeChains;
            }
            transfer.OnTransfer -= ChangeTransfer;
            transfer.OnDifferential -= ChangeDifferential;
            base.Dispose();
        }
    }
}
