/*
 * Blocks a script until a named input action is pressed. WaitAction clears the pressed flag, turns
 * the action name into an id through the input service, subscribes OnButtonPressed for that id and
 * then polls the flag. OnButtonPressed unsubscribes itself and sets the flag, which releases the
 * wait. Unlike most commands in these files, neither step goes through MainThread.
 */
using MojoSharp.Context;
using MojoSharp.Utils;
using TellaDor.Services;
using Zenject;

namespace MojoSharp.Machine
{
    /// <summary>
    /// Each instance holds a single pressed flag, so it tracks one wait at a time.
    /// </summary>
    public class Input : Class
    {
        /// <summary>
        /// Set to false at the start of every wait and to true by the press handler. WaitUntilTrue
        /// takes it by reference, so the loop reads this field and sees the handler's write.
        /// </summary>
        private bool pressed;

        /// <summary>
        /// Filled by Zenject field injection after construction; WaitAction needs it both to
        /// resolve the action name and to subscribe.
        /// </summary>
        [Inject]
        private IInputService inputService;

        /// <summary>
        /// Only forwards to the base Class. The input service arrives by injection afterwards, so
        /// it cannot be used in the constructor.
        /// </summary>
        public Input(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        /// <summary>
        /// Besides the signature, the attribute carries the list of action names a script can pass,
        /// including names with spaces such as Menu Up or Break Mirror. The string is handed
        /// unchanged to GetActionId.
        /// </summary>
        [ClassMethod("void", "string action", "Wait until action input is pressed. " +
            "Possible values: Brake, Menu Up, Menu Down, Inflate Wheel, Deflate Wheel, FOV, Change Exercise, Emergency Lights, " +
            "Sidelight, Dipped Beam Headlights, Full Beam Headlights, Turn Left Signal, Turn Right Signal, Front Fog Lamps, " +
            "Rear Fog Lamps, Menu Left, Menu Right, Previous Menu, Pause Traffic, Traffic Jam, Clean Traffic, Emcy Car, Truck, " +
            "Motorcycle, Crossing Entity, Pedestrian, Throttle, Clutch, Wheel, Handbrake, Key1, Key2, Belt, Horn, " +
            "WiperSlow, WiperMid, WiperFast, No Fuel, Break Mirror, Break Glass, Wheel Puncture, Blowout Left Tire, Break Brakes, " +
            "Overheating, Wheel Misalignment, Menu Accept, FullGearUp, SecuencialGearN, MidGearUp, FullGearDown, MidGearDown, " +
            "SplitterUp, SplitterDown, GearR1, GearN, Gear1, Gear2, Gear3, Gear5, Gear6, Gear7, Gear8, Gear4, ChangeDaytime, " +
            "ABS, ASR, ESP, DifferentialLock, ChangeRearview, RearviewUp, HeadUp, HeadDown, HeadLeft, " +
            "HeadRight, Retarder0, Retarder4, Retarder5, Retarder3, Retarder2, Retarder1, RearviewDown, RearviewLeft, RearviewRight, " +
            "Driving, External, Traffic, Scene, Cinematic, EnvironmentTool, ShowDynamicsInfo, Parking, Reverse, Neutral, Drive, " +
            "AutomaticModeUp, AutomaticModeDown, " +
            "CameraTool, ChangeWeather, ForceFeedbackTool, IterateEnvironment, VehicleLightsTool, EscapePressed, VehicleRainTool, " +
            "InputDebug, PerceptionDebug, NetworkMessageDebug, Fog, Oil, DegradedAsphalt, NextSpawnPoint, RetarderNext, " +
            "RetarderPrevious, POCameraMode, PONextControlledCamera, POPreviousControlledCamera, PitchCamera, YawCamera, StrafeMode, " +
            "AcelMode, TrailerBrake, NextLight, PreviousLight, MainDoor, SecondaryDoors, FifthWheel, Aquaplaning, SetTimeDay, SetTimeDusk, " +
            "SetTimeNight, SetTimeDawn, SetWeatherSunny, SetWeatherRainy, SetWeatherCloudy, SetWeatherIcy, SetWeatherHail, SetWeatherSnow, " +
            "SetIntensityLow, SetIntensityMid, SetIntensityHigh, SpawnStudentOn1, SpawnStudentOn4, SpawnStudentOn5, SpawnStudentOn6, SpawnStudentOn7, SpawnStudentOn8, " +
            "SpawnPIOn1, SpawnPIOn2, SpawnPIOn3, SpawnPIOn4, SpawnInFrontStudent, SpawnBehindStudent, MonitorSettings, SpawnStudentOn3, SpawnStudentOn2, Weight0, Weight25, Weight50, Weight75, Weight100, " +
            "LoadLongitudinalFront, LoadLongitudinalBack, LoadLongitudinalCenter, LoadLateralLeft, LoadLateralRight, LoadLateralCenter, LoadVerticalUp, LoadVerticalDown, LoadVerticalCenter, " +
            "LowViscosity, HighViscosity, MidViscosity, " +
            "Break Suspension, Break Lights, Break Left Mirror, Break Right Mirror, Break Clutch, Break Motor, Break Fifth Wheel, Break  Door, Break Steer, " +
            "BusStopRequest, BusStopWithTravelers, TrafficIntensityNone, TrafficIntensityLow, TrafficIntensityMid, TrafficIntensityHigh, ObstacleDistanceDifficult, " +
            "ObstacleDistanceImmediate, ObstacleDistanceEasy, Accident, Broken Car, Bicycle, Pedestrian0, Animal, Dog, Horse, Cow, Pig, FixAll, " +
            "ActivateCamera, Twister, MudGlass, Break ABS, Break ASR, Break ESP, Break FrontBrake, Break RearBrake, " +
            "Break Hydraulic System, Minimap, MinimapZoomIn, MinimapZoomOut, CameraDistance, " +
            "UpIntensityWeather, DownIntensityWeather, Lever Front, Lever Back, Lever Up, Lever Button, AWSCameraConfigurator, ProfilingWindow, " +
            "WindDebug, LeanDebug, GearShiftUp, GearShiftDown, CrossingEntityClean, DustCloud, ThicknessSnow0, ThicknessSnow15, ThicknessSnow30, " +
            "ThicknessSnow40, " +
            "Lean, FrontBrake, RearBrake, KillSwitch, KickStand, Maneuver, " +
            "Blade Up, Blade Down, Turn Left Blade To The Left, Turn Left Blade To The Right, Turn Right Blade To The Left, Turn Right Blade To The Right, FallOff, GetUp, HorizontalAdjustment, VerticalAdjustment, AdjustmentMode, " +
            "Snowplow Emergency Lights, Snowplow Rotary Lights, Blade Control, Floating Mode, Salt Control, " +
            "Boom, Bucket, Dump, LeftTrack, RightTrack, Stick, Swing, Salt Spreader Level, Transmission1, Transmission2, Chains, LightsBurst, PoliceSiren, " +
            "Break Transmission, SideshiftMQLeft, SideshiftMQRight, StabilizerLeftUp, StabilizerLeftDown, BackhoeMode, WorkLights, RabbitTurtleMode, StabilizerRightUp, StabilizerRightDown, " +
            "HandAccelerator, BucketLocked, LeftClick, RightClick, PanHorizontal, PanVertical, Strafe, Acel, RotatePitch, RotateYaw, FastMovement, Zoom, ForwardsTrack, SidewaysTrack, RipperLift, RipperTilt, BladeLift, BladeTilt, " +
            "Decelerator, SideshiftMQ, StabilizerLeft, RabbitMode, TurtleMode, StabilizerRight, Tire Friction, Lift, Tilt, SideShift, ForwardShift, LowGas, WaBrake, AccesorieControl, RetractableForkTilt, RetractableForkLift, RetractableForkSideshift, RetractableForkForwardshift, Turtle, Rabbit, TinesPoints, CenterClick, Undo, " +
            "TravelerManagementClean, Lateral Adherence, BreathalyzerNoneLevel, BreathalyzerLowLevel, BreathalyzerMediumLevel, BreathalyzerHighLevel, TirednessNoneLevel, " +
            "TirednessMediumLevel, TirednessHighLevel, ModeOrGearShiftModifier, Key, SetLeftSideWind, SetRightSideWind, SetBackWind, SetFrontWind, Gear9, Gear11, Gear12, Gear13, Gear14, Gear15, Gear16, Gear10, ExternalCam1, ExternalCam4, ExternalCam5, ExternalCam6, ExternalCam7, " +
            "ExternalCam8, ExternalCam3, ExternalCam2, IncreaseWeight, DecreaseWeight, TrafficIntensityUp, TrafficIntensityDown, ObstacleDistanceUp, ObstacleDistanceDown, " +
            "Train, TrafficOvertaking, SlowTraffic, Control Mode, SetWestWind, SetEastWind, SetSouthWind, SetNorthWind, UpIntensityWind, DownIntensityWind, " +
            "SetLowIntensityWind, SetMediumIntensityWind, SetHighIntensityWind, SetNoneIntensityWind, BreathalyzerLevelUp, BreathalyzerLevelDown, TirednessLevelUp, TirednessLevelDown, " +
            "StopRequestedByCommon, StopRequestedByHandicapped, UploadRequestedByCommon, UploadRequestedByHandicapped, ReleasePassengersRequests, GearEnabled, Redo, Escape, Num1, Num2, " +
            "Num3, Num4, Num5, Num6, Num7, Num8, Num9, Num0, CenterCamera, DeviceLean, Continue, InchingPedal, GearboxModeF, GearboxModeR, GearboxModeN, " +
            "Steer_0_180_Horizontal, Steer_90_270_Vertical, " + 
            "ForkClose, ForkFar, RotaryLights, FrontWorkLights, BackWorkLights, DeadMan, WheelMode, EmergencyStop, Break RotaryLight, Empty Battery, Break LiftJoystick, " +
            "Battery Overheating, VRCalibration, FPSCounter")]
        public void WaitAction()
        {
            // Reset before subscribing, so a press seen by an earlier wait, which left the flag
            // true, cannot end this one at once.
            pressed = false;
            string stackAction = Stack.PopString();
            // The popped name is passed as is, with no trimming or case change.
            int actionId = inputService.GetActionId(stackAction);
            // The handler is registered for this action id only.
            inputService.SubscribeButtonPressed(OnButtonPressed, actionId);
            // Blocks the script thread, checking the flag in steps of DeltaTime until the handler
            // sets it; no timeout is passed. For example, WaitAction("Horn") returns only after
            // the horn action is reported pressed.
            ThreadUtils.WaitUntilTrue(ref pressed, DeltaTime);
        }

        /// <summary>
        /// Runs when the service reports a press of the subscribed action. It uses the id carried
        /// by the event to unsubscribe, so each WaitAction ends with its subscription removed and
        /// one press releases one wait.
        /// </summary>
        private void OnButtonPressed(InputEventData obj)
        {
            // Unsubscribing before setting the flag means the handler is gone by the time the
            // waiting script resumes and might call WaitAction again.
            inputService.UnsubscribeButtonPressed(OnButtonPressed, obj.GetActionId());
            pressed = true;
        }
    }
}
