/*
 * Drives a face shovel whose bucket both tilts and opens, building on Excavator's joint
 * bookkeeping and collision tests. SetVehicle wires the base, sets the control's auto-leveling
 * from the settings, remembers the bucket transform's starting local rotation, fetches the tracks
 * and enables the excavator. Tilt input goes to the control's rear bucket channel and opening
 * input to its front bucket channel; opening can be refused while the tracks move. The pedal
 * getters split the signed opening input into open and close amounts. Each joint input is zeroed
 * when the engine is off, the excavator is disabled or blocked, or the motion pushes into a
 * contact.
 */
using UnityEngine;

#pragma warning disable 0649
namespace VehicleDynamics
{
    public class ExcavatorOpenableBucket : Excavator, IExcavatorOpenableBucket, IVehicleReliant
    {
        #region Variables
        private ExcavatorLoaderSettings settings;
        private ITracks tracks;

        /// <summary>
        /// Local rotation of the bucket direction transform at setup; SetBucketInput restores it
        /// because SetArmInput may flatten that transform.
        /// </summary>
        private UnityEngine.Quaternion initialBucketRotation;        
        #endregion

        private float _sideshiftPosition;
        private Quaternion _sideshiftLocalRotation = Quaternion.identity;

        public ExcavatorOpenableBucket(ExcavatorLoaderSettings _settings)
        {
            settings = _settings;
            SetSettings(_settings);
        }

        public void SetVehicle(Vehicle vehicle)
        {
            SetVehicleInParent(vehicle);
            excavatorControl.autoLeveling = settings.usesLevelCylinder;
            // Must come after SetVehicleInParent, which assigns
            // RearBucketValues.directionTransform.
            initialBucketRotation = RearBucketValues.directionTransform.localRotation;
            tracks = vehicle.GetInteriorComponent<ITracks>();
            // Inputs are zeroed until this point because Enabled is false.
            _enabled = true;
        }

        public override void SetSwingInput(float input)
        {
            if (input != 0 && IsOn() && Enabled && !isBlocked && !SwingBlocked)
            {
                SwingValues.isWorking = true;
                SwingValues.directionTransform.LookAt(RearBucketValues.directionTransform);

                if ((input > 0 && !IsAffectedByCollision(Vector3.right, Joint.Swing, SwingValues.directionTransform))
                   || (input < 0 && !IsAffectedByCollision(-Vector3.right, Joint.Swing, SwingValues.directionTransform))
                   || input == 0)
                {
                    excavatorControl.swingInput = input;
                }
                else
                {
                    excavatorControl.swingInput = 0;
                }
            }
            else
            {
                SwingValues.isWorking = false;
                excavatorControl.swingInput = 0;
            }
        }
        public override void SetBoomInput(float input)
        {
            if (input != 0 && IsOn() && Enabled && !isBlocked)
            {
                BoomValues.isWorking = true;
                BoomValues.directionTransform.LookAt(RearBucketValues.directionTransform);

                if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Boom, BoomValues.directionTransform))
                   || (input < 0 && !IsAffectedByCollision(-Vector3.up, Joint.Boom, BoomValues.directionTransform))
                   || input == 0)
                {
                    excavatorControl.boomInput = input;
                }
                else
                {
                    // When the boom is blocked, it stops in aguilon mode; otherwise it moves at
                    // the input times the squared compression level, which ramps up while the
                    // input is held.
                    if (IsAguilonModeResolve())
                        excavatorControl.boomInput = 0;
                    else
                        excavatorControl.boomInput = input * HydraulicCompresionFactor(input, ref BoomValues);
                }
            }
            else
            {
                BoomValues.isWorking = false;
                excavatorControl.boomInput = 0;
            }
        }
        public override void SetArmInput(float input)
        {
            if (input != 0 && IsOn() && Enabled && !isBlocked)
            {
                ArmValues.isWorking = true;
                // With a level cylinder the bucket keeps its attitude as the arm moves, so the
                // bucket's forward contacts are checked as well.
                if (settings.usesLevelCylinder)
                {
                    ArmValues.directionTransform.LookAt(RearBucketValues.directionTransform);
                    // Keeps only the bucket transform's yaw, so its forward axis is horizontal for
                    // the forward and backward bucket test.
                    RearBucketValues.directionTransform.eulerAngles = new Vector3(0, RearBucketValues.directionTransform.eulerAngles.y, 0);
                    // The arm moves only if neither the arm (up or down) nor the levelled bucket
                    // (forward or back) pushes into a contact in that direction.
                    if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Arm, ArmValues.directionTransform) && !IsAffectedByCollision(Vector3.forward, Joint.Bucket, RearBucketValues.directionTransform))
                       || (input < 0 && !IsAffectedByCollision(-Vector3.up, Joint.Arm, ArmValues.directionTransform) && !IsAffectedByCollision(-Vector3.forward, Joint.Bucket, RearBucketValues.directionTransform))
                       || input == 0)
                    {
                        excavatorControl.armInput = input;
                    }
                    else
                    {
                        excavatorControl.armInput = 0;
                    }
                }
                else
                {
                    if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Arm, ArmValues.directionTransform))
                     || (input < 0 && !IsAffectedByCollision(-Vector3.up, Joint.Arm, ArmValues.directionTransform))
                     || input == 0)
                    {
                        excavatorControl.armInput = input;
                    }
                    else
                    {
                        excavatorControl.armInput = 0;
                    }
                }
            }
            else
            {
                ArmValues.isWorking = false;
                excavatorControl.armInput = 0;
            }
        }
        public override void SetBucketInput(float input)
        {
            if (input != 0 && IsOn() && Enabled && !isBlocked)
            {
                RearBucketValues.isWorking = true;
                // Undoes any flattening from SetArmInput so the up and down test uses the bucket's
                // original frame.
                RearBucketValues.directionTransform.localRotation = initialBucketRotation;

                if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Bucket, RearBucketValues.directionTransform))
                   || (input < 0 && !IsAffectedByCollision(-Vector3.up, Joint.Bucket, RearBucketValues.directionTransform))
                   || input == 0)
                {
                    excavatorControl.rearBucketInput = input;
                }
                else
                {
                    excavatorControl.rearBucketInput = 0;
                }
            }
            else
            {
                RearBucketValues.isWorking = false;
                excavatorControl.rearBucketInput = 0;
            }
        }
        public void SetFrontBucketInput(float input)
        {
            // Opening skips collision checks but is refused when CanBucketBeOpened is false.
            if (input != 0 && IsOn() && Enabled && CanBucketBeOpened() && !isBlocked)
            {
                FrontBucketValues.isWorking = true;
                excavatorControl.frontBucketInput = input;
            }
            else
            {
                FrontBucketValues.isWorking = false;
                excavatorControl.frontBucketInput = 0;
            }
        }

        #region pedals
        public override float GetBucketInput()
        {
            return excavatorControl.rearBucketInput;
        }

        public float GetFrontBucketInput()
        {
            return excavatorControl.frontBucketInput;
        }

        public override float BucketPosition { get => excavatorControl.rearBucketPosition; }
        public float FrontBucketPosition { get => excavatorControl.frontBucketPosition; }

        /// <summary>
        /// For example, a frontBucketInput of 0.7 gives open 0.7 and close 0, and -0.6 gives open 0
        /// and close 0.6.
        /// </summary>
        public float GetOpenBucketPedal()
        {
            float val = 0;
            if (excavatorControl.frontBucketInput > 0)
            {
                val = excavatorControl.frontBucketInput;
            }
            return val;
        }
        public float GetCloseBucketPedal()
        {
            float val = 0;
            if (excavatorControl.frontBucketInput < 0)
            {
                val = Mathf.Abs(excavatorControl.frontBucketInput);
            }
            return val;
        }
        public override Quaternion BucketLocalRotation { get => excavatorControl.rearBucketJoint.transform.localRotation; }
        public Quaternion FrontBucketLocalRotation { get => excavatorControl.frontBucketJoint.transform.localRotation; }
        public bool IsBucketOpeningWorking()
        {
            return FrontBucketValues.isWorking;
        }
        #endregion

        public override ShovelType ExcavatorType()
        {
            return ShovelType.FaceShovel;
        }

        /// <summary>
        /// With areTracksBlockingBucketOpening set, moving tracks forbid opening; otherwise this
        /// method always allows it.
        /// </summary>
        private bool CanBucketBeOpened()
        {
            if (settings.areTracksBlockingBucketOpening)
            {
                if (tracks.AreTracksMoving())
                    return false;
            }
            return true;
        }
    }
}
