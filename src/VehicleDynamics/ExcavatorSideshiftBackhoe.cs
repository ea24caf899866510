/*
 * Connects the Excavator base class to an ExcavatorControl component on the vehicle's base. The
 * Set*Input methods check each lever against engine state, the Enabled flag and the blockers, then
 * write the accepted value into the control component; the getters read inputs, positions and
 * joint transforms back from that component without caching. Boom input also checks for collisions
 * in its direction of travel. A blocked boom move is either stopped or scaled by hydraulic
 * compression, depending on aguilon mode. SetVehicle must run before anything else, since almost
 * every member dereferences _excavatorControl.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class ExcavatorSideshiftBackhoe : Excavator, IExcavatorSideshiftBackhoe, IVehicleReliant
    {

        private bool _aguilonMode;
        private float _swingPosition, _boomPosition, _armPosition, _bucketPosition, _sideshiftPosition;
        private Quaternion _swingLocalRotation, _boomLocalRotation, _armLocalRotation, _bucketLocalRotation ,_sideshiftLocalRotation;
        private ExcavatorBackhoeSettings _settings;

        private ExcavatorControl _excavatorControl;

        private Vector3 _sideshiftLocalPosition, _sideshiftWorldPosition;

        public ExcavatorSideshiftBackhoe(ExcavatorBackhoeSettings settings)
        {
            _settings = settings;
        }

        public override ShovelType ExcavatorType()
        {
            return ShovelType.Backhoe;
        }

        public override void SetSwingSpeedRate(float value)
        {
        }

        public override void SetBoomSpeedRate(float value)
        {
        }

        public override void SetArmSpeedRate(float value)
        {
        }
        public override void SetOverallSpeedRate(object identity, float rate)
        {
        }

        public override void EnableParametersEditing(bool enable)
        {
        }

        public override void SetSwingInput(float input)
        {
            // Swing is the only lever that also checks SwingBlocked. A rejected or zero input
            // writes 0, so the component never keeps a stale value.
            if (input != 0 && engine.IsWorking() && Enabled && !isBlocked && !SwingBlocked)
            {
                _excavatorControl.swingInput = input;
            }
            else
            {
                _excavatorControl.swingInput = 0;
            }
        }

        public override void SetBoomInput(float input)
        {
            // The boom is gated through IsOn() rather than engine.IsWorking(), as the other levers
            // are.
            if (input != 0 && IsOn() && Enabled && !isBlocked)
            {
                // isWorking is set and the boom direction transform is aimed at the rear bucket
                // direction transform before the collision tests, so both tests use the current
                // boom-to-bucket direction.
                BoomValues.isWorking = true; 
                BoomValues.directionTransform.LookAt(RearBucketValues.directionTransform);
                // Positive input passes unless a collision is reported along +up, and negative
                // input unless one is reported along -up. For example, input 0.5 with an upward
                // collision goes to the else branch.
                if (((input <= 0) || !IsAffectedByCollision(Vector3.up,global::VehicleDynamics.Excavator.Joint.Boom, BoomValues.directionTransform)) &&
                     ((input >= 0) || !IsAffectedByCollision(-Vector3.up, global::VehicleDynamics.Excavator.Joint.Boom, BoomValues.directionTransform))
                    || input == 0)
                {
                    _excavatorControl.boomInput = input;
                }
                else
                {
                    // With aguilon mode resolved, a collision stops the boom. Otherwise the input
                    // is multiplied by HydraulicCompresionFactor, which receives BoomValues by ref
                    // and so can change that joint's state.
                    if (IsAguilonModeResolve())
                    {
                        _excavatorControl.boomInput = 0;
                    }
                    else
                    {
                        _excavatorControl.boomInput = (input * HydraulicCompresionFactor(input, ref this.BoomValues));
                    }
                }
            }
            else
            {
                // isWorking is cleared whenever the boom input is zero or rejected, matching the
                // zero written to the control component.
                BoomValues.isWorking = false;
                _excavatorControl.boomInput = 0;
            }
        }

        public override void SetArmInput(float input)
        {
            if (input != 0 && engine.IsWorking() && Enabled && !isBlocked)
            {
                _excavatorControl.stickInput = input;
            }
            else
            {
                _excavatorControl.stickInput = 0;
            }
        }

        public override void SetBucketInput(float input)
        {
            if (input != 0 && engine.IsWorking() && Enabled && !isBlocked)
            {
                _excavatorControl.bucketInput = input;
            }
            else
            {
                _excavatorControl.bucketInput = 0;
            }
        }

        /// <summary>
        /// The sideshift lever is not part of the base class. It follows the same gating as arm and
        /// bucket, and writes to the component's sideshiftInput.
        /// </summary>
        public void SetSideshiftInput(float input)
        {
            if (input != 0 && engine.IsWorking() && Enabled && !isBlocked)
            {
                _excavatorControl.sideshiftInput = input;
            }
            else
            {
                _excavatorControl.sideshiftInput = 0;
            }
        }

        public override float GetSwingInput()
        {
            return _excavatorControl.swingInput;
        }

        public override float GetBoomInput()
        {
            return _excavatorControl.boomInput;
        }

        public override float GetArmInput()
        {
            return _excavatorControl.stickInput;
        }

        public override float GetBucketInput()
        {
            return _excavatorControl.bucketInput;
        }

        /// <summary>
        /// Positions come straight from the control component on each read, so they reflect the
        /// latest physics step.
        /// </summary>
        public override float SwingPosition
        {
            get
            {
                return _excavatorControl.swingPosition;
            }
        }

        public override float BoomPosition
        {
            get
            {
                return _excavatorControl.boomPosition;
            }
        }

        public override float ArmPosition
        {
            get
            {
                return _excavatorControl.stickPosition;
            }
        }

        public override float BucketPosition
        {
            get
            {
                return (_excavatorControl.bucketPosition);
            }

        }

        public float SideshiftPosition
        {
            get
            {
                return _excavatorControl.sideshiftPosition;
            }
        }

        /// <summary>
        /// Sideshift positions are taken from the sideshift joint's Transform: local relative to
        /// its parent, and world-space in the next property.
        /// </summary>
        public Vector3 SideshiftLocalPosition
        {
            get
            {
                return _excavatorControl.sideshiftJoint.transform.localPosition;
            }
        }

        public Vector3 SideshiftWorldPosition
        {
            get
            {
                return _excavatorControl.sideshiftJoint.transform.position;
            }
        }

        /// <summary>
        /// Joint rotations are local to each joint's parent transform.
        /// </summary>
        public override Quaternion SwingLocalRotation
        {
            get
            {
                return _excavatorControl.swingJoint.transform.localRotation;
            }
        }

        public override Quaternion BoomLocalRotation
        {
            get
            {
                return _excavatorControl.boomJoint.transform.localRotation;
            }
        }

        public override Quaternion ArmLocalRotation
        {
            get
            {
                return _excavatorControl.stickJoint.transform.localRotation;
            }
        }

        public override Quaternion BucketLocalRotation
        {
            get
            {
                return _excavatorControl.bucketJoint.transform.localRotation;
            }
        }

        public Quaternion SideshiftLocalRotation
        {
            get
            {
                return _excavatorControl.sideshiftJoint.transform.localRotation;
            }
        }

        /// <summary>
        /// The "working" checks report the last accepted input, not the raw lever. A lever held
        /// while the engine is off therefore reads as not working.
        /// </summary>
        public override bool IsSwingWorking()
        {
            return _excavatorControl.swingInput != 0;
        }

        public override bool IsBoomWorking()
        {
            return _excavatorControl.boomInput != 0;
        }

        public override bool IsArmWorking()
        {
            return _excavatorControl.stickInput != 0;
        }

        public override bool IsBucketWorking()
        {
            return _excavatorControl.bucketInput != 0;
        }

        public bool IsSideshiftWorking()
        {
            return _excavatorControl.sideshiftInput != 0;
        }

        /// <summary>
        /// _excavatorControl is assigned before SetVehicleInParent, and CacheJointsInfo and
        /// ResetJointsValuesToBaseState both dereference it. _enabled is set last.
        /// </summary>
        public void SetVehicle(Vehicle vehicle)
        {
            this._excavatorControl = vehicle.VehicleBase.GetComponent<ExcavatorControl>();
            this.SetVehicleInParent(vehicle);
            this._enabled = true;
        }

        /// <summary>
        /// Each joint's current rate is stored as its base rate, and a direction transform is bound
        /// from VPPIntegration.miscellaneousTransforms: index 0 swing, 1 boom, 2 arm, 3 rear
        /// bucket. The list needs at least four entries, or the indexing throws.
        /// </summary>
        protected override void CacheJointsInfo(Vehicle vehicle)
        {
            this.SwingValues.baseExtendRate = _excavatorControl.swingRate;
            this.SwingValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[0];
            SetSwingSpeedRate(1);

            this.BoomValues.baseExtendRate = _excavatorControl.boomRate;
            this.BoomValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[1];
            SetBoomSpeedRate(1);

            this.ArmValues.baseExtendRate = _excavatorControl.stickRate;
            this.ArmValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[2];
            SetArmSpeedRate(1);


            this.RearBucketValues.baseExtendRate = _excavatorControl.bucketRate;
            this.RearBucketValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[3];
           
        }

        /// <summary>
        /// The cached base rates are written back into the control component, undoing any rate
        /// changes made since CacheJointsInfo.
        /// </summary>
        protected override void ResetJointsValuesToBaseState()
        {
            _excavatorControl.swingRate = SwingValues.baseExtendRate;
            _excavatorControl.boomRate = BoomValues.baseExtendRate;
            _excavatorControl.stickRate = ArmValues.baseExtendRate;
            _excavatorControl.bucketRate = RearBucketValues.baseExtendRate;


            SetSwingSpeedRate(1);
            SetBoomSpeedRate(1);
            SetArmSpeedRate(1);
        }

        /// <summary>
        /// Enabling clears the hydraulic compression level on all four joint value sets, front
        /// bucket included. Disabling leaves them unchanged.
        /// </summary>
        protected override void CollisionFriction(bool enable)
        {
            if (enable)
            {
                ArmValues.hydraulicCompressionLevel = 0;
                BoomValues.hydraulicCompressionLevel = 0;
                RearBucketValues.hydraulicCompressionLevel = 0;
                FrontBucketValues.hydraulicCompressionLevel = 0;
            }
        }

        /// <summary>
        /// The settings flag overrides the runtime AguilonMode. With null settings, or the flag
        /// off, the runtime value decides.
        /// </summary>
        protected override bool IsAguilonModeResolve()
        {
            if (_settings != null && _settings.isAguilonModeAlwaysActive)
            {
                return true;
            }
            return AguilonMode;
        }
    }
}
