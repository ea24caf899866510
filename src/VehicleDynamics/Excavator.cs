/*
 * Wraps an ExcavatorLoaderControl component with per-joint bookkeeping so the vehicle's swing,
 * boom, arm and bucket can be driven, slowed, blocked and stopped on contact. SetVehicleInParent
 * must run first. It fetches the engine and the control, subscribes to every CollisionChecker
 * under the vehicle and caches the control's original rates and input gravities as base values.
 * Speed changes multiply those bases by a per-joint rate and by the product of named overall
 * rates, then write the result back to the control, unless parameter editing has taken the control
 * over. Collision events store contact points per joint and raise the control's input gravity to
 * 100, and subclasses use the stored contacts to refuse input directions that push into them.
 */
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class Excavator : IExcavator
    {
        /// <summary>
        /// Component whose input, rate and gravity fields every method here reads or writes. It is
        /// null until SetVehicleInParent runs, so inputs and rate setters must wait for that call.
        /// </summary>
        protected VehiclePhysics.Specialized.ExcavatorLoaderControl excavatorControl;

        /// <summary>
        /// True while blockersList holds at least one entry; the subclass input setters zero their
        /// joint while it is set.
        /// </summary>
        protected bool isBlocked;
        protected bool _enabled;
        /// <summary>
        /// Per-joint state is held in structs, so changes must be made on the field itself or
        /// through a ref parameter, as HydraulicCompresionFactor does; a local copy would lose
        /// them.
        /// </summary>
        protected JointPhysicsValues SwingValues;
        protected JointPhysicsValues BoomValues;
        protected JointPhysicsValues ArmValues;
        /// <summary>
        /// Both are bucket joints on the control. Rear holds the bucket direction transform and its
        /// collisions; front holds only base rates, gravity and the working flag.
        /// </summary>
        protected JointPhysicsValues RearBucketValues;
        protected JointPhysicsValues FrontBucketValues;

        private ExcavatorSettings settings;
        protected IEngine engine;
        private Vehicle vehicle;
        private CollisionChecker[] collisionCheckers;
        /// <summary>
        /// Identities currently blocking input, so each blocker is counted once and can release
        /// only its own hold.
        /// </summary>
        private List<object> blockersList;
        /// <summary>
        /// Overall speed multipliers keyed by caller identity. Entries are overwritten and never
        /// removed, so a caller clears its effect by setting 1.
        /// </summary>
        private Dictionary<object, float> rateModifiersDict;

        /// <summary>
        /// Must be called once before any input or rate method. Order matters: excavatorControl has
        /// to be set before CacheJointsInfo reads its base values, and the collections must exist
        /// before SetBlocked or SetOverallSpeedRate is used.
        /// </summary>
        protected void SetVehicleInParent(Vehicle _vehicle)
        {
            engine = _vehicle.GetInteriorComponent<IEngine>();
            excavatorControl = _vehicle.VehicleBase.GetComponent<VehiclePhysics.Specialized.ExcavatorLoaderControl>();

            // Includes inactive children (true). OnCollision reads the checkers by index as swing,
            // boom, arm, bucket and an optional second bucket checker, so at least four are
            // needed.
            collisionCheckers = _vehicle.VehicleBase.GetComponentsInChildren<CollisionChecker>(true);
            foreach (var collisionChecker in collisionCheckers)
            {
                collisionChecker.OnCollision += OnCollision;
            }

            blockersList = new List<object>();
            rateModifiersDict = new Dictionary<object, float>();
            vehicle = _vehicle;
            CacheJointsInfo(vehicle);
        }

        protected virtual void SetSettings(ExcavatorSettings _settings)
        {
            settings = _settings;
        }

        /// <summary>
        /// Values double as indices into VPPIntegration.miscellaneousTransforms (Swing 0, Boom 1,
        /// Arm 2, Bucket 3) and also set how far outward IsAffectedByCollision looks.
        /// </summary>
        protected enum Joint { Swing, Boom, Arm, Bucket };

        protected struct JointPhysicsValues
        {
            /// <summary>
            /// The control's original input gravity, restored when a collision ends or editing
            /// starts.
            /// </summary>
            public float baseGravityFactor;
            public float baseContractRate;
            public float baseExtendRate;
            /// <summary>
            /// Per-joint multiplier; the applied rate is base rate × this × overallSpeedRate.
            /// </summary>
            public float modifiedSpeedRate;
            /// <summary>
            /// Ramps from 0 to 1 while input is held against a blocking contact; see
            /// HydraulicCompresionFactor.
            /// </summary>
            public float hydraulicCompressionLevel;

            public bool isWorking;
            /// <summary>
            /// Reference frame for collision direction tests; subclasses re-aim it with LookAt
            /// before checking.
            /// </summary>
            public Transform directionTransform;
            /// <summary>
            /// Vector3.zero means no contact for this joint; JointAffectedByCollision and
            /// CalculateMidPoint rely on that.
            /// </summary>
            public Vector3 collisionPoint;
            public Vector3 collisionNormal;
        }

        // interfaces:
        /// <summary>
        /// Shovel type (0 : Backhoe, 1 : FaceShovel)
        /// </summary>
        public enum ShovelType { Backhoe, FaceShovel };
        public virtual ShovelType ExcavatorType()
        {
            return ShovelType.Backhoe;
        }

        public virtual bool Enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
            }
        }

        /// <summary>
        /// Swing has a single rate, so only the extend base is used. For example, base 2, value 0.5
        /// and overall 0.8 give a swingRate of 0.8. While parameter editing is on the write is
        /// skipped, but the multiplier is kept for later.
        /// </summary>
        public virtual void SetSwingSpeedRate(float value)
        {
            SwingValues.modifiedSpeedRate = value;
            if (enablePhysicsModify)
            {
                excavatorControl.swingRate = SwingValues.baseExtendRate * SwingValues.modifiedSpeedRate * overallSpeedRate;
            }
        }
        /// <summary>
        /// Same scaling as swing, applied to both the contract and the extend rate.
        /// </summary>
        public virtual void SetBoomSpeedRate(float value)
        {
            BoomValues.modifiedSpeedRate = value;
            if (enablePhysicsModify)
            {
                excavatorControl.boomContractRate = BoomValues.baseContractRate * BoomValues.modifiedSpeedRate * overallSpeedRate;
                excavatorControl.boomExtendRate = BoomValues.baseExtendRate * BoomValues.modifiedSpeedRate * overallSpeedRate;
            }
        }
        public virtual void SetArmSpeedRate(float value)
        {
            ArmValues.modifiedSpeedRate = value;
            if (enablePhysicsModify)
            {
                excavatorControl.armContractRate = ArmValues.baseContractRate * ArmValues.modifiedSpeedRate * overallSpeedRate;
                excavatorControl.armExtendRate = ArmValues.baseExtendRate * ArmValues.modifiedSpeedRate * overallSpeedRate;
            }
        }

        public virtual bool AguilonMode { get; private set; }
        public virtual void SetAguilonMode(bool _enable)
        {
            AguilonMode = _enable;
        }

        public bool BucketLocked { get; set; }
        public bool SwingBlocked { get; set; }
        public bool InputsBlocked
        {
            get
            {
                return isBlocked;
            }
        }
        public bool IsoSaeMode { get; set; }

        /// <summary>
        /// Duplicate adds and removals of unknown blockers are ignored, so the excavator stays
        /// blocked until every identity that blocked it has released it.
        /// </summary>
        public virtual void SetBlocked(object blocker, bool blocked)
        {
            if (blocked)
            {
                if (!blockersList.Contains(blocker))
                {
                    blockersList.Add(blocker);
                }
            }
            else
            {
                if (blockersList.Contains(blocker))
                {
                    blockersList.Remove(blocker);
                }
            }

            if (isBlocked != blockersList.Count > 0)
            {
                isBlocked = blockersList.Count > 0;
            }
        }

        private float overallSpeedRate = 1;
        /// <summary>
        /// Recomputes the product of all stored rates on each call. For example, identities A=0.5
        /// and B=0.8 give an overallSpeedRate of 0.4, and setting A to 1 later gives 0.8. With no
        /// entries the result stays 1.
        /// </summary>
        public virtual void SetOverallSpeedRate(object identity, float rate)
        {
            if (!rateModifiersDict.ContainsKey(identity))
                rateModifiersDict.Add(identity, rate);
            else
                rateModifiersDict[identity] = rate;

            overallSpeedRate = 1;
            foreach (float modifiedRate in rateModifiersDict.Values)
            {
                overallSpeedRate *= modifiedRate;
            }

            // Bucket rates are not scaled here; only swing, boom and arm are written.
            if (enablePhysicsModify)
            {
                excavatorControl.swingRate = SwingValues.baseExtendRate * SwingValues.modifiedSpeedRate * overallSpeedRate;

                excavatorControl.boomContractRate = BoomValues.baseContractRate * BoomValues.modifiedSpeedRate * overallSpeedRate;
                excavatorControl.boomExtendRate = BoomValues.baseExtendRate * BoomValues.modifiedSpeedRate * overallSpeedRate;

                excavatorControl.armContractRate = ArmValues.baseContractRate * ArmValues.modifiedSpeedRate * overallSpeedRate;
                excavatorControl.armExtendRate = ArmValues.baseExtendRate * ArmValues.modifiedSpeedRate * overallSpeedRate;
            }
        }

        private bool enablePhysicsModify = true;
        /// <summary>
        /// Passing true hands the control to external editing: automatic rate and gravity writes
        /// stop, and the control gets its cached base values back. Passing false turns the writes
        /// on again, re-caches whatever the control now holds as the new bases and resets the
        /// per-joint multipliers to 1.
        /// </summary>
        public virtual void EnableParametersEditing(bool enable)
        {
            // The flag is set before the branches so the speed-rate setters inside
            // ResetJointsValuesToBaseState only record multipliers, while those inside
            // CacheJointsInfo write scaled rates again.
            enablePhysicsModify = !enable;
            if (enable)
            {
                ResetJointsValuesToBaseState();
            }
            else
            {
                CacheJointsInfo(vehicle);
            }
        }

        /// <summary>
        /// This base version honours only SwingBlocked; the subclass overrides add engine, enable,
        /// blocker and collision checks.
        /// </summary>
        public virtual void SetSwingInput(float input)
        {
            if (SwingBlocked)
                return;

            excavatorControl.swingInput = input;
        }
        public virtual void SetBoomInput(float input)
        {
            excavatorControl.boomInput = input;
        }
        public virtual void SetArmInput(float input)
        {
            excavatorControl.armInput = input;
        }
        public virtual void SetBucketInput(float input)
        {
            if (BucketLocked)
                return;

            excavatorControl.frontBucketInput = input;
        }

        public virtual float GetSwingInput()
        {
            return excavatorControl.swingInput;
        }
        public virtual float GetBoomInput()
        {
            return excavatorControl.boomInput;
        }
        public virtual float GetArmInput()
        {
            return excavatorControl.armInput;
        }
        public virtual float GetBucketInput()
        {
            return excavatorControl.frontBucketInput;
        }
        public virtual float SwingPosition { get => excavatorControl.swingPosition; }
        public virtual float BoomPosition { get => excavatorControl.boomPosition; }
        public virtual float ArmPosition { get => excavatorControl.armPosition; }
        public virtual float BucketPosition { get => excavatorControl.frontBucketPosition; }
        public virtual Quaternion SwingLocalRotation { get => excavatorControl.swingJoint.transform.localRotation; }
        public virtual Quaternion BoomLocalRotation { get => excavatorControl.boomJoint.transform.localRotation; }
        public virtual Quaternion ArmLocalRotation { get => excavatorControl.armJoint.transform.localRotation; }
        public virtual Quaternion BucketLocalRotation { get => excavatorControl.frontBucketJoint.transform.localRotation; }
        public virtual bool IsSwingWorking() { return SwingValues.isWorking; }
        public virtual bool IsBoomWorking() { return BoomValues.isWorking; }
        public virtual bool IsArmWorking() { return ArmValues.isWorking; }
        public virtual bool IsBucketWorking() { return RearBucketValues.isWorking; }

        protected bool IsOn() { return engine.IsWorking(); }

        /// <summary>
        /// The isAguilonModeAlwaysActive setting forces the mode on regardless of SetAguilonMode.
        /// </summary>
        protected virtual bool IsAguilonModeResolve()
        {
            if (settings.isAguilonModeAlwaysActive)
            {
                return true;
            }
            return AguilonMode;
        }

        protected Vector3 RoundToZero(Vector3 value)
        {
            return new Vector3(RoundToZero(value.x), RoundToZero(value.y), RoundToZero(value.z));
        }

        /// <summary>
        /// The level builds up while the input magnitude stays at or above 0.1, and the level is
        /// returned squared, so motion starts very slowly. For example, input 0.5 at a deltaTime of
        /// 0.02 adds 0.01 per frame. After 10 frames the level is 0.1 and the factor 0.01; it
        /// reaches 1 after about 2 seconds. Releasing the input below 0.1 drops the level to 0 at
        /// once.
        /// </summary>
        protected float HydraulicCompresionFactor(float input, ref JointPhysicsValues joint)
        {
            input = Mathf.Abs(input);

            if (input < 0.1f)
            {
                joint.hydraulicCompressionLevel = 0;
            }
            else
            {
                joint.hydraulicCompressionLevel = Mathf.Clamp01(joint.hydraulicCompressionLevel + (input * Time.deltaTime));
            }

            return Mathf.Pow(joint.hydraulicCompressionLevel, 2);
        }

        #region Auxiliar

        /// <summary>
        /// Reads the control's current rates and input gravity as the bases and fetches each
        /// joint's direction transform by Joint index. The SetXSpeedRate(1) calls then rewrite the
        /// swing, boom and arm rates with the current overall rate. The front bucket gets no
        /// direction transform.
        /// </summary>
        protected virtual void CacheJointsInfo(Vehicle vehicle)
        {
            SwingValues.baseExtendRate = excavatorControl.swingRate;
            SwingValues.baseGravityFactor = excavatorControl.swingInputGravity;
            SwingValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[(int)Joint.Swing];
            SetSwingSpeedRate(1);

            BoomValues.baseExtendRate = excavatorControl.boomExtendRate;
            BoomValues.baseContractRate = excavatorControl.boomContractRate;
            BoomValues.baseGravityFactor = excavatorControl.boomInputGravity;
            BoomValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[(int)Joint.Boom];
            SetBoomSpeedRate(1);

            ArmValues.baseExtendRate = excavatorControl.armExtendRate;
            ArmValues.baseContractRate = excavatorControl.armContractRate;
            ArmValues.baseGravityFactor = excavatorControl.armInputGravity;
            ArmValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[(int)Joint.Arm];
            SetArmSpeedRate(1);

            RearBucketValues.baseExtendRate = excavatorControl.rearBucketExtendRate;
            RearBucketValues.baseContractRate = excavatorControl.rearBucketContractRate;
            RearBucketValues.baseGravityFactor = excavatorControl.rearBucketInputGravity;
            RearBucketValues.directionTransform = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms[(int)Joint.Bucket];

            FrontBucketValues.baseExtendRate = excavatorControl.frontBucketExtendRate;
            FrontBucketValues.baseContractRate = excavatorControl.frontBucketContractRate;
            FrontBucketValues.baseGravityFactor = excavatorControl.frontBucketInputGravity;
        }

        /// <summary>
        /// Writes back every cached base value, including both buckets, undoing collision gravity
        /// and speed scaling.
        /// </summary>
        protected virtual void ResetJointsValuesToBaseState()
        {
            excavatorControl.swingRate = SwingValues.baseExtendRate;
            excavatorControl.swingInputGravity = SwingValues.baseGravityFactor;

            excavatorControl.boomExtendRate = BoomValues.baseExtendRate;
            excavatorControl.boomContractRate = BoomValues.baseContractRate;
            excavatorControl.boomInputGravity = BoomValues.baseGravityFactor;

            excavatorControl.armExtendRate = ArmValues.baseExtendRate;
            excavatorControl.armContractRate = ArmValues.baseContractRate;
            excavatorControl.armInputGravity = ArmValues.baseGravityFactor;

            excavatorControl.rearBucketExtendRate = RearBucketValues.baseExtendRate;
            excavatorControl.rearBucketContractRate = RearBucketValues.baseContractRate;
            excavatorControl.rearBucketInputGravity = RearBucketValues.baseGravityFactor;

            excavatorControl.frontBucketExtendRate = FrontBucketValues.baseExtendRate;
            excavatorControl.frontBucketContractRate = FrontBucketValues.baseContractRate;
            excavatorControl.frontBucketInputGravity = FrontBucketValues.baseGravityFactor;

            // Because this runs while enablePhysicsModify is false, these calls only reset the
            // multipliers to 1.
            SetSwingSpeedRate(1);
            SetBoomSpeedRate(1);
            SetArmSpeedRate(1);
        }

        /// <summary>
        /// Runs on any checker's event and refreshes all joints from all checkers, not just the one
        /// that fired.
        /// </summary>
        protected virtual void OnCollision()
        {
            SwingValues.collisionPoint = collisionCheckers[0].CollisionPoint;
            SwingValues.collisionNormal = collisionCheckers[0].CollisionNormal;

            BoomValues.collisionPoint = collisionCheckers[1].CollisionPoint;
            BoomValues.collisionNormal = collisionCheckers[1].CollisionNormal;

            ArmValues.collisionPoint = collisionCheckers[2].CollisionPoint;
            ArmValues.collisionNormal = collisionCheckers[2].CollisionNormal;

            RearBucketValues.collisionPoint = collisionCheckers[3].CollisionPoint;
            RearBucketValues.collisionNormal = collisionCheckers[3].CollisionNormal;
            // With a fifth checker, the bucket contact is the mean of the non-zero points of
            // checkers 3 and 4, and the two normals are summed and renormalized.
            if (collisionCheckers.Length == 5) // openable bucket
            {
                RearBucketValues.collisionPoint = CalculateMidPoint(collisionCheckers[3].CollisionPoint, collisionCheckers[4].CollisionPoint);
                RearBucketValues.collisionNormal += collisionCheckers[4].CollisionNormal;
                RearBucketValues.collisionNormal.Normalize();
            }

            // Friction stays on while the sum of the four contact points is non-zero.
            CollisionFriction(SwingValues.collisionPoint + BoomValues.collisionPoint + ArmValues.collisionPoint + RearBucketValues.collisionPoint != Vector3.zero);
        }

        /// <summary>
        /// Checks contacts from the bucket inward and stops after the joint being tested, so a
        /// joint is held back by contacts on itself and on joints farther out. For example, for
        /// Joint.Arm the bucket and arm contacts are tested, but the boom and swing contacts are
        /// not.
        /// </summary>
        protected bool IsAffectedByCollision(Vector3 directionToCheck, Joint checkingJoint, Transform directionTransform)
        {
            if (JointAffectedByCollision(directionToCheck, RearBucketValues.collisionPoint, RearBucketValues.collisionNormal, directionTransform))
                return true;

            if (checkingJoint == Joint.Bucket)
                return false;

            if (JointAffectedByCollision(directionToCheck, ArmValues.collisionPoint, ArmValues.collisionNormal, directionTransform))
                return true;

            if (checkingJoint == Joint.Arm)
                return false;

            if (JointAffectedByCollision(directionToCheck, BoomValues.collisionPoint, BoomValues.collisionNormal, directionTransform))
                return true;

            if (checkingJoint == Joint.Boom)
                return false;

            if (JointAffectedByCollision(directionToCheck, SwingValues.collisionPoint, SwingValues.collisionNormal, directionTransform))
                return true;

            return false;
        }

        /// <summary>
        /// trueVector is the direction from the transform to the contact, minus the contact normal.
        /// In the transform's local frame it is compared by sign with the requested direction. A
        /// positive product on y, on z, or of x·z with direction.x means the movement heads into
        /// the contact.
        /// </summary>
        private bool JointAffectedByCollision(Vector3 _direction, Vector3 _collisionPoint, Vector3 _collisionNormal, Transform _transform)
        {
            if (_collisionPoint == Vector3.zero)
                return false;

            var distVector = _collisionPoint - _transform.position;
            Vector3 raycastVector = Vector3.Normalize(distVector);
            Vector3 trueVector = Vector3.Normalize(raycastVector - _collisionNormal);
            // These rays are drawn only in the Scene view and do not affect the result.
            Debug.DrawRay(_transform.position, trueVector, Color.blue);
            Debug.DrawRay(_transform.position, raycastVector, Color.red);
            Debug.DrawRay(_transform.position, -_collisionNormal, Color.yellow);

            Vector3 localTrueVector = _transform.InverseTransformDirection(trueVector);
            if (localTrueVector.x * localTrueVector.z * _direction.x > 0f)
                return true;

            if (localTrueVector.y * _direction.y > 0f)
                return true;

            if (localTrueVector.z * _direction.z > 0f)
                return true;

            return false;
        }

        /// <summary>
        /// While contact lasts, 100 replaces each joint's input gravity, and the base is restored
        /// once contact ends. Gravity writes are skipped while editing is on, but the compression
        /// levels are still reset.
        /// </summary>
        protected virtual void CollisionFriction(bool enable)
        {
            if (enablePhysicsModify)
            {
                excavatorControl.swingInputGravity = enable ? 100 : SwingValues.baseGravityFactor;
                excavatorControl.armInputGravity = enable ? 100 : ArmValues.baseGravityFactor;
                excavatorControl.boomInputGravity = enable ? 100 : BoomValues.baseGravityFactor;
                excavatorControl.rearBucketInputGravity = enable ? 100 : RearBucketValues.baseGravityFactor;
                excavatorControl.frontBucketInputGravity = enable ? 100 : FrontBucketValues.baseGravityFactor;
            }

            if (enable)
            {
                // reseting hydraulic level in this way makes the boom joint stop as soon as a collision is detected. Then restters when the inpout is released
                ArmValues.hydraulicCompressionLevel = 0;
                BoomValues.hydraulicCompressionLevel = 0;
                RearBucketValues.hydraulicCompressionLevel = 0;
                FrontBucketValues.hydraulicCompressionLevel = 0;
            }
        }

        /// <summary>
        /// Magnitudes up to 0.1 become 0; for example, 0.05 gives 0 and -0.3 stays -0.3.
        /// </summary>
        private float RoundToZero(float value)
        {
            if (Mathf.Abs(value) > 0.1f)
                return value;

            return 0f;
        }
        /// <summary>
        /// Averages only the non-zero points, since zero means no contact. For example, (2,0,0) and
        /// zero give (2,0,0); (2,0,0) and (4,0,0) give (3,0,0); both zero give zero.
        /// </summary>
        private Vector3 CalculateMidPoint(Vector3 vectorOne, Vector3 VectorTwo)
        {
            float pointIndex = 0;
            pointIndex += vectorOne != Vector3.zero ? 1 : 0;
            pointIndex += VectorTwo != Vector3.zero ? 1 : 0;
            if (pointIndex <= 0)
                return Vector3.zero;

            return (vectorOne + VectorTwo) / pointIndex;
        }
        #endregion
    }
}
