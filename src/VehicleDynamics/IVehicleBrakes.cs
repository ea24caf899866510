/*
 * Brake contract with overall, hand, front and rear brake inputs as ratios, direct or stepwise
 * retarder level selection, blocking, and normalized torque and effectiveness values.
 */
namespace VehicleDynamics
{
    public interface IVehicleBrakes
    {
        void SetBrakesInput(float ratio);
        void SetHandbrakeInput(float ratio);
        void SetFrontBrakeInput(float ratio);
        void SetRearBrakeInput(float ratio);
        void SetRetarderLevel(int value);
        void SetNextRetarderLevel();
        void SetPreviousRetarderLevel();
        float FrontBrake { get; }
        float RearBrake { get; }
        bool IsBlocked { get; }
        /// <summary>
        /// Block and Unblock take an object, so each caller names its own block; ForceUnblock takes
        /// none.
        /// </summary>
        void Block(object obj);
        void Unblock(object obj);
        void ForceUnblock();

        int RetarderLevel();
        int RetarderTorque();
        float NormalizedBrakeTorque { get; set; }
        float Effectiveness { get; set; }
        float NormalizedHandBrakeTorque { get; set; }
        bool HandBrakeEngaged { get; set; }
    }
}
