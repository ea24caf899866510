namespace TellaDor.Services
{
    /// <summary>
    /// Input action ids of the driving controls read by the data bus writers and the cameras, for
    /// IInputService.GetAxis(int)/GetButton(int). They are the Rewired actions of
    /// <see cref="RewiredActions"/> that stand for the same control.
    /// </summary>
    public static class InputActions
    {
        public const int VEH_STEER = RewiredActions.Vehicle_Wheel;
        public const int VEH_GAS = RewiredActions.Vehicle_Throttle;
        public const int VEH_BRAKE = RewiredActions.Vehicle_Brake;
        public const int HORN = RewiredActions.Vehicle_Horn;
        public const int VEH_HAND_ACCELERATOR = RewiredActions.Machinery_HandAccelerator;
        /// <summary>Held to turn the driver's seat (and view) to the left.</summary>
        public const int VEH_TURN_SEAT_LEFT = RewiredActions.Camera_HeadLeft;
        /// <summary>Held to turn the driver's seat (and view) to the right.</summary>
        public const int VEH_TURN_SEAT_RIGHT = RewiredActions.Camera_HeadRight;
    }
}
