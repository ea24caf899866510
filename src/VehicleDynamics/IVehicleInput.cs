namespace VehicleDynamics
{
    /// <summary>
    /// Brake returns a value in [0,1], while IsBraking and IsHandbrake are flags.
    /// </summary>
    public interface IVehicleInput : IComponent
	{
        float Throttle();
        bool IsBraking();
        /// <summary>
        /// Returns the key state as an int, not as IgnitionState.
        /// </summary>
        int KeyState();
        bool IsHandbrake();
        float FrontBrake();
        float RearBrake();
        /// <summary>
        /// Value from [0,1] with the base brake input
        /// </summary>
        /// <returns></returns>
        float Brake();
        float ClutchPedal();
        int RetarderPosition();
        bool IsTrailerBrake();
        bool IsHiddenBrake();

        void SetTrailerBrake(float brake);
        float Steer();
        void SetHiddenBrake(float hiddenBrake);

        void SetClutchPedal(float clutchValue);

        /// <summary>
        /// Function used to change the channel of the brake pedal to be captured by another peripheral. For example with TRC
        /// </summary>
        /// <param name="channel"></param>
        void SetBrakeBusChannel(int channel);
    }
}
