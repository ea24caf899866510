namespace VehiclePhysics {
    /// <summary>
    /// Channel ids that say who writes a value.
    /// </summary>
    public struct Channel {
        public const int Input = 0; //Written by the user Input
        public const int Vehicle = 1; //Written by Vehicle Components
        public const int Settings = 2; //Written by Vehicle Settings
        public const int Custom = 3; //Written by custom vehiclle code
        public const int Raw = 4; //Overrides read by the vehicle before the input (forced gear, gear mode)
        public const int Analog = 5; //Vehicle state for outputs such as motion platforms (speed, gear...)
        public const int Driver = 6; //Driver controls as the driver moves them (throttle, brake, clutch)
    }
}
