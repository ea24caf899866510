/*
 * Exposes the user's vehicle to scripts run by the virtual machine: each ClassMethod takes its
 * arguments from the shared Stack and pushes any result back onto it. Zenject calls Initialize
 * with the services, which subscribes InitializeVehicle so the input and cargo lists are filled
 * once the vehicle is ready; ChangeLoadLevel and Enable rely on those lists. Work on scene objects
 * is handed to MainThread.Execute, and the methods that return such a result wait with
 * ThreadUtils.WaitUntilTrue on a flag the callback sets. Values are read from the data bus, with a
 * fixed enum-to-key table as fallback, or from the telemetry service. The Print methods dump every
 * known key to a file for inspection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MojoSharp.Common;
using MojoSharp.Compilator;
using MojoSharp.Context;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TrainingManager;
using VehicleDynamics;
using VehicleDynamics.Input;
using TellaDor.Vehicles;
using MojoSharp.Utils;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class UserVehicle : Class
    {
        IVehicleService vehicleService;
        IVehicleSpawnerService vehicleSpawner;
        ISpawnPointService spawnPoints;
        IDataBusService dataBus;
        /// <summary>
        /// Optional bindings: Zenject leaves these null when the container has nothing bound for
        /// them.
        /// </summary>
        [InjectOptional] ITelemetryService telemetryService;
        [InjectOptional] IRearviewService rearviewService;
        [InjectOptional] IIsInsideTriggerHelper _IItHelper;
        /// <summary>
        /// Kept as a lazy LINQ query, so each time EnableVehicle iterates it the vehicles are
        /// queried again and inputs of vehicles added later are included.
        /// </summary>
        IEnumerable<BaseInput> inputs;
        /// <summary>
        /// Materialised with ToList, unlike inputs, and stripped of nulls, so vehicles without a
        /// cargo component are simply skipped.
        /// </summary>
        List<ICargo> cargos;

        /// <summary>
        /// Names a script can pass to GetValue as a fallback when the data bus has no entry under
        /// that exact string; keys maps each one to its DataBusKey.
        /// </summary>
        enum ToKey
        {
            RPM,
            Gear,
            Velocity,
            FuelConsumption,
            AverageFuelConsumption,
            AccumulatedConsumption,
            Emissions,
            MeanEmissions,
            AccumulateEmissions,
            MotorOilTem,
            MotorOilPressure,
            DistanceTraveled,
            HandBrake,
            Retarder,
            ClutchPedal,
            GasPedal,
            BrakePedal,
            Belt,
            PositionLights,
            BeamLights,
            FullBeamLights,
            FrontFogLights,
            RearFogLights,
            LeftBlinkerLights,
            RightBlinkerLights,
            WarningLights,
            Wipers,
            FrontBrake,
            RearBrake,
            UserPosition,
        }

        /// <summary>
        /// Static, so every UserVehicle shares one table, filled once by the static constructor.
        /// Dictionary.Add would throw on a repeated enum value, so each ToKey appears exactly once.
        /// </summary>
        static Dictionary<ToKey, DataBusKey> keys = new Dictionary<ToKey, DataBusKey>();

        public UserVehicle(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread ): base(vm, stack, context, mainThread)
        {

        }

        /// <summary>
        /// Runs before the first instance is created or any static member is used, so keys is
        /// complete before GetValue can read it.
        /// </summary>
        static UserVehicle()
        {
            InitDictionary();
        }
        
        /// <summary>
        /// Called by Zenject when the holder injects the instance. Until the vehicle-ready callback
        /// fires, inputs and cargos are still null.
        /// </summary>
        [Inject]
        void Initialize(IVehicleService vehicleService, IVehicleSpawnerService vehicleSpawner, ISpawnPointService spawnPoints, IDataBusService dataBus)
        {
            this.vehicleService = vehicleService;
            this.vehicleSpawner = vehicleSpawner;
            this.spawnPoints = spawnPoints;
            this.dataBus = dataBus;

            vehicleService.SubscribeVehicleReady(InitializeVehicle);
        }

        void InitializeVehicle()
        {
            // Gathers the BaseInput components of every vehicle the service enumerates, not only
            // the first one.
            inputs = vehicleService.SelectMany(vehicle => vehicle.GetComponentsInVehicle<BaseInput>());
            cargos = vehicleService.Select(vehicle => vehicle.Dynamics.GetInteriorComponent<ICargo>()).ToList();
            // GetInteriorComponent can yield null for a vehicle without cargo; removing those lets
            // ChangeLoadLevel call each entry without checking.
            cargos.RemoveAllNulls();
        }

        [ClassMethod("object", "string id", "Returns the desired value from Vehicle. Possible values: Position Lights, Beam Lights, Full Beam Lights, Front Fog Lights, Rear Fog Lights, Warning Lights, Left Blinker Lights, Right Blinker Lights, ASR, HandBrake, ABS, Retarder, Belt, Traction, BlockedBrake, BrakeFailure, ESP, AsrEngaged, DifferentialLock, StabilitySensor, StopRequestedByCommon, TirePressureFailure, IsManual, IsAutomatic, IsGearboxShifting, Gear, GearInSecuencial, AutomaticGear, IsPreselectedGear, BatteryFailure, OilFailure, Heat, BrakePressure, BrokenRearview, FuelFailure, BrokenWheel, Breakdown, EngineTorque, RPM, RpmNormalized, DistanceTraveled, Autonomy, FuelConsumption, AverageFuelConsumption, odometer, UserVehicleVelocity, SteerPosition, GasPedal, BrakePedal, ClutchPedal, MotorStatus, WindshieldWipers, TimeTravelInSeconds, TimeTravelInMinutes, OilLevel, BatteryLevel, LowCooling, MotorPreheating, MotorOilPressure, MotorWTem, MotorOilTem, BusFrontDoor, BusBackDoors, FifthWheel, Range, Emissions, IsTrailerBrake, IsTrailerDoorOpen, EngineTemperature, FillRate, EngineRunning, WiperStatus, AverageVelocity, MeanEmissions, AccumulateEmissions, SufficientMeanSpeed, SufficientSpeed, BreakDoor, FuelRate, AccumulatedConsumption, TargetSpeedInKmH, IsTriyingMoveFasterThanSpeedLimit, VelocityNormalized, IgnitionKey, FrontBrake, RearBrake, KickStand, SnowVolume, RightShovelAngle, LeftShovelAngle, ShovelHeight, AmountOfSalt, RotaryLight, FloatingMode, SaltSpread, SnowplowEmergencyLights, SnowplowRotaryLights, RocksUnloadedOnDumper, SandUnloadedOnGround, RocksUnloadedOnGround, MaterialUnloadedOnCrusher, CargoFillRate, WrongGearShift, DumpPosition, SnowVolumeAccumulated, Rolling, Pitching, Transfer, TwoH, FourH, FourL, MaxRolling, MaxPitching, EspEngaged, CargoInVehicle, SandUnloadedOnDumper, FrontWorkLights, BackWorkLights, RabbitMode, TurtleMode, LockedBucket, IdleControl, Decelerator, LeftStabilizerRatio, RightStabilizerRatio , Sideshift, RipperLift, RipperTilt, Swing, Stick, WLBoom, WLBucket, ExcBomm, ExcBucket, BladeBoom, BladeBucket, IsContraRotating, BackhoeMode, HandAccelerator, AverageFuelConsumptionInKmPerLiter, FuelConsumptionInKmPerLiter, WindIntensity, Inclination, Adherence, TrafficIntensity, EnginePower, StopRequestedByHandicapped, ExtendedRamp, BlockedDoor, StopBrake, StatusRamp, SideShift, ForwardShift, Lift, Tilt, MassLoaded, InchingPedal, CargosMoved, FuelConsumptionLiterHour, HandBrakeRaw, DeadmanPedal, LiftDisplacement, WheelDeltaAngle, MotionWheelCurrentAngle, FLWheelMode, DiffLockLong, DiffLockForward, DiffLockRear, GearTortu, TimeSession, LoadCycles, WastedCargo, UnloadedCargo")]
        public void GetValue() {
            // The id is looked up twice. First, the data bus is read by the raw string. If that
            // fails and the string names a ToKey member (Enum.TryParse is case-sensitive here),
            // the mapped DataBusKey is read instead. For example, "RPM" missed by string lookup
            // parses to ToKey.RPM and reads DataBusKey.RPM.
            string id = this.Stack.PopString();

            if (!dataBus.TryRead(id, out var databus) && Enum.TryParse(id, out ToKey result)) {
                databus = dataBus.Read(keys[result]);
            }

            // Covers both a failed lookup and a null result from Read. An empty string is still
            // pushed so the script gets exactly one value back, and the error is logged with the
            // id.
            if (databus == null) {
                this.Stack.Push("");
                Debug.LogError("UserVehicle.GetValue could not return a value for '" + id + "'");
                return;
            }
            
            this.Stack.Push(databus.Value);
        }

        [ClassMethod("HideMethod", "string id", "Returns telemetry value for the given id. Possible values: UserPosition, Velocity, VelocityNormalized, SteerPosition, SteerSpeed, GasPedal, BrakePedal, ClutchPedal, GearShift, GearInSecuencial, ManualGear, Indicators, Belt, WarningLights, PositionLights, DipLights, HighBeam, FrontFogLights, RearFogLights, HandBrake, WindshieldWipers, MotorStatus, MotorRotation, RpmNormalized, MotorWTemperature, MotorOilTemperature, EngineTorque, Retarder, FuelConsumption, AverageFuelConsumption, BrakeTrailer, BusFrontDoor, BusBackDoors, TrailerDoor, FifthWheel, Range, Emissions, FuelRate, Abs, Asr, Esp, DifferentialLock, FrontBrake, RearBrake, Kickstand, SnowVolume, AmountOfSalt, ShovelHeight, RotaryLight, FloatingMode, SaltSpread, RightShovelAngle, LeftShovelAngle, Rolling, Pitching, TwoH, FourH, FourL, BucketLocked, RabbitTurtle, FrontWorkLights, RearWorkLights, HandTrottle, Decelerator, WLBoomPosition, WLBucketPosition, SideShift, LStabilizerRatio, RStabilizerRatio, BDZBoomPosition, BDZBucketPosition, AutomaticMode, RipperLift, RipperTilt, BLBoomPosition, BLBucketPosition, BLStickPosition, BLSwingPosition, CurrentLoadingPercent, SandUnloaded, BackhoeMode, FuelConsumptionInKmPerLiter, AverageFuelConsumptionInKmPerLiter, WindIntensity, InclinometerGrade, Adherence, TrafficIntensity, LoadLevel, RPM, EnginePower, AutomaticGear, ExtendedRamp, Forklift, Forktilt, ForkSide, Inching, CargosMoved, FuelConsumptionLiterHour, TurtleMode, MassLoaded, HandBrakeRaw, ForwardShift, MotionWheelCurrentAngle, WheelMode, Deadman, LocalAcceleration, DistanceTraveled, Horn, RetarderTorque, Offroad, BrakeAssistantStatus, BrakeAssistantMode, EngineRunning, Odometer, Autonomy, AverageVelocity, TimeTravelInSeconds, SufficientSpeed, SufficientMeanSpeed, BrakePressure, LightsFailure, IsAutomatic, TargetSpeedInKmH, SpeedControlDeviceMode, SpeedControlDeviceStatus, IsTriyingMoveFasterThanSpeedLimit, StatusRamp, StopBrake, StopRequestedByCommon, StopRequestedByHandicapped, TirePressureFailure, StabilitySensor, WiperStatus, BreakdownId, IsBrokenDown, DoorCloseFailed, IsRetractingFailed, EngineTemperature, FillRate, BatteryFailure, OilFailure, FuelFailure, LowCooling, MotorPreheating, BrokenWheel, BrokenRearview, MotorOilPressure, OilLevel, BatteryLevel, IsManual, IsPreselectedGear, IsGearboxShifting, IsTemporalMode, EngineFailure, Overheating, NoFuel, BrakeFailure, SteeringBroken, ClutchBroken, Puncture, SuspensionFailure, WheelMisalignment, Transfer, DiffLockLong, DiffLockForward, DiffLockRear, GearTortu, TimeSession, LoadCycles, WastedCargo, CargoUnloaded, CargoInVehicle, DumpPosition")]
        public void GetTelemetryValue()
        {
            // success starts true and is cleared on every failure path; only a successful read
            // pushes a value inside the try.
            string id = this.Stack.PopString();
            bool success = true;
                    
            try
            {
                // Converts the script's name to a TelemetryId; names it cannot resolve end in the
                // catch below and are treated like a missing value.
                TelemetryId tId = TelemetryId.GetTelemetryByName(id);
                
                if (telemetryService.TryGetValue(tId, out var val))
                {
                    this.Stack.Push(val);
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception)
            {
                // Any exception is swallowed, including from the service call, so the script
                // always continues and gets the empty-string result below.
                success = false;
            }
            
            
            
            // Pushes a placeholder on failure so every call leaves exactly one value on the stack,
            // matching the success branch.
            if (!success)
            {
                this.Stack.Push("");
                Debug.LogError("UserVehicle.GetTelemetryValue could not return a value for '" + id + "'");
                return;
            }
        }

        [ClassMethod("void", "string spawnPointName", "Respawns the vehicle on the selected SpawnPoint")]
        public void Respawn() {
            // Nothing is pushed, matching the void signature. An unknown spawn point name is
            // ignored without an error.
            string spawnPointName = this.Stack.PopString();
            TMSpawnPoint spawnPoint = spawnPoints.GetTmSpawnPointByName(spawnPointName);
            
            if (spawnPoint != null)
            {
                // The spawn is only queued; the script continues without waiting for the vehicle
                // to move. The spawn point angle is read as Euler angles in degrees by
                // Quaternion.Euler.
                MainThread.Execute(() =>
                {
                    vehicleSpawner.RequestSpawnAt(spawnPoint.Position, Quaternion.Euler(spawnPoint.Angle));
                });
            }
        }

        [ClassMethod("bool", "", "Returns true if the mirrors are correctly adjusted")]
        public void CheckMirrorsRegulation() {
            // Both locals are captured by the lambda, so the compiler hoists them into a shared
            // closure object. The ref passed to WaitUntilTrue then sees the write made by the
            // callback.
            bool mirrorsOK = false;
            bool resume = false;

            MainThread.Execute(() =>
            {
                mirrorsOK = rearviewService.CheckMirrorsRegulation();
                // Set after mirrorsOK, so once the wait sees resume true the result is already
                // stored.
                resume = true;
            });
            
            // Blocks the script thread, with DeltaTime as its step, until the queued callback has
            // run; without it the default false would be pushed before the check happens.
            ThreadUtils.WaitUntilTrue(ref resume, DeltaTime);

            this.Stack.Push(mirrorsOK);
        }
        
        [ClassMethod("void", "", "Randomly disarrange mirrors")]
        public void RandomizeMirrorsRegulation()
        {
            // Fire-and-forget: nothing is pushed and the script does not wait for the mirrors to
            // change.
            MainThread.Execute( () =>
            {
                rearviewService.RandomizeMirrorsRegulation();
            });
        }
        
        [ClassMethod("void", "float loadLevel", "Sets the load level. Values: 0 - 0.25 - 0.50 - 0.75 - 1")]
        public void ChangeLoadLevel()
        {
            // The number is narrowed to float and passed on unchanged; the listed steps are not
            // enforced here, so any value reaches SetLoadPercentage.
            float loadLevel = (float)this.Stack.PopNumber();

            // One queued action per cargo. Since C# 5, each foreach iteration has its own cargo
            // variable, so every lambda targets its own cargo rather than the last one.
            foreach (ICargo cargo in cargos) {
                MainThread.Execute(() => {
                    cargo.SetLoadPercentage(loadLevel);
                });
            }
        }

        [ClassMethod("bool", "string triggerName", "True if user vehicle is completely contained inside trigger. False otherwise")]
        public void IsInsideTrigger() {
            string triggerName = this.Stack.PopString();
            // Same wait pattern as CheckMirrorsRegulation: the result is pushed only after
            // isInsideRetrieved is set by the callback.
            bool isInside = false;
            bool isInsideRetrieved = false;

            MainThread.Execute(() =>
            {
                // The empty second argument is passed through as it stands.
                isInside = _IItHelper.IsInsideTrigger(triggerName, "");
                isInsideRetrieved = true;
            });

            ThreadUtils.WaitUntilTrue(ref isInsideRetrieved, DeltaTime);

            this.Stack.Push(isInside);
        }

        [ClassMethod("void", "bool isEnabled", "Enable or disable vehicle controls")]
        public void Enable()
        {
            // Queued without waiting, so the new state takes effect when the callback runs, not
            // when this method returns.
            bool enable = this.Stack.PopBoolean();
            MainThread.Execute(() =>
            {
                EnableVehicle(enable);
            });
        }

        void EnableVehicle(bool enable)
        {
            // Enumerates the lazy inputs query, which queries vehicleService at that moment; it
            // runs inside the queued callback, so components are toggled there.
            foreach (BaseInput input in inputs) {
                input.enabled = enable;
            }
        }

        /// <summary>
        /// Only these 30 ToKey members have a mapping, one each; this table is what the GetValue
        /// fallback can reach.
        /// </summary>
        static void InitDictionary()
        {
            keys.Add(ToKey.RPM, DataBusKey.RPM);
            keys.Add(ToKey.Gear, DataBusKey.Gear);
            keys.Add(ToKey.Velocity, DataBusKey.Velocity);
            keys.Add(ToKey.FuelConsumption, DataBusKey.FuelConsumption);
            keys.Add(ToKey.AverageFuelConsumption, DataBusKey.AverageFuelConsumption);
            keys.Add(ToKey.AccumulatedConsumption, DataBusKey.AccumulatedConsumption);
            keys.Add(ToKey.Emissions, DataBusKey.Emissions);
            keys.Add(ToKey.MeanEmissions, DataBusKey.MeanEmissions);
            keys.Add(ToKey.AccumulateEmissions, DataBusKey.AccumulateEmissions);
            keys.Add(ToKey.MotorOilTem, DataBusKey.MotorOilTem);
            keys.Add(ToKey.MotorOilPressure, DataBusKey.MotorOilPressure);
            keys.Add(ToKey.DistanceTraveled, DataBusKey.DistanceTraveled);
            keys.Add(ToKey.HandBrake, DataBusKey.HandBrake);
            keys.Add(ToKey.Retarder, DataBusKey.Retarder);
            keys.Add(ToKey.ClutchPedal, DataBusKey.ClutchPedal);
            keys.Add(ToKey.GasPedal, DataBusKey.GasPedal);
            keys.Add(ToKey.BrakePedal, DataBusKey.BrakePedal);
            keys.Add(ToKey.Belt, DataBusKey.Belt);
            keys.Add(ToKey.PositionLights, DataBusKey.PositionLights);
            keys.Add(ToKey.BeamLights, DataBusKey.BeamLights);
            keys.Add(ToKey.FullBeamLights, DataBusKey.FullBeamLights);
            keys.Add(ToKey.FrontFogLights, DataBusKey.FrontFogLights);
            keys.Add(ToKey.RearFogLights, DataBusKey.RearFogLights);
            keys.Add(ToKey.LeftBlinkerLights, DataBusKey.LeftBlinkerLights);
            keys.Add(ToKey.RightBlinkerLights, DataBusKey.RightBlinkerLights);
            keys.Add(ToKey.WarningLights, DataBusKey.WarningLights);
            keys.Add(ToKey.Wipers, DataBusKey.Wipers);
            keys.Add(ToKey.FrontBrake, DataBusKey.FrontBrake);
            keys.Add(ToKey.RearBrake, DataBusKey.RearBrake);
            keys.Add(ToKey.UserPosition, DataBusKey.UserPosition);
        }


        /// <summary>
        /// Writes all data bus values into a file. This method is used to find out what the key names are and
        /// what type their values are supposed to be.
        ///
        /// This is a debug method and should not be used in an Exercise.
        /// </summary>
        [ClassMethod("HideMethod", "string path", "Writes all data bus values to the file specified at 'path'.")]
        public void PrintDataBusValues()
        {
            // The path is popped from the stack, and StreamWriter creates or overwrites that file.
            StreamWriter writer = new StreamWriter(Stack.PopString());
            int keysRead = 0;
            List<string> keyNotReadNames = new List<string>();

            foreach (var key in dataBus.BusInfo.Keys)
            {
                // Each key from BusInfo is read by its string name; keys that cannot be read are
                // collected for the summary instead of written out.
                if (dataBus.TryRead(key.key, out DataBusObject value))
                {
                    keysRead++;
                    writer.WriteLine(key.key);
                    // The null-conditional operator writes an empty field when a key holds a null
                    // value, instead of throwing.
                    writer.WriteLine("\tValue:\t" + value.Value?.ToString());
                    writer.WriteLine("\tType:\t" + value.Value?.GetType().ToString());
                }
                else
                {
                    keyNotReadNames.Add(key.key);
                }
            }

            writer.WriteLine("--------------------------------");
            // Total keys is the sum of the two counts that follow: every key lands in exactly one
            // of the two branches above.
            writer.WriteLine("Total keys: " + dataBus.BusInfo.Keys.Count);
            writer.WriteLine("Keys read: " + keysRead);
            writer.WriteLine("Keys not read: " + keyNotReadNames.Count);
            foreach(var key in keyNotReadNames)
                writer.WriteLine("\t" + key);
            
            writer.Close();
        }
        
        /// <summary>
        /// Writes all data bus keys into a file. This method is used to find out what the key names are.
        /// (e.g.: "Velocity", "GasPedal", ...)
        ///
        /// This is a debug method and should not be used in an Exercise.
        /// </summary>
        [ClassMethod("HideMethod", "string path", "Writes all data bus keys separated by commas to the file specified at 'path'.")]
        public void PrintDataBusKeys()
        {
            StreamWriter writer = new StreamWriter(Stack.PopString());
            List<string> keyNotReadNames = new List<string>();

            // Writes one line of read keys, each followed by ", ", then a second line of unread
            // keys each followed by ",".
            writer.Write("Keys read: ");
            
            foreach (var key in dataBus.BusInfo.Keys)
            {
                if (dataBus.TryRead(key.key, out DataBusObject value))
                {
                    // Only the name is written; the value read is used just to decide which list
                    // the key goes in.
                    writer.Write(key.key + ", ");
                }
                else
                {
                    keyNotReadNames.Add(key.key);
                }
            }

            writer.Write("\nKeys not read: ");
            foreach(var key in keyNotReadNames)
                writer.Write(key + ",");
            
            writer.Close();
        }
        
        /// <summary>
        /// Writes all telemetry values into a file. This method is used to find out what the key names are and
        /// what type their values are supposed to be.
        ///
        /// This is a debug method and should not be used in an Exercise.
        /// </summary>
        [ClassMethod("HideMethod", "string path", "Writes all telemetry values to the file specified at 'path'.")]
        public void PrintTelemetryValues()
        {
            StreamWriter writer = new StreamWriter(Stack.PopString());
            int keysRead = 0;
            List<string> keyNotReadNames = new List<string>();

            // Walks every name the TelemetryId table knows, so the file covers all names scripts
            // may use with GetTelemetryValue.
            foreach (string key in TelemetryId.NameToTelemetryId.Keys)
            {
                try
                {
                    // The out parameter is a float, so only numeric telemetry is read here and the
                    // Type line always reports System.Single.
                    if (telemetryService.TryGetValue(TelemetryId.GetTelemetryByName(key), out float value))
                    {
                        keysRead++; 
                        writer.WriteLine(key);
                        writer.WriteLine("\tValue:\t" + value.ToString());
                        writer.WriteLine("\tType:\t" + value.GetType()?.ToString()); 
                    }
                    else
                    {
                        keyNotReadNames.Add(key);
                    }
                }
                catch (Exception)
                {
                    // Names that throw during resolution or reading are reported as not read, so
                    // one bad key does not stop the dump.
                    keyNotReadNames.Add(key);
                }
            }

            writer.WriteLine("--------------------------------");
            // Counts from the name table itself, so it equals keys read plus keys not read.
            writer.WriteLine("Total keys: " + TelemetryId.NameToTelemetryId.Count);
            writer.WriteLine("Keys read: " + keysRead);
            writer.WriteLine("Keys not read: " + keyNotReadNames.Count);
            foreach(var key in keyNotReadNames)
                writer.WriteLine("\t" + key);
            
            writer.Close();
        }
        
        /// <summary>
        /// Writes all telemetry keys into a file. This method is used to find out what the key names are.
        /// (e.g.: "Velocity", "GasPedal", ...)
        ///
        /// This is a debug method and should not be used in an Exercise.
        /// </summary>
        [ClassMethod("HideMethod", "string path", "Writes all telemetry keys separated by commas to the file specified at 'path'.")]
        public void PrintTelemetryKeys()
        {
            StreamWriter writer = new StreamWriter(Stack.PopString());
            List<string> keyNotReadNames = new List<string>();

            writer.Write("Keys read: ");
            
            foreach (string key in TelemetryId.NameToTelemetryId.Keys)
            {
                try
                {
                    // Same read and catch rules as PrintTelemetryValues; only names are written,
                    // each followed by ", ".
                    if (telemetryService.TryGetValue(TelemetryId.GetTelemetryByName(key), out float value))
                    {
                        writer.Write(key + ", ");    
                    }
                    else
                    {
                        keyNotReadNames.Add(key);
                    }
                }
                catch (Exception)
                {
                    keyNotReadNames.Add(key);
                }
            }

            writer.Write("\nKeys not read: ");
            foreach(var key in keyNotReadNames)
                writer.Write(key + ", ");
            
            
            writer.Close();
        }
    }
}
