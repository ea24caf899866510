using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// The excavator's arm as the operator drives it: joint inputs, speed rates, blocking and the
    /// positions of swing, boom, arm and bucket.
    /// </summary>
    public interface IExcavator
    {
        Excavator.ShovelType ExcavatorType();
        bool Enabled { get; set; }

        void SetSwingSpeedRate(float value);
        void SetBoomSpeedRate(float value);
        void SetArmSpeedRate(float value);
        /// <summary>
        /// Several callers may slow the arm at once; each one is keyed by its identity.
        /// </summary>
        void SetOverallSpeedRate(object identity, float rate);
        void EnableParametersEditing(bool enable);

        bool AguilonMode { get; }
        void SetAguilonMode(bool _enable);
        bool BucketLocked { get; set; }
        bool SwingBlocked { get; set; }
        bool InputsBlocked { get; }
        bool IsoSaeMode { get; set; }
        void SetBlocked(object blocker, bool blocked);

        void SetSwingInput(float input);
        void SetBoomInput(float input);
        void SetArmInput(float input);
        void SetBucketInput(float input);
        float GetSwingInput();
        float GetBoomInput();
        float GetArmInput();
        float GetBucketInput();

        float SwingPosition { get; }
        float BoomPosition { get; }
        float ArmPosition { get; }
        float BucketPosition { get; }
        Quaternion SwingLocalRotation { get; }
        Quaternion BoomLocalRotation { get; }
        Quaternion ArmLocalRotation { get; }
        Quaternion BucketLocalRotation { get; }
        bool IsSwingWorking();
        bool IsBoomWorking();
        bool IsArmWorking();
        bool IsBucketWorking();
    }
}
