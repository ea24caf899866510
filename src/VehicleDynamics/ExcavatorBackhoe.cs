/*
 * Drives a backhoe through the base Excavator, checking each joint input against engine state,
 * Enabled, the blockers and the collision direction before writing it to the control. The
 * constructor hands the settings to the base, and SetVehicle must then run to wire the control,
 * cache joint data and switch the excavator on. Each joint aims its direction transform at the
 * bucket transform and asks IsAffectedByCollision whether the requested direction pushes into a
 * contact. Blocked inputs become 0, except the boom, which can creep through hydraulic compression
 * when aguilon mode is off.
 */
using UnityEngine;

#pragma warning disable 0649
namespace VehicleDynamics
{
    public class ExcavatorBackhoe : Excavator, IVehicleReliant
    {
        private ExcavatorBackhoeSettings settings;

        public ExcavatorBackhoe(ExcavatorBackhoeSettings _settings)
        {
            settings = _settings;
            SetSettings(_settings);
        }

        public void SetVehicle(Vehicle vehicle)
        {
            SetVehicleInParent(vehicle);
            // Enabled starts false and is set only here, after the control and joint data exist,
            // so inputs sent earlier are zeroed.
            _enabled = true;
        }

        public override void SetSwingInput(float input)
        {
            // If any condition fails, including zero input, the control input is zeroed and
            // isWorking is cleared.
            if (input != 0 && IsOn() && Enabled && !isBlocked && !SwingBlocked)
            {
                SwingValues.isWorking = true;
                // LookAt points the swing transform's forward axis at the bucket, so right and
                // left in its local frame are the sideways directions tested below.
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
                    // When the boom is blocked, aguilon mode stops it outright. Otherwise the
                    // input is scaled by the squared compression level, so input 1 at a level of
                    // 0.3 moves at 0.09, and CollisionFriction resets that level on each contact.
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
                ArmValues.directionTransform.LookAt(RearBucketValues.directionTransform);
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
                // The bucket uses the rear bucket transform without re-aiming it, and only bucket
                // contacts are tested.
                if ((input > 0 && !IsAffectedByCollision(Vector3.up, Joint.Bucket, RearBucketValues.directionTransform))
                   || (input < 0 && !IsAffectedByCollision(-Vector3.up, Joint.Bucket, RearBucketValues.directionTransform))
                   || input == 0)
                {
                    // Backhoe bucket motion goes through the control's front bucket channel,
                    // matching GetBucketInput and BucketPosition.
                    excavatorControl.frontBucketInput = input;
                }
                else
                {
                    excavatorControl.frontBucketInput = 0;
                }
            }
            else
            {
                RearBucketValues.isWorking = false;
                excavatorControl.frontBucketInput = 0;
            }
        }

        public override float GetBucketInput()
        {
            return excavatorControl.frontBucketInput;
        }

        public override float BucketPosition { get => excavatorControl.frontBucketPosition; }
        public override Quaternion BucketLocalRotation { get => excavatorControl.frontBucketJoint.transform.localRotation; }

        public override ShovelType ExcavatorType()
        {
            return ShovelType.Backhoe;
        }
    }
}
