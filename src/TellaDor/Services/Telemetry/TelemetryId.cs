/*
 * Defines a fixed set of telemetry channel descriptors as public static instances of one class,
 * each carrying an integer id, a header string and a name. A private constructor limits the set to
 * the instances declared here. When the type is first used, its static constructor takes the
 * instances returned by a reflection helper and registers each one in three dictionaries, keyed by
 * id, header and name. The three static lookup methods resolve an instance from those keys with a
 * plain dictionary index, so an unknown key throws KeyNotFoundException rather than returning
 * null.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services.Telemetry {
	/// <summary>
	/// Acts as an enumeration that carries extra data: callers pass and compare these shared
	/// instances, and reference comparison works because no instance can be constructed outside the
	/// class. Ids run from 0 to 266 in declaration order, so a new entry would take 267, and it
	/// must also use a header and a name that no existing entry uses.
	/// </summary>
	public class TelemetryId {
		/// <summary>
		/// The header holds three semicolon-separated parts but is registered as one key, so
		/// GetTelemetryByHeader finds this entry only with the full string "PosX;PosY;PosZ", and
		/// asking for "PosX" alone throws.
		/// </summary>
		public static TelemetryId UserPosition = new TelemetryId(0, "PosX;PosY;PosZ", "UserPosition");
		/// <summary>
		/// Header and name differ here: GetTelemetryByHeader("Speed") and
		/// GetTelemetryByName("Velocity") both return this same instance, while
		/// GetTelemetryByName("Speed") throws because no entry has that name.
		/// </summary>
		public static TelemetryId Velocity = new TelemetryId(1, "Speed", "Velocity");
		public static TelemetryId VelocityNormalized = new TelemetryId(2, "SpeedNormalized", "VelocityNormalized");
		public static TelemetryId SteerPosition = new TelemetryId(3, "SteerPos", "SteerPosition");
		public static TelemetryId SteerSpeed = new TelemetryId(4, "SteerSpeed", "SteerSpeed");
		/// <summary>
		/// The pedal entries use numbered headers, so a header lookup needs "Pedal2Pos" to reach
		/// BrakePedal, while a name lookup needs "BrakePedal"; neither string works in the other
		/// map.
		/// </summary>
		public static TelemetryId GasPedal = new TelemetryId(5, "Pedal1Pos", "GasPedal");
		public static TelemetryId BrakePedal = new TelemetryId(6, "Pedal2Pos", "BrakePedal");
		public static TelemetryId ClutchPedal = new TelemetryId(7, "Pedal3Pos", "ClutchPedal");
		public static TelemetryId GearShift = new TelemetryId(8, "GearShift", "GearShift");
		public static TelemetryId GearInSecuencial = new TelemetryId(9, "SequentialGear", "GearInSecuencial");
		public static TelemetryId ManualGear = new TelemetryId(10, "ManualGear", "ManualGear");
		public static TelemetryId Indicators = new TelemetryId(11, "Indicators", "Indicators");
		/// <summary>
		/// Some headers carry a suffix that the name lacks: Belt is registered by header as
		/// "Belt_T" and by name as "Belt", and each key works only with its own lookup method.
		/// </summary>
		public static TelemetryId Belt = new TelemetryId(12, "Belt_T", "Belt");
		public static TelemetryId WarningLights = new TelemetryId(13, "WarningLights", "WarningLights");
		public static TelemetryId PositionLights = new TelemetryId(14, "PositionLights", "PositionLights");
		public static TelemetryId DipLights = new TelemetryId(15, "DipLights", "DipLights");
		public static TelemetryId HighBeam = new TelemetryId(16, "HighBeam", "HighBeam");
		public static TelemetryId FrontFogLights = new TelemetryId(17, "FrontFog", "FrontFogLights");
		public static TelemetryId RearFogLights = new TelemetryId(18, "BackFog", "RearFogLights");
		public static TelemetryId HandBrake = new TelemetryId(19, "HandBrake", "HandBrake");
		public static TelemetryId WindshieldWipers = new TelemetryId(20, "WindshieldWipers", "WindshieldWipers");
		public static TelemetryId MotorStatus = new TelemetryId(21, "MotorStatus", "MotorStatus");
		public static TelemetryId MotorRotation = new TelemetryId(22, "MotorRotation", "MotorRotation");
		/// <summary>
		/// RpmNormalized and RPM further down are separate entries with ids 23 and 91 and the
		/// distinct headers "RPM_NORM" and "RPM", so each lookup resolves to exactly one of them.
		/// </summary>
		public static TelemetryId RpmNormalized = new TelemetryId(23, "RPM_NORM", "RpmNormalized");
		/// <summary>
		/// Name is not the field identifier: this entry is found by name as "MotorWTemperature",
		/// and GetTelemetryByName("MotorWTem") throws, although "MotorWTem" works as a header.
		/// </summary>
		public static TelemetryId MotorWTem = new TelemetryId(24, "MotorWTem", "MotorWTemperature");
		public static TelemetryId MotorOilTem = new TelemetryId(25, "MotorOilTem", "MotorOilTemperature");
		/// <summary>
		/// Header "TorqueCurrent" and name "EngineTorque" are unrelated strings, so a key taken
		/// from one source must go to the matching lookup method.
		/// </summary>
		public static TelemetryId EngineTorque = new TelemetryId(26, "TorqueCurrent", "EngineTorque");
		public static TelemetryId Retarder = new TelemetryId(27, "RetarderLevel", "Retarder");
		public static TelemetryId FuelConsumption = new TelemetryId(28, "CurFuelConsumption", "FuelConsumption");
		public static TelemetryId AverageFuelConsumption = new TelemetryId(29, "AvgFuelConsumption", "AverageFuelConsumption");
		public static TelemetryId SpeedLimit = new TelemetryId(30, "SpeedLimit", "SpeedLimit");
		public static TelemetryId BrakeTrailer = new TelemetryId(31, "BrakeTrailer", "BrakeTrailer");
		public static TelemetryId BusFrontDoor = new TelemetryId(32, "BusFrontDoor", "BusFrontDoor");
		public static TelemetryId BusBackDoors = new TelemetryId(33, "BusBackDoors", "BusBackDoors");
		public static TelemetryId TrailerDoor = new TelemetryId(34, "TrailerDoor", "TrailerDoor");
		public static TelemetryId FifthWheel = new TelemetryId(35, "FifthWheel", "FifthWheel");
		public static TelemetryId Range = new TelemetryId(36, "Range", "Range");
		public static TelemetryId Emissions = new TelemetryId(37, "Emissions", "Emissions");
		public static TelemetryId FuelRate = new TelemetryId(38, "FuelRate", "FuelRate");
		/// <summary>
		/// Abs, Asr and Esp share the "_T" header pattern: GetTelemetryByHeader("Abs_T") returns
		/// Abs, but "Abs" is only a name, and AbsEnabled and AbsInput further down use their own
		/// keys.
		/// </summary>
		public static TelemetryId Abs = new TelemetryId(39, "Abs_T", "Abs");
		public static TelemetryId Asr = new TelemetryId(40, "Asr_T", "Asr");
		public static TelemetryId Esp = new TelemetryId(41, "Esp_T", "Esp");
		public static TelemetryId DifferentialLock = new TelemetryId(42, "DifferentialLock", "DifferentialLock");
		public static TelemetryId FrontBrake = new TelemetryId(43, "FrontBrake", "FrontBrake");
		public static TelemetryId RearBrake = new TelemetryId(44, "RearBrake", "RearBrake");
		public static TelemetryId Kickstand = new TelemetryId(45, "Kickstand", "Kickstand");
		public static TelemetryId Ignition = new TelemetryId(46, "Ignition", "Ignition");
		public static TelemetryId SnowVolume = new TelemetryId(47, "SnowVolume", "SnowVolume");
		public static TelemetryId AmountOfSalt = new TelemetryId(48, "AmountOfSalt", "AmountOfSalt");
		public static TelemetryId ShovelHeight = new TelemetryId(49, "ShovelHeight", "ShovelHeight");
		public static TelemetryId RotaryLight = new TelemetryId(50, "RotaryLight", "RotaryLight");
		public static TelemetryId FloatingMode = new TelemetryId(51, "FloatingMode", "FloatingMode");
		public static TelemetryId SaltSpread = new TelemetryId(52, "SaltSpread", "SaltSpread");
		public static TelemetryId RightShovelAngle = new TelemetryId(53, "RightShovelAngle", "RightShovelAngle");
		public static TelemetryId LeftShovelAngle = new TelemetryId(54, "LeftShovelAngle", "LeftShovelAngle");
		public static TelemetryId Differential = new TelemetryId(55, "Differential", "Differential");
		public static TelemetryId Rolling = new TelemetryId(56, "Rolling", "Rolling");
		public static TelemetryId Pitching = new TelemetryId(57, "Pitching", "Pitching");
		public static TelemetryId TwoH = new TelemetryId(58, "TwoH", "TwoH");
		public static TelemetryId FourH = new TelemetryId(59, "FourH", "FourH");
		public static TelemetryId FourL = new TelemetryId(60, "FourL", "FourL");
		/// <summary>
		/// These entries use shortened headers such as "BuckLock" and "RabTurt", with the longer
		/// names "BucketLocked" and "RabbitTurtle"; each string is a key only in its own map.
		/// </summary>
		public static TelemetryId BucketLocked = new TelemetryId(61, "BuckLock", "BucketLocked");
		public static TelemetryId RabbitTurtle = new TelemetryId(62, "RabTurt", "RabbitTurtle");
		public static TelemetryId FrontWorkLights = new TelemetryId(63, "FWorkLights", "FrontWorkLights");
		public static TelemetryId RearWorkLights = new TelemetryId(64, "RWorkLights", "RearWorkLights");
		/// <summary>
		/// The Name string here is "HandTrottle", which differs from the field identifier, so a
		/// name lookup must use that exact spelling; "HandThrottle" is neither a registered name
		/// nor a header.
		/// </summary>
		public static TelemetryId HandThrottle = new TelemetryId(65, "HandThrott", "HandTrottle");
		public static TelemetryId Decelerator = new TelemetryId(66, "Decel", "Decelerator");
		public static TelemetryId WLBoomPosition = new TelemetryId(67, "WLBoom", "WLBoomPosition");
		public static TelemetryId WLBucketPosition = new TelemetryId(68, "WLBucket", "WLBucketPosition");
		public static TelemetryId SideShift = new TelemetryId(69, "SideShift", "SideShift");
		public static TelemetryId LStabilizerRatio = new TelemetryId(70, "LStabilizer", "LStabilizerRatio");
		public static TelemetryId RStabilizerRatio = new TelemetryId(71, "RStabilizer", "RStabilizerRatio");
		public static TelemetryId BDZBoomPosition = new TelemetryId(72, "BDZBoom", "BDZBoomPosition");
		public static TelemetryId BDZBucketPosition = new TelemetryId(73, "BDZBucket", "BDZBucketPosition");
		public static TelemetryId AutomaticMode = new TelemetryId(74, "AutoMode", "AutomaticMode");
		public static TelemetryId RipperLift = new TelemetryId(75, "RipperLift", "RipperLift");
		public static TelemetryId RipperTilt = new TelemetryId(76, "RipperTilt", "RipperTilt");
		public static TelemetryId BLBoomPosition = new TelemetryId(77, "BLBoom", "BLBoomPosition");
		public static TelemetryId BLBucketPosition = new TelemetryId(78, "BLBucket", "BLBucketPosition");
		public static TelemetryId BLStickPosition = new TelemetryId(79, "BLStick", "BLStickPosition");
		public static TelemetryId BLSwingPosition = new TelemetryId(80, "BLSwing", "BLSwingPosition");
		public static TelemetryId CurrentLoadingPercent = new TelemetryId(81, "LoadPercent", "CurrentLoadingPercent");
		public static TelemetryId SandUnloaded = new TelemetryId(82, "SandUnload", "SandUnloaded");
		public static TelemetryId BackhoeMode = new TelemetryId(83, "BackhoeMode", "BackhoeMode");
		/// <summary>
		/// The headers here abbreviate the names, for example "FuelConsumpInKmPerL" for
		/// FuelConsumptionInKmPerLiter, so a header built from the name will not find these
		/// entries.
		/// </summary>
		public static TelemetryId FuelConsumptionInKmPerLiter = new TelemetryId(84, "FuelConsumpInKmPerL", "FuelConsumptionInKmPerLiter");
		public static TelemetryId AverageFuelConsumptionInKmPerLiter = new TelemetryId(85, "AvFuelConsumpInKmPerL", "AverageFuelConsumptionInKmPerLiter");
		public static TelemetryId WindIntensity = new TelemetryId(86, "WindIntensity", "WindIntensity");
		public static TelemetryId InclinometerGrade = new TelemetryId(87, "InclinometerGrade", "InclinometerGrade");
		public static TelemetryId Adherence = new TelemetryId(88, "Adherence", "Adherence");
		public static TelemetryId TrafficIntensity = new TelemetryId(89, "TrafficIntensity", "TrafficIntensity");
		public static TelemetryId LoadLevel = new TelemetryId(90, "LoadLevel", "LoadLevel");
		public static TelemetryId RPM = new TelemetryId(91, "RPM", "RPM");
		public static TelemetryId EnginePower = new TelemetryId(92, "EnginePower", "EnginePower");
		public static TelemetryId AutomaticGear = new TelemetryId(93, "AutomaticGear", "AutomaticGear");
		public static TelemetryId ExtendedRamp = new TelemetryId(94, "ExtendedRamp", "ExtendedRamp");
		/// <summary>
		/// In these four entries the names follow the header text, not the field identifiers:
		/// ForkLift is registered by name as "Forklift", ForkSideshift as "ForkSide" and
		/// InchingPedal as "Inching". String keys are compared case-sensitively, so "ForkLift" is
		/// not found.
		/// </summary>
		public static TelemetryId ForkLift = new TelemetryId(95, "Forklift", "Forklift");
		public static TelemetryId ForkTilt = new TelemetryId(96, "Forktilt", "Forktilt");
		public static TelemetryId ForkSideshift = new TelemetryId(97, "ForkSide", "ForkSide");
		public static TelemetryId InchingPedal = new TelemetryId(98, "Inching", "Inching");
		public static TelemetryId CargosMoved = new TelemetryId(99, "CargosMoved", "CargosMoved");
		public static TelemetryId FuelConsumptionLiterHour = new TelemetryId(100, "FuelConsumptionLiterHour", "FuelConsumptionLiterHour");
		public static TelemetryId TurtleMode = new TelemetryId(101, "TurtleMode", "TurtleMode");
		public static TelemetryId MassLoaded = new TelemetryId(102, "MassLoaded", "MassLoaded");
		/// <summary>
		/// HandBrakeRaw is a descriptor separate from HandBrake, with id 103 against 19 and its own
		/// header and name, so a lookup for one never returns the other.
		/// </summary>
		public static TelemetryId HandBrakeRaw = new TelemetryId(103, "HandBrakeRaw", "HandBrakeRaw");
		public static TelemetryId ForwardShift = new TelemetryId(104, "ForwardShift", "ForwardShift");
		public static TelemetryId MotionWheelCurrentAngle = new TelemetryId(105, "MotionWheelCurrentAngle", "MotionWheelCurrentAngle");
		public static TelemetryId CollisionAcceleration = new TelemetryId(106, "CollisionAcceleration", "CollisionAcceleration");
		public static TelemetryId UserAcceleration = new TelemetryId(107, "UserAcceleration", "UserAcceleration");
		public static TelemetryId WheelMode = new TelemetryId(108, "WheelMode", "WheelMode");
		public static TelemetryId Deadman = new TelemetryId(109, "Deadman", "Deadman");
		/// <summary>
		/// Like UserPosition, the header packs three components into one key, "GX;GY;GZ", which a
		/// header lookup must match in full.
		/// </summary>
		public static TelemetryId LocalAcceleration = new TelemetryId(110, "GX;GY;GZ", "LocalAcceleration");
		public static TelemetryId DistanceTraveled = new TelemetryId(111, "DistanceTraveled", "DistanceTraveled");
		public static TelemetryId Horn = new TelemetryId(112, "Horn", "Horn");
		public static TelemetryId RetarderTorque = new TelemetryId(113, "RetarderTorque", "RetarderTorque");
		public static TelemetryId Offroad = new TelemetryId(114, "Offroad", "Offroad");
		public static TelemetryId BrakeAssistantStatus = new TelemetryId(115, "BrakeAssistantStatus", "BrakeAssistantStatus");
		public static TelemetryId BrakeAssistantMode = new TelemetryId(116, "BrakeAssistantMode", "BrakeAssistantMode");
		public static TelemetryId EngineRunning = new TelemetryId(117, "EngineRunning", "EngineRunning");
		public static TelemetryId IgnitionKey = new TelemetryId(118, "IgnitionKey", "IgnitionKey");
		public static TelemetryId Odometer = new TelemetryId(119, "Odometer", "Odometer");
		public static TelemetryId Autonomy = new TelemetryId(120, "Autonomy", "Autonomy");
		public static TelemetryId AverageVelocity = new TelemetryId(121, "AverageVelocity", "AverageVelocity");
		public static TelemetryId TimeTravelInSeconds = new TelemetryId(122, "TimeTravelInSeconds", "TimeTravelInSeconds");
		public static TelemetryId SufficientSpeed = new TelemetryId(123, "SufficientSpeed", "SufficientSpeed");
		public static TelemetryId SufficientMeanSpeed = new TelemetryId(124, "SufficientMeanSpeed", "SufficientMeanSpeed");
		public static TelemetryId BrakePressure = new TelemetryId(125, "BrakePressure", "BrakePressure");
		public static TelemetryId LightsFailure = new TelemetryId(126, "LightsFailure", "LightsFailure");
		public static TelemetryId IsAutomatic = new TelemetryId(127, "IsAutomatic", "IsAutomatic");
		public static TelemetryId TargetSpeedInKmH = new TelemetryId(128, "TargetSpeedInKmH", "TargetSpeedInKmH");
		public static TelemetryId SpeedControlDeviceMode = new TelemetryId(129, "SpeedControlDeviceMode", "SpeedControlDeviceMode");
		public static TelemetryId SpeedControlDeviceStatus = new TelemetryId(130, "SpeedControlDeviceStatus", "SpeedControlDeviceStatus");
		public static TelemetryId IsTriyingMoveFasterThanSpeedLimit = new TelemetryId(131, "IsTriyingMoveFasterThanSpeedLimit", "IsTriyingMoveFasterThanSpeedLimit");
		public static TelemetryId StatusRamp = new TelemetryId(132, "StatusRamp", "StatusRamp");
		public static TelemetryId StopBrake = new TelemetryId(133, "StopBrake", "StopBrake");
		public static TelemetryId StopRequestedByCommon = new TelemetryId(134, "StopRequestedByCommon", "StopRequestedByCommon");
		public static TelemetryId StopRequestedByHandicapped = new TelemetryId(135, "StopRequestedByHandicapped", "StopRequestedByHandicapped");
		public static TelemetryId TirePressureFailure = new TelemetryId(136, "TirePressureFailure", "TirePressureFailure");
		public static TelemetryId StabilitySensor = new TelemetryId(137, "StabilitySensor", "StabilitySensor");
		public static TelemetryId WiperStatus = new TelemetryId(138, "WiperStatus", "WiperStatus");
		public static TelemetryId BreakdownId = new TelemetryId(139, "BreakdownId", "BreakdownId");
		public static TelemetryId IsBrokenDown = new TelemetryId(140, "IsBrokenDown", "IsBrokenDown");
		public static TelemetryId DoorCloseFailed = new TelemetryId(141, "DoorCloseFailed", "DoorCloseFailed");
		public static TelemetryId IsRetractingFailed = new TelemetryId(142, "IsRetractingFailed", "IsRetractingFailed");
		public static TelemetryId EngineTemperature = new TelemetryId(143, "EngineTemperature", "EngineTemperature");
		public static TelemetryId FillRate = new TelemetryId(144, "FillRate", "FillRate");
		public static TelemetryId BatteryFailure = new TelemetryId(145, "BatteryFailure", "BatteryFailure");
		public static TelemetryId OilFailure = new TelemetryId(146, "OilFailure", "OilFailure");
		public static TelemetryId FuelFailure = new TelemetryId(147, "FuelFailure", "FuelFailure");
		public static TelemetryId LowCooling = new TelemetryId(148, "LowCooling", "LowCooling");
		public static TelemetryId MotorPreheating = new TelemetryId(149, "MotorPreheating", "MotorPreheating");
		public static TelemetryId BrokenWheel = new TelemetryId(150, "BrokenWheel", "BrokenWheel");
		public static TelemetryId BrokenRearview = new TelemetryId(151, "BrokenRearview", "BrokenRearview");
		public static TelemetryId MotorOilPressure = new TelemetryId(152, "MotorOilPressure", "MotorOilPressure");
		public static TelemetryId OilLevel = new TelemetryId(153, "OilLevel", "OilLevel");
		public static TelemetryId BatteryLevel = new TelemetryId(154, "BatteryLevel", "BatteryLevel");
		public static TelemetryId IsManual = new TelemetryId(155, "IsManual", "IsManual");
		public static TelemetryId IsPreselectedGear = new TelemetryId(156, "IsPreselectedGear", "IsPreselectedGear");
		public static TelemetryId IsGearboxShifting = new TelemetryId(157, "IsGearboxShifting", "IsGearboxShifting");
		public static TelemetryId IsTemporalMode = new TelemetryId(158, "IsTemporalMode", "IsTemporalMode");
		public static TelemetryId EngineFailure = new TelemetryId(159, "EngineFailure", "EngineFailure");
		public static TelemetryId Overheating = new TelemetryId(160, "Overheating", "Overheating");
		public static TelemetryId NoFuel = new TelemetryId(161, "NoFuel", "NoFuel");
		public static TelemetryId BrakeFailure = new TelemetryId(162, "BrakeFailure", "BrakeFailure");
		public static TelemetryId SteeringBroken = new TelemetryId(163, "SteeringBroken", "SteeringBroken");
		public static TelemetryId ClutchBroken = new TelemetryId(164, "ClutchBroken", "ClutchBroken");
		public static TelemetryId Puncture = new TelemetryId(165, "Puncture", "Puncture");
		public static TelemetryId SuspensionFailure = new TelemetryId(166, "SuspensionFailure", "SuspensionFailure");
		public static TelemetryId WheelMisalignment = new TelemetryId(167, "WheelMisalignment", "WheelMisalignment");
		public static TelemetryId Transfer = new TelemetryId(168, "Transfer", "Transfer");
		public static TelemetryId GearSW = new TelemetryId(169, "GearSW", "GearSW");
		public static TelemetryId LedBat = new TelemetryId(170, "LedBat", "LedBat");
		public static TelemetryId LedBlink = new TelemetryId(171, "LedBlink", "LedBlink");
		public static TelemetryId LedSolen = new TelemetryId(172, "LedSolen", "LedSolen");
		public static TelemetryId PowerSwitch = new TelemetryId(173, "PowerSwitch", "PowerSwitch");
		public static TelemetryId DashboardSwitch = new TelemetryId(174, "DashboardSwitch", "DashboardSwitch");
		public static TelemetryId DiffLockLong = new TelemetryId(175, "DiffLockLong", "DiffLockLong");
		public static TelemetryId DiffLockForward = new TelemetryId(176, "DiffLockForward", "DiffLockForward");
		public static TelemetryId DiffLockRear = new TelemetryId(177, "DiffLockRear", "DiffLockRear");
		public static TelemetryId LedEngRed = new TelemetryId(178, "LedEngRed", "LedEngRed");
		public static TelemetryId LedEngYell = new TelemetryId(179, "LedEngYell", "LedEngYell");
		public static TelemetryId GearOn = new TelemetryId(180, "GearOn", "GearOn");
		public static TelemetryId GearTortu = new TelemetryId(181, "GearTortu", "GearTortu");
		public static TelemetryId BatteryUp = new TelemetryId(182, "BatteryUp", "BatteryUp");
		public static TelemetryId BatteryDown = new TelemetryId(183, "BatteryDown", "BatteryDown");
		public static TelemetryId EngineLoad = new TelemetryId(184, "EngineLoad", "EngineLoad");
		public static TelemetryId LedAbs = new TelemetryId(185, "LedAbs", "LedAbs");
		public static TelemetryId TransmissionOilTemperature = new TelemetryId(186, "TransmissionOilTemperature", "TransmissionOilTemperature");
		public static TelemetryId BatteryEnabled = new TelemetryId(187, "BatteryEnabled", "BatteryEnabled");
		public static TelemetryId KeyEnabled = new TelemetryId(188, "KeyEnabled", "KeyEnabled");
		public static TelemetryId IndicatorsEnabled = new TelemetryId(189, "IndicatorsEnabled", "IndicatorsEnabled");
		public static TelemetryId TransmissionModLight = new TelemetryId(190, "TransmissionModLight", "TransmissionModLight");
		public static TelemetryId BucketOpening = new TelemetryId(191, "BucketOpening", "BucketOpening");
		public static TelemetryId PowerMode = new TelemetryId(192, "PowerMode", "PowerMode");
		public static TelemetryId AguilonMode = new TelemetryId(193, "AguilonMode", "AguilonMode");
		public static TelemetryId PriorityMode = new TelemetryId(194, "PriorityMode", "PriorityMode");
		public static TelemetryId HeavyLoadMode = new TelemetryId(195, "HeavyLoadMode", "HeavyLoadMode");
		public static TelemetryId DumpPosition = new TelemetryId(196, "DumpPosition", "DumpPosition");
		public static TelemetryId LoadDumpBrake = new TelemetryId(197, "LoadDumpBrake", "LoadDumpBrake");
		public static TelemetryId AutoSpeedMode = new TelemetryId(198, "AutoSpeedMode", "AutoSpeedMode");
		public static TelemetryId IdleMode = new TelemetryId(199, "IdleMode", "IdleMode");
		public static TelemetryId LeftTrack = new TelemetryId(200, "LeftTrack", "LeftTrack");
		public static TelemetryId RightTrack = new TelemetryId(201, "RightTrack", "RightTrack");
		public static TelemetryId DumpUp = new TelemetryId(202, "DumpUp", "DumpUp");
		public static TelemetryId DumpDown = new TelemetryId(203, "DumpDown", "DumpDown");
		public static TelemetryId DumpFixed = new TelemetryId(204, "DumpFixed", "DumpFixed");
		public static TelemetryId GrillsDrying = new TelemetryId(205, "GrillsDrying", "GrillsDrying");
		public static TelemetryId SpeedLimiter = new TelemetryId(206, "SpeedLimiter", "SpeedLimiter");
		public static TelemetryId CargoInVehicle = new TelemetryId(207, "CargoInVehicle", "CargoInVehicle");
		public static TelemetryId TimeSession = new TelemetryId(208, "TimeSession", "TimeSession");
		public static TelemetryId LongLockInput = new TelemetryId(209, "LongLockInput", "LongLockInput");
		public static TelemetryId ForwardLockInput = new TelemetryId(210, "ForwardLockInput", "ForwardLockInput");
		public static TelemetryId RearLockInput = new TelemetryId(211, "RearLockInput", "RearLockInput");
		public static TelemetryId TransferBoxTypeInput = new TelemetryId(212, "TransferBoxTypeInput", "TransferBoxTypeInput");
		public static TelemetryId KeyInputState = new TelemetryId(213, "KeyInputState", "KeyInputState");
		public static TelemetryId AbsEnabled = new TelemetryId(214, "AbsEnabled", "AbsEnabled");
		public static TelemetryId Blackout = new TelemetryId(215, "Blackout", "Blackout");
		public static TelemetryId TransferBoxNeutral = new TelemetryId(216, "TransferBoxNeutral", "TransferBoxNeutral");
		public static TelemetryId MirrorHeating = new TelemetryId(217, "MirrorHeating", "MirrorHeating");
		public static TelemetryId WindshieldHeating = new TelemetryId(218, "WindshieldHeating", "WindshieldHeating");
		public static TelemetryId AuxHeating = new TelemetryId(219, "AuxHeating", "AuxHeating");
		public static TelemetryId AbsInput = new TelemetryId(220, "AbsInput", "AbsInput");
		public static TelemetryId LoadCycles = new TelemetryId(221, "LoadCycles", "LoadCycles");
		public static TelemetryId WastedCargo = new TelemetryId(222, "WastedCargo", "WastedCargo");
		public static TelemetryId CargoUnloaded = new TelemetryId(223, "CargoUnloaded", "CargoUnloaded");
		public static TelemetryId HighCoolingLiquidTempFailure = new TelemetryId(224, "HighCoolingLiquidTempFailure", "HighCoolingLiquidTempFailure");
		public static TelemetryId HighMotorOilTempFailure = new TelemetryId(225, "HighMotorOilTempFailure", "HighMotorOilTempFailure");
		public static TelemetryId LowMotorOilPressure = new TelemetryId(226, "LowMotorOilPressure", "LowMotorOilPressure");
		public static TelemetryId LoaderBoomInput = new TelemetryId(227, "LoaderBoomInput", "LoaderBoomInput");
		public static TelemetryId LoaderBucketInput = new TelemetryId(228, "LoaderBucketInput", "LoaderBucketInput");
		public static TelemetryId ExcavatorBoomInput = new TelemetryId(229, "ExcavatorBoomInput", "ExcavatorBoomInput");
		public static TelemetryId ExcavatorBucketInput = new TelemetryId(230, "ExcavatorBucketInput", "ExcavatorBucketInput");
		public static TelemetryId ExcavatorSwingInput = new TelemetryId(231, "ExcavatorSwingInput", "ExcavatorSwingInput");
		public static TelemetryId ExcavatorStickInput = new TelemetryId(232, "ExcavatorStickInput", "ExcavatorStickInput");
		public static TelemetryId SwingBlocked = new TelemetryId(233, "SwingBlocked", "SwingBlocked");
		public static TelemetryId MotograderArticulationPosition = new TelemetryId(234, "MotograderArticulationPosition", "MotograderArticulationPosition");
		public static TelemetryId MotograderDrawbarShiftPosition = new TelemetryId(235, "MotograderDrawbarShiftPosition", "MotograderDrawbarShiftPosition");
		public static TelemetryId MotograderCirclePosition = new TelemetryId(236, "MotograderCirclePosition", "MotograderCirclePosition");
		public static TelemetryId MotograderMolboardTipPosition = new TelemetryId(237, "MotograderMolboardTipPosition", "MotograderMolboardTipPosition");
		public static TelemetryId MotograderMolboardSideShiftPosition = new TelemetryId(238, "MotograderMolboardSideShiftPosition", "MotograderMolboardSideShiftPosition");
		public static TelemetryId InputsBlocked = new TelemetryId(239, "InputsBlocked", "InputsBlocked");
		public static TelemetryId CurrentDaytimeHour = new TelemetryId(240, "CurrentDaytimeHour", "CurrentDaytimeHour");
		public static TelemetryId CurrentDegrees = new TelemetryId(241, "CurrentDegrees", "CurrentDegrees");
		public static TelemetryId LowBatteryFailure = new TelemetryId(242, "LowBatteryFailure", "LowBatteryFailure");
		public static TelemetryId HandAcceleratorLed = new TelemetryId(243, "HandAcceleratorLed", "HandAcceleratorLed");
		public static TelemetryId AirLever1 = new TelemetryId(244, "AirLever1", "AirLever1");
		public static TelemetryId AirLever2 = new TelemetryId(245, "AirLever2", "AirLever2");
		public static TelemetryId AirLever3 = new TelemetryId(246, "AirLever3", "AirLever3");
		public static TelemetryId AirLever4 = new TelemetryId(247, "AirLever4", "AirLever4");
		public static TelemetryId AirSwitch = new TelemetryId(248, "AirSwitch", "AirSwitch");
		public static TelemetryId FanSpeed = new TelemetryId(249, "FanSpeed", "FanSpeed");
		public static TelemetryId EmptyBatteryFailure = new TelemetryId(250, "EmptyBatteryFailure", "EmptyBatteryFailure");
		public static TelemetryId BatteryOverheating = new TelemetryId(251, "BatteryOverheating", "BatteryOverheating");
		public static TelemetryId LowTransmissionOilTemp = new TelemetryId(252, "LowTransmissionOilTemp", "LowTransmissionOilTemp");
		public static TelemetryId HighHydraulicOilTemp = new TelemetryId(253, "HighHydraulicOilTemp", "HighHydraulicOilTemp");
		public static TelemetryId SpeedSetActive = new TelemetryId(254, "SpeedSetActive", "SpeedSetActive");
		public static TelemetryId TracksTensionFailure = new TelemetryId(255, "TracksTensionFailure", "TracksTensionFailure");
		public static TelemetryId HydraulicsPrelubrication = new TelemetryId(256, "HydraulicsPrelubrication", "HydraulicsPrelubrication");
		public static TelemetryId GearboxLocked = new TelemetryId(257, "GearboxLocked", "GearboxLocked");
		public static TelemetryId InflationOn = new TelemetryId(258, "InflationOn", "InflationOn");
		public static TelemetryId InflationLoad = new TelemetryId(259, "InflationLoad", "InflationLoad");
		public static TelemetryId InflationSpeed = new TelemetryId(260, "InflationSpeed", "InflationSpeed");
		public static TelemetryId InflationBurst = new TelemetryId(261, "InflationBurst", "InflationBurst");
		public static TelemetryId InflationStandBy = new TelemetryId(262, "InflationStandBy", "InflationStandBy");
		public static TelemetryId InflationRoad = new TelemetryId(263, "InflationRoad", "InflationRoad");
		public static TelemetryId InflationTrail = new TelemetryId(264, "InflationTrail", "InflationTrail");
		public static TelemetryId InflationSand = new TelemetryId(265, "InflationSand", "InflationSand");
		/// <summary>
		/// Last declared entry, holding the highest id, 266; GetTelemetryById(266) returns it, and
		/// a lookup of any larger id throws.
		/// </summary>
		public static TelemetryId InflationCritic = new TelemetryId(266, "InflationCritic", "InflationCritic");
		
		/// <summary>
		/// The fields are readonly and set only by the private constructor, so each descriptor
		/// keeps the id, header and name it was declared with. The three dictionaries depend on
		/// this, because their keys are taken from these values once, at registration.
		/// </summary>
		private readonly int id;
		private readonly string header;
		private readonly string name;

		/// <summary>
		/// Read-only accessors over the fields; Id is the key of the id map, Header is the key of
		/// the header map and Name is the key of NameToTelemetryId.
		/// </summary>
		public int Id { get { return id; } }
		public string Header { get { return header; } }
		public string Name { get { return name; } }

		/// <summary>
		/// These initializers come after the instance fields in the text, but C# runs every static
		/// field initializer, in declaration order, before the static constructor body. So all
		/// three dictionaries exist, and every instance field is assigned, by the time the loop
		/// below fills them.
		/// </summary>
		private static Dictionary<int, TelemetryId> indexToTelemetryId = new Dictionary<int, TelemetryId>();
		/// <summary>
		/// Keyed by the exact header string; headers that contain semicolons or suffixes are stored
		/// as given and are not split into parts.
		/// </summary>
		private static Dictionary<string, TelemetryId> headerToTelemetryId = new Dictionary<string, TelemetryId>();
		/// <summary>
		/// Unlike the other two maps, this one is exposed as a public property, so callers can
		/// enumerate every registered name, or test a name with TryGetValue or ContainsKey instead
		/// of calling GetTelemetryByName, which throws on a miss.
		/// </summary>
		public static Dictionary<string, TelemetryId> NameToTelemetryId { get; } = new Dictionary<string, TelemetryId>();

		/// <summary>
		/// Private, so the only instances are the static fields above; the constructor only stores
		/// its arguments, and registration happens once, in the static constructor.
		/// </summary>
		private TelemetryId(int id, string header, string name) {
			this.id = id;
			this.header = header;
			this.name = name;
		}

		/// <summary>
		/// Runs once, before the first access to any static member of the type, and registers each
		/// instance the reflection helper returns under its id, header and name.
		/// </summary>
		static TelemetryId() {
			// The set that gets registered is whatever this helper returns; an instance it does
			// not return cannot be found by any of the lookup methods.
			var telemetryIdList = global::ReflectionUtils.GetAllPublicStaticFieldsInType<TelemetryId>();
			foreach (var telemIdentifier in telemetryIdList) {
				// Dictionary.Add throws ArgumentException on a repeated key, so a second entry
				// with an existing id, header or name would abort the static constructor, and the
				// runtime would then report a TypeInitializationException on this and every later
				// use of the type.
				indexToTelemetryId.Add(telemIdentifier.Id, telemIdentifier);
				// Headers are keyed with the default string comparer, which is ordinal and
				// case-sensitive, so "speed" does not find Velocity.
				headerToTelemetryId.Add(telemIdentifier.Header, telemIdentifier);
				NameToTelemetryId.Add(telemIdentifier.Name, telemIdentifier);
			}
		}
		
		/// <summary>
		/// Resolves an id through the dictionary indexer: GetTelemetryById(5) returns GasPedal, and
		/// an id with no entry, such as -1 or 267, throws KeyNotFoundException.
		/// </summary>
		public static TelemetryId GetTelemetryById(int id) {
			return indexToTelemetryId[id];
		}

		/// <summary>
		/// Matches the exact, case-sensitive header: "Pedal1Pos" returns GasPedal and "Speed"
		/// returns Velocity. A null argument throws ArgumentNullException, and an unregistered
		/// header throws KeyNotFoundException.
		/// </summary>
		public static TelemetryId GetTelemetryByHeader(string header) {
			return headerToTelemetryId[header];
		}

		/// <summary>
		/// Despite the parameter's name, the argument is matched against Name through
		/// NameToTelemetryId, not against Header: GetTelemetryByName("GasPedal") returns GasPedal,
		/// while "Pedal1Pos" throws KeyNotFoundException.
		/// </summary>
		public static TelemetryId GetTelemetryByName(string header) {
			return NameToTelemetryId[header];
		}
	}
}
