/*
 * Assigns Int32 keys to kinds of per-vehicle data, such as camera, HUD, sound, telemetry and
 * statistics entries. The 15 keys use each number from 0 to 14 once, so the next free key is 15.
 */
using System;

namespace VehicleDatabase
{
    public static class VariableId
    {
        public const Int32 IsBus = 1;
        public const Int32 HUDDataVehicle = 8;
        public const Int32 Infractions = 9;
        public const Int32 Telemetry = 11;
        public const Int32 AllowedLanes = 12;
        public const Int32 HUDConfigurationParameters = 13;
        public const Int32 SerializableSettings = 2;
        public const Int32 CameraVehicleData = 0;
        public const Int32 VehicleSounds = 3;
        public const Int32 Statistics = 4;
        public const Int32 CameraSettings = 5;
        public const Int32 TelemetryForBabel = 6;
        public const Int32 CommonGraph = 7;
        public const Int32 HandicappedGraph = 10;
        public const Int32 CustomServiceImpl = 14;
    }
}
