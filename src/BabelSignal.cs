/*
 * Defines a fixed catalogue of named signals as public static fields of one class, each holding a
 * name string, and lets callers list them by reflection. The constructor is private, so every
 * instance comes either from a field initializer below or from CreateSignal, which first passes
 * the requested name through StringUtils.ToBabelSignalString. GetAllSignals scans the class's own
 * fields, keeps those that FieldIsBabelSignal accepts and reads their values. Adding a signal to
 * that list therefore only takes a new public static field of this type. Signals made by
 * CreateSignal are not fields, so they never appear in the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

/// <summary>
/// No Equals or GetHashCode override exists here, so two instances compare by reference. Code
/// matching signals by text has to compare Name, while comparing against the static fields matches
/// only those exact objects.
/// </summary>
public class BabelSignal
{
    /// <summary>
    /// The setter is private and only the constructor calls it, so a signal's name stays fixed for
    /// the life of the object.
    /// </summary>
    public string Name { get; private set; }

    /// <summary>
    /// Only code inside this class can reach the private constructor. The field initializers call
    /// it with their literal string unchanged, and outside code has to go through CreateSignal.
    /// </summary>
    private BabelSignal(string name)
    {
        Name = name;
    }

    /// <summary>
    /// The static fields store their literal as written, but a signal built here gets whatever
    /// StringUtils.ToBabelSignalString returns for the given name. Each call yields a new object
    /// that is not reference-equal to any static field, even when the names match.
    /// </summary>
    public static BabelSignal CreateSignal(string name)
    {
        return new BabelSignal(StringUtils.ToBabelSignalString(name));
    }

    /// <summary>
    /// Reflection runs again on every call, and ToList builds a fresh list each time. Callers can
    /// add to or remove from the result without touching the fields, but they pay the reflection
    /// cost on each call.
    /// </summary>
    public static List<BabelSignal> GetAllSignals()
    {
        // GetFields with no binding flags returns the public fields, both instance and static.
        // Reflection does not promise declaration order, so callers should not rely on the list
        // following the order written below.
        return typeof(BabelSignal)
            .GetFields()
            .Where(field => FieldIsBabelSignal(field))
            .Select(field => (BabelSignal)field.GetValue(null))
            .ToList();
    }

    /// <summary>
    /// Decides whether a field belongs in the catalogue that GetAllSignals returns.
    /// </summary>
    private static bool FieldIsBabelSignal(FieldInfo field)
    {
        // The type test is exact equality, so a field declared as object that happens to hold a
        // BabelSignal is skipped.
        return field.FieldType == typeof(BabelSignal)
            && field.IsPublic
            && field.IsStatic;
    }

    /// <summary>
    /// These initializers call the private constructor directly, so their names bypass
    /// StringUtils.ToBabelSignalString and are stored exactly as written. They run in textual order
    /// when the type is initialized, and GetAllSignals picks up each field below without any other
    /// registration.
    /// </summary>
    public static BabelSignal LeftBlinker = new BabelSignal("INTIZQ");
    public static BabelSignal RightBlinker = new BabelSignal("INTDER");
    public static BabelSignal Brake = new BabelSignal("BRAKE");
    public static BabelSignal TrailerBrake = new BabelSignal("BRAKE_R");
    public static BabelSignal DPadDown = new BabelSignal("ESPDOWN");
    public static BabelSignal DPadUp = new BabelSignal("ESPUP");
    public static BabelSignal DPadRight = new BabelSignal("ESPRIGHT");
    public static BabelSignal DPadLeft = new BabelSignal("ESPLEFT");
    public static BabelSignal DPadCenter = new BabelSignal("ESPSEL");

    /// <summary>
    /// Claxon is separate from Claxon1, Claxon2 and Claxon3 further down; all four have different
    /// names and are separate entries in the list.
    /// </summary>
    public static BabelSignal Claxon = new BabelSignal("CLAXON");
    public static BabelSignal PositionLights = new BabelSignal("LUZPOS");
    public static BabelSignal BeamLights = new BabelSignal("LUZCRUCE");
    public static BabelSignal FullBeamLights = new BabelSignal("LUZLARGA");
    public static BabelSignal LightsBurst = new BabelSignal("RAFAGAS");
    public static BabelSignal FrontFogLights = new BabelSignal("FOGDEL");
    public static BabelSignal BackFogLights = new BabelSignal("FOGTRAS");
    /// <summary>
    /// Wiper1 to Wiper3 here, plus Wiper0 and Wiper further down, make five separate wiper signals,
    /// each with its own name.
    /// </summary>
    public static BabelSignal Wiper1 = new BabelSignal("WIPER1");
    public static BabelSignal Wiper2 = new BabelSignal("WIPER2");
    public static BabelSignal Wiper3 = new BabelSignal("WIPER3");
    public static BabelSignal Water = new BabelSignal("AGUA");
    /// <summary>
    /// Key1 and Key2 differ from Key further down, whose name KEY is a prefix of both of theirs and
    /// of KEY_ENABLED, so prefix matching on names would not tell these apart.
    /// </summary>
    public static BabelSignal Key1 = new BabelSignal("KEY1");
    public static BabelSignal Key2 = new BabelSignal("KEY2");

    /// <summary>
    /// Field identifiers and name strings often use different words. Name returns the string, not
    /// the field name, so code looking up signals by text must use the quoted value.
    /// </summary>
    public static BabelSignal Throttle = new BabelSignal("GAS");
    public static BabelSignal Clutch = new BabelSignal("CLUTCH");
    public static BabelSignal Warning = new BabelSignal("WARNING");
    public static BabelSignal HandBrake = new BabelSignal("FMANO");
    public static BabelSignal Belt = new BabelSignal("BELT");
    public static BabelSignal Wheel = new BabelSignal("WHEEL");

    public static BabelSignal Gear = new BabelSignal("GEAR");
    /// <summary>
    /// Retarder1 to Retarder5 here and Retarder0 further down are six distinct signals, with names
    /// RET0 to RET5.
    /// </summary>
    public static BabelSignal Retarder1 = new BabelSignal("RET1");
    public static BabelSignal Retarder2 = new BabelSignal("RET2");
    public static BabelSignal Retarder3 = new BabelSignal("RET3");
    public static BabelSignal Retarder4 = new BabelSignal("RET4");
    public static BabelSignal Retarder5 = new BabelSignal("RET5");
    public static BabelSignal DifferentialLock = new BabelSignal("TRAC");
    public static BabelSignal Transfer = new BabelSignal("TRANSFER");

    /// <summary>
    /// ASR, ABS and ESP here are separate objects from AsrEnabled, AbsEnabled and EspEnabled
    /// further down, which hold names with an _ENABLED suffix.
    /// </summary>
    public static BabelSignal ASR = new BabelSignal("ASR");
    public static BabelSignal ABS = new BabelSignal("ABS");
    public static BabelSignal ESP = new BabelSignal("ESP");
    /// <summary>
    /// GEARSW_M uses its name string as the field identifier, so field and Name read the same,
    /// unlike most fields here.
    /// </summary>
    public static BabelSignal GEARSW_M = new BabelSignal("GEARSW_M");
    public static BabelSignal GearUp = new BabelSignal("GEARUP");
    public static BabelSignal GearDown = new BabelSignal("GEARDOWN");

    public static BabelSignal GearEnable = new BabelSignal("GEARENABLE");
    public static BabelSignal GearNeutral = new BabelSignal("GEARNEUTRAL");

    /// <summary>
    /// GearSW_Hi and GearSW_Lo hold GEARSW_A_HI and GEARSW_A_LO. These names differ from GEARSW_M
    /// above and from GEARSW, which GearSw holds further down.
    /// </summary>
    public static BabelSignal GearSW_Hi = new BabelSignal("GEARSW_A_HI");
    public static BabelSignal GearSW_Lo = new BabelSignal("GEARSW_A_LO");

    public static BabelSignal OpenDoor1 = new BabelSignal("OPEDOOR1");
    public static BabelSignal OpenDoor2 = new BabelSignal("OPEDOOR2");

    public static BabelSignal GAMASW = new BabelSignal("GAMASW");

    /// <summary>
    /// The seven lever fields share the MultifunctionLever prefix, but their name strings share no
    /// common stem, so they cannot be grouped by Name.
    /// </summary>
    public static BabelSignal MultifunctionLeverBack = new BabelSignal("TEMPNEAR");
    public static BabelSignal MultifunctionLeverFront = new BabelSignal("TEMPDOWN");
    public static BabelSignal MultifunctionLeverUp = new BabelSignal("TEMPUP");
    public static BabelSignal MultifunctionLeverButton = new BabelSignal("LIMBUTT");
    public static BabelSignal MultifunctionLeverRotUp = new BabelSignal("FRECORTA");
    public static BabelSignal MultifunctionLeverRotDown = new BabelSignal("FRELARGA");
    public static BabelSignal MultifunctionLeverRotButton = new BabelSignal("ART");

    /// <summary>
    /// GLOBALR_ and GLOBALR differ only by the trailing underscore, as do GLOBALD_ and GLOBALD, so
    /// any handling that strips underscores from names would merge these pairs.
    /// </summary>
    public static BabelSignal GlobalRReducer = new BabelSignal("GLOBALR_");
    public static BabelSignal GlobalR = new BabelSignal("GLOBALR");
    public static BabelSignal GlobalN = new BabelSignal("GLOBALN");
    public static BabelSignal GlobalD = new BabelSignal("GLOBALD");
    public static BabelSignal GlobalDReducer = new BabelSignal("GLOBALD_");
    public static BabelSignal AutoManual = new BabelSignal("AUTOMAN");
    public static BabelSignal Steer = new BabelSignal("STEER");
    public static BabelSignal RightWeightSensor = new BabelSignal("RWEIGHT");
    public static BabelSignal LeftWeightSensor = new BabelSignal("LWEIGHT");

    /// <summary>
    /// Swing holds SWING, and SwingPriority further down holds the same string. GetAllSignals
    /// therefore returns two distinct objects with equal Name, and a search by name can hit either
    /// one.
    /// </summary>
    public static BabelSignal Swing = new BabelSignal("SWING");
    public static BabelSignal Ignition = new BabelSignal("IGNITION");
    public static BabelSignal KillSwitch = new BabelSignal("CORTE");
    public static BabelSignal Kickstand = new BabelSignal("PATA");
    public static BabelSignal FrontBrake = new BabelSignal("FBRAKE");
    public static BabelSignal RearBrake = new BabelSignal("RBRAKE");
    /// <summary>
    /// GEARUP2, GEARUP1, GEARDW1 and GEARDW2 are separate from GEARUP and GEARDOWN declared above,
    /// giving two distinct sets of gear-step names.
    /// </summary>
    public static BabelSignal FullGearUp = new BabelSignal("GEARUP2");
    public static BabelSignal MiddleGearUp = new BabelSignal("GEARUP1");
    public static BabelSignal MiddleGearDown = new BabelSignal("GEARDW1");
    public static BabelSignal FullGearDown = new BabelSignal("GEARDW2");

    /// <summary>
    /// In this group the field names spell out the left and right blade, while the strings PALL1,
    /// PALR1, PALL2 and PALR2 tell them apart only by the 1 and 2 suffixes.
    /// </summary>
    public static BabelSignal BladeControl = new BabelSignal("PALON");
    public static BabelSignal UpBlade = new BabelSignal("PALUP");
    public static BabelSignal DownBlade = new BabelSignal("PALDOWN");
    public static BabelSignal TurnLeftBladeToTheLeft = new BabelSignal("PALL1");
    public static BabelSignal TurnLeftBladeToTheRight = new BabelSignal("PALR1");
    public static BabelSignal FloatingMode = new BabelSignal("PALFLOT");
    public static BabelSignal TurnRightBladeToTheLeft = new BabelSignal("PALL2");
    public static BabelSignal TurnRightBladeToTheRight = new BabelSignal("PALR2");
    public static BabelSignal SaltControl = new BabelSignal("SALON");
    public static BabelSignal SnowplowEmergencyLights = new BabelSignal("WARLUZ");
    public static BabelSignal SnowplowRotaryLights = new BabelSignal("GIROF");
    public static BabelSignal SaltSpreaderLevel = new BabelSignal("SALCANT");

    public static BabelSignal LeftTrack = new BabelSignal("ORUGAIZQ");
    public static BabelSignal RightTrack = new BabelSignal("ORUGADCH");

    public static BabelSignal LRetroPed = new BabelSignal("LRETROPED");
    public static BabelSignal RRetroPed = new BabelSignal("RRETROPED");

    /// <summary>
    /// ForwardGear and ReverseGear hold MARCHDEL and MARCHATR. Gear_D1, Gear_D2, Gear_R1 and
    /// Gear_R2 further down append a digit to those stems, so all six names are distinct.
    /// </summary>
    public static BabelSignal ForwardGear = new BabelSignal("MARCHDEL");
    public static BabelSignal ReverseGear = new BabelSignal("MARCHATR");

    public static BabelSignal FrontWorkLights = new BabelSignal("LUZWORK");
    public static BabelSignal BackWorkLights = new BabelSignal("LUZWORK2");
    public static BabelSignal Claxon1 = new BabelSignal("CLAXON1");
    public static BabelSignal Claxon2 = new BabelSignal("CLAXON2");
    public static BabelSignal Claxon3 = new BabelSignal("CLAXON3");

    /// <summary>
    /// Retarder0 and Wiper complete the numbered retarder and wiper families declared above, each
    /// under its own name.
    /// </summary>
    public static BabelSignal Retarder0 = new BabelSignal("RET0");
    public static BabelSignal Wiper = new BabelSignal("WIPER");

    public static BabelSignal BucketUp = new BabelSignal("LUP");
    public static BabelSignal BucketDown = new BabelSignal("LDOWN");

    /// <summary>
    /// SideshiftLeft and SideshiftRight hold AUXJOYL and AUXJOYR, which are prefixes of the four
    /// AuxJoy names that follow, so prefix matching on names would not tell them apart.
    /// </summary>
    public static BabelSignal SideshiftLeft = new BabelSignal("AUXJOYL");
    public static BabelSignal SideshiftRight = new BabelSignal("AUXJOYR");
    public static BabelSignal LeftAuxJoyUp = new BabelSignal("AUXJOYLUP");
    public static BabelSignal LeftAuxJoyDown = new BabelSignal("AUXJOYLDW");
    public static BabelSignal RightAuxJoyUp = new BabelSignal("AUXJOYRUP");
    public static BabelSignal RightAuxJoyDown = new BabelSignal("AUXJOYRDW");
    public static BabelSignal BackhoeMode = new BabelSignal("MODO");

    /// <summary>
    /// Each Up field here holds a name ending in R and each Down field a name ending in L, so the
    /// last letter of the string does not match the side named in the field.
    /// </summary>
    public static BabelSignal StabilizerRightUp = new BabelSignal("ESTDERR");
    public static BabelSignal StabilizerRightDown = new BabelSignal("ESTDERL");
    public static BabelSignal StabilizerLeftUp = new BabelSignal("ESTIZQR");
    public static BabelSignal StabilizerLeftDown = new BabelSignal("ESTIZQL");

    public static BabelSignal RabbitMode = new BabelSignal("LIEBRE");
    public static BabelSignal HandAccelerator = new BabelSignal("ACELMAN");
    public static BabelSignal BucketLocked = new BabelSignal("PALAON");

    /// <summary>
    /// The axis and button names here share the JOYL and JOYR stems with the JoyL and JoyR fields
    /// declared later, so a name starting with JOYL does not pick out a single field.
    /// </summary>
    public static BabelSignal LeftStickX = new BabelSignal("JOYLX");
    public static BabelSignal LeftStickY = new BabelSignal("JOYLY");
    public static BabelSignal RightStickX = new BabelSignal("JOYRX");
    public static BabelSignal RightStickY = new BabelSignal("JOYRY");

    public static BabelSignal LeftStickLeftButton = new BabelSignal("JLBUTL");
    public static BabelSignal LeftStickRightButton = new BabelSignal("JLBUTR");
    public static BabelSignal LeftStickBackButton = new BabelSignal("JLBUTB");

    public static BabelSignal FloatingDump = new BabelSignal("LFLO");
    public static BabelSignal FixedDump = new BabelSignal("LSOST");
    public static BabelSignal LoadBrake = new BabelSignal("FCARGA");
    public static BabelSignal CruiseMode = new BabelSignal("CRUCERO");
    public static BabelSignal RetarderMode = new BabelSignal("RETAUT");
    public static BabelSignal SetOrSpeedDown = new BabelSignal("SETDESCEL");
    public static BabelSignal SpeedUp = new BabelSignal("RESACCEL");
    public static BabelSignal SpeedLimiterDisabler = new BabelSignal("ANULACION");
    public static BabelSignal HeavyLoadMode = new BabelSignal("PESADA");
    public static BabelSignal EcoMode = new BabelSignal("POTENCIA1");
    public static BabelSignal HighPowerMode = new BabelSignal("POTENCIA2");
    public static BabelSignal BoomPriority = new BabelSignal("BOOM");
    /// <summary>
    /// SwingPriority repeats the SWING name already held by Swing, making it the second of two list
    /// entries with that Name.
    /// </summary>
    public static BabelSignal SwingPriority = new BabelSignal("SWING");
    public static BabelSignal BlockAguilonMode = new BabelSignal("BLOQAGUI");
    public static BabelSignal IdleEngine = new BabelSignal("RALENTI");
    public static BabelSignal GrillsDry = new BabelSignal("SECADO");
    public static BabelSignal BlockSticks = new BabelSignal("PARADA");
    public static BabelSignal IsoSaeMode = new BabelSignal("ISOSAE");
    /// <summary>
    /// Identifiers in this run are used as they stand. Renaming one only changes code that refers
    /// to the field; its Name and its place in GetAllSignals stay the same.
    /// </summary>
    public static BabelSignal JoyLPuls5 = new BabelSignal("JOYLPULSH5");
    public static BabelSignal JoyLWheel6 = new BabelSignal("JOYLRUEDAH6");
    public static BabelSignal JoyLWheel1 = new BabelSignal("JOYLRUEDAH1");
    public static BabelSignal JoyRWheel6 = new BabelSignal("JOYRRUEDAH6");
    public static BabelSignal BlockInput = new BabelSignal("BLOCKINPUT");
    public static BabelSignal BlockSwing = new BabelSignal("BLOCKSWING");
    public static BabelSignal CabinRot = new BabelSignal("CABINROT");
    public static BabelSignal JoyRPulsH9 = new BabelSignal("JOYRPULSH9");
    public static BabelSignal JoyRPulsH10 = new BabelSignal("JOYRPULSH10");
    public static BabelSignal CruiseRetarderMode = new BabelSignal("CRUCERORETAUT");
    public static BabelSignal EmergEngineStop = new BabelSignal("EMERGENGINESTOP");
    public static BabelSignal Transmission1 = new BabelSignal("TRANSMOD1");
    public static BabelSignal Transmission2 = new BabelSignal("TRANSMOD2");

    public static BabelSignal LowGas = new BabelSignal("LOWGAS");
    public static BabelSignal WaBrake = new BabelSignal("WABRAKE");

    /// <summary>
    /// ForkLift, ForkTilt and ForkSideShift pair with the Retractable fields below, whose names add
    /// a 2. AccesorieControl1 holds HORQEXT, while RetractableForkForwardShift holds HORQEXT2.
    /// </summary>
    public static BabelSignal ForkLift = new BabelSignal("HORQVER");
    public static BabelSignal ForkTilt = new BabelSignal("HORQINC");
    public static BabelSignal ForkSideShift = new BabelSignal("HORQLAT");
    public static BabelSignal ForkOpenClose = new BabelSignal("FORKOPENCLOSE");
    public static BabelSignal ForkOpenClose2 = new BabelSignal("FORKOPENCLOSE2");
    public static BabelSignal AccesorieControl1 = new BabelSignal("HORQEXT");

    public static BabelSignal RetractableForkLift = new BabelSignal("HORQVER2");
    public static BabelSignal RetractableForkTilt = new BabelSignal("HORQINC2");
    public static BabelSignal RetractableForkSideShift = new BabelSignal("HORQLAT2");
    public static BabelSignal RetractableForkForwardShift = new BabelSignal("HORQEXT2");

    public static BabelSignal RotaryLights = new BabelSignal("GIROFAR");

    public static BabelSignal Gear_R1 = new BabelSignal("MARCHATR1");
    public static BabelSignal Gear_D1 = new BabelSignal("MARCHDEL1");
    public static BabelSignal Gear_D2 = new BabelSignal("MARCHDEL2");
    public static BabelSignal Gear_R2 = new BabelSignal("MARCHATR2");

    public static BabelSignal LiftLights = new BabelSignal("LUZWTRAS");

    public static BabelSignal InchingPedal = new BabelSignal("INCH");
    public static BabelSignal DeadManPedal = new BabelSignal("DEAD");
    public static BabelSignal WheelMode180 = new BabelSignal("MODO180");
    public static BabelSignal Seta = new BabelSignal("SETA");
    /// <summary>
    /// The identifiers spelled Joystcik must be referenced with that spelling, while their name
    /// strings use the JOYR stem.
    /// </summary>
    public static BabelSignal JoystcikRightCentralButton = new BabelSignal("JOYRBUTC");
    public static BabelSignal JoystcikRightLeftButton = new BabelSignal("JOYRBUTL");
    public static BabelSignal JoystcikRight_RollF = new BabelSignal("JOYRROLLF");
    public static BabelSignal JoystcikRight_RollL = new BabelSignal("JOYRROLLL");
    public static BabelSignal SwitchSteeringWheel = new BabelSignal("SWT_STEERWH");
    public static BabelSignal LatSteeringWheel = new BabelSignal("LAT_STEERWH");

    public static BabelSignal PoliceSiren = new BabelSignal("SIRENA");

    /// <summary>
    /// Many fields from here on take the name string as the identifier, such as LuzTras for
    /// LUZTRAS, so field and Name differ only in case.
    /// </summary>
    public static BabelSignal ActivMan = new BabelSignal("ACTIVMAN");
    public static BabelSignal LuzTras = new BabelSignal("LUZTRAS");
    public static BabelSignal LuzDel = new BabelSignal("LUZDEL");
    public static BabelSignal LuzFront = new BabelSignal("LUZFRONT");
    public static BabelSignal Arranque = new BabelSignal("ARRANQUE");
    public static BabelSignal LuzTag = new BabelSignal("LUZTAG");
    public static BabelSignal LuzS1 = new BabelSignal("LUZS1");
    public static BabelSignal LuzS2 = new BabelSignal("LUZS2");
    public static BabelSignal LuzS3 = new BabelSignal("LUZS3");
    public static BabelSignal Bateria = new BabelSignal("BATERIA");
    public static BabelSignal Key = new BabelSignal("KEY");
    public static BabelSignal DibuX1 = new BabelSignal("DIBUX1");
    public static BabelSignal DibuX2 = new BabelSignal("DIBUX2");
    public static BabelSignal MirrorHeating = new BabelSignal("MIRROR_HEATING");
    public static BabelSignal WindshieldHeating = new BabelSignal("WINDSHIELD_HEATING");
    public static BabelSignal AuxHeating = new BabelSignal("AUX_HEATING");
    public static BabelSignal DifLong = new BabelSignal("DIFLONG");
    public static BabelSignal DifDel = new BabelSignal("DIFDEL");
    public static BabelSignal DifTras = new BabelSignal("DIFTRAS");

    /// <summary>
    /// AbsInput holds ABS_INPUT, which differs from the name of ABS above and from those of
    /// AbsEnabled and LedAbs further down, so several separate objects carry names containing ABS.
    /// </summary>
    public static BabelSignal AbsInput = new BabelSignal("ABS_INPUT");
    public static BabelSignal InflationRoad = new BabelSignal("INF_ROAD");
    public static BabelSignal InflationTrail = new BabelSignal("INF_TRAIL");
    public static BabelSignal InflationSand = new BabelSignal("INF_SAND");
    public static BabelSignal InflationCritic = new BabelSignal("INF_CRITIC");
    public static BabelSignal InflationOn = new BabelSignal("INF_ON");
    public static BabelSignal InflationLoad = new BabelSignal("INF_LOAD");
    public static BabelSignal InflationStandBy = new BabelSignal("INF_STANDBY");
    public static BabelSignal InflationBurst = new BabelSignal("INF_BURST");
    public static BabelSignal InflationSpeed = new BabelSignal("INF_SPEED");

    /// <summary>
    /// Each LED_INF name here matches an INF name above with a LED_ prefix. Only six of the nine
    /// INF names have such a pair; INF_ON, INF_BURST and INF_SPEED have none.
    /// </summary>
    public static BabelSignal LedInflationRoad = new BabelSignal("LED_INF_ROAD");
    public static BabelSignal LedInflationTrail = new BabelSignal("LED_INF_TRAIL");
    public static BabelSignal LedInflationSand = new BabelSignal("LED_INF_SAND");
    public static BabelSignal LedInflationCritic = new BabelSignal("LED_INF_CRITIC");
    public static BabelSignal LedInflationLoad = new BabelSignal("LED_INF_LOAD");
    public static BabelSignal LedInflationStandBy = new BabelSignal("LED_INF_STANDBY");

    /// <summary>
    /// GEARR to GEARHW give one name per gear position, separate from GEAR, GEARUP and GEARDOWN
    /// above and from REVERSE, NEUTRAL and DRIVE further down.
    /// </summary>
    public static BabelSignal Wiper0 = new BabelSignal("WIPER0");
    public static BabelSignal GearR = new BabelSignal("GEARR");
    public static BabelSignal Gear1 = new BabelSignal("GEAR1");
    public static BabelSignal Gear2 = new BabelSignal("GEAR2");
    public static BabelSignal Gear3 = new BabelSignal("GEAR3");
    public static BabelSignal Gear4 = new BabelSignal("GEAR4");
    public static BabelSignal GearN = new BabelSignal("GEARN");
    public static BabelSignal GearD = new BabelSignal("GEARD");
    public static BabelSignal GearHw = new BabelSignal("GEARHW");

    public static BabelSignal Calefa = new BabelSignal("CALEFA");
    public static BabelSignal MotorOn = new BabelSignal("MOTORON");
    public static BabelSignal LucesFront = new BabelSignal("LUCESFRONT");
    public static BabelSignal Baton = new BabelSignal("BATON");

    /// <summary>
    /// TransferBoxHigh and TransferBoxLow use TRANSFERBOX_ names, separate from Transfer above,
    /// whose name TRANSFER is a prefix of both.
    /// </summary>
    public static BabelSignal Timon = new BabelSignal("TIMON");
    public static BabelSignal Remolq = new BabelSignal("REMOLQ");
    public static BabelSignal TransferBoxHigh = new BabelSignal("TRANSFERBOX_HIGH");
    public static BabelSignal TransferBoxLow = new BabelSignal("TRANSFERBOX_LOW");

    public static BabelSignal LuzRet = new BabelSignal("LUZRET");

    public static BabelSignal BlackSwi = new BabelSignal("BLACKSWI");
    public static BabelSignal DashBut = new BabelSignal("DASHBUT");

    public static BabelSignal SteerL = new BabelSignal("STEERL");
    public static BabelSignal SteerR = new BabelSignal("STEERR");
    public static BabelSignal BrakeOn = new BabelSignal("BRAKEON");

    public static BabelSignal JoyUp = new BabelSignal("JOYUP");
    public static BabelSignal JoyDown = new BabelSignal("JOYDOWN");
    public static BabelSignal JoyRigth = new BabelSignal("JOYRIGTH");
    public static BabelSignal JoyLeft = new BabelSignal("JOYLEFT");
    public static BabelSignal AdjSpot = new BabelSignal("ADJSPOT");
    public static BabelSignal WheelSwi = new BabelSignal("WHEELSWI");
    public static BabelSignal ManiUp = new BabelSignal("MANIUP");
    public static BabelSignal ManiDown = new BabelSignal("MANIDOWN");

    /// <summary>
    /// RoolRaise, RoolBrakeOn and RoolBrakeOff keep that spelling in the identifier, while their
    /// name strings start with ROLL like their neighbours', so a text search by name finds them
    /// only through the strings.
    /// </summary>
    public static BabelSignal BattleOn = new BabelSignal("BATTLEON");
    public static BabelSignal BattleOff = new BabelSignal("BATTLEOFF");
    public static BabelSignal PowerOn = new BabelSignal("POWERON");
    public static BabelSignal PowerOff = new BabelSignal("POWEROFF");
    public static BabelSignal RollSteerL = new BabelSignal("ROLLSTEERL");
    public static BabelSignal RollSteerR = new BabelSignal("ROLLSTEERR");
    public static BabelSignal RollFloat = new BabelSignal("ROLLFLOAT");
    public static BabelSignal RoolRaise = new BabelSignal("ROLLRAISE");
    public static BabelSignal RollLower = new BabelSignal("ROLLLOWER");
    public static BabelSignal RoolBrakeOn = new BabelSignal("ROLLBRAKEON");
    public static BabelSignal RoolBrakeOff = new BabelSignal("ROLLBRAKEOFF");
    public static BabelSignal FRemolq = new BabelSignal("FREMOLQ");

    /// <summary>
    /// The camera names put an underscore after CAM, and the AIR_LEVER and FAN_SPEED names below
    /// use the same underscore style, unlike the run-together names earlier in the class.
    /// </summary>
    public static BabelSignal CamSide1 = new BabelSignal("CAM_SIDE1");
    public static BabelSignal CamSide2 = new BabelSignal("CAM_SIDE2");
    public static BabelSignal CamOverHead = new BabelSignal("CAM_OVERHEAD");
    public static BabelSignal CamDriver = new BabelSignal("CAM_DRIVER");

    public static BabelSignal AirLever1 = new BabelSignal("AIR_LEVER_1");
    public static BabelSignal AirLever2 = new BabelSignal("AIR_LEVER_2");
    public static BabelSignal AirLever3 = new BabelSignal("AIR_LEVER_3");
    public static BabelSignal AirLever4 = new BabelSignal("AIR_LEVER_4");
    public static BabelSignal AirSwitch = new BabelSignal("AIR_SWITCH");
    public static BabelSignal FanSpeed0 = new BabelSignal("FAN_SPEED_0");
    public static BabelSignal FanSpeed1 = new BabelSignal("FAN_SPEED_1");

    /// <summary>
    /// ManualAuto holds MANUAL, while AutoManual above holds AUTOMAN, so these are different
    /// signals despite the mirrored field names.
    /// </summary>
    public static BabelSignal ManualAuto = new BabelSignal("MANUAL");
    public static BabelSignal Reverse = new BabelSignal("REVERSE");
    public static BabelSignal Neutral = new BabelSignal("NEUTRAL");
    public static BabelSignal Drive = new BabelSignal("DRIVE");
    public static BabelSignal GearDecrease = new BabelSignal("GEAR_DECREASE");
    public static BabelSignal GearIncrease = new BabelSignal("GEAR_INCREASE");

    /// <summary>
    /// Most of these fields add an _F suffix to an existing name, giving CLUTCH_F next to CLUTCH
    /// and BRAKE_F next to BRAKE. RPMVibration instead holds plain RPM, and RpmNorm below holds
    /// RPM_NORM.
    /// </summary>
    public static BabelSignal ClutchVibration = new BabelSignal("CLUTCH_F");
    public static BabelSignal WheelVibration = new BabelSignal("WHEEL_F");
    public static BabelSignal GearVibration = new BabelSignal("GEAR_F");
    public static BabelSignal BrakeVibration = new BabelSignal("BRAKE_F");
    public static BabelSignal RPMVibration = new BabelSignal("RPM");

    public static BabelSignal GearLock = new BabelSignal("GLOCKV");
    public static BabelSignal RpmNorm = new BabelSignal("RPM_NORM");
    /// <summary>
    /// MotorRotation is stored in mixed case because field initializers skip
    /// StringUtils.ToBabelSignalString, so its Name differs in case from every other name here. A
    /// signal made by CreateSignal from the same text gets whatever that conversion returns
    /// instead.
    /// </summary>
    public static BabelSignal MotorRotation = new BabelSignal("MotorRotation");
    public static BabelSignal EngineOn = new BabelSignal("ENGINEON");
    public static BabelSignal IsBus = new BabelSignal("IS_BUS");
    public static BabelSignal Respawned = new BabelSignal("RESPAWNED");

    /// <summary>
    /// LED_ names run from here to LED_AVAIBLE, and LED_DIFDEL, LED_DIFLONG, LED_DIFTRAS and
    /// LED_ADJSPOT add that prefix to names already held by input fields above.
    /// </summary>
    public static BabelSignal LedPot = new BabelSignal("LED_POT");
    public static BabelSignal LedAlarm = new BabelSignal("LED_ALARM");
    public static BabelSignal LedAveria = new BabelSignal("LED_AVERIA");

    public static BabelSignal LedPos = new BabelSignal("LED_POS");
    public static BabelSignal LedLarga = new BabelSignal("LED_LARGA");
    public static BabelSignal LedWarn1 = new BabelSignal("LED_WARN1");
    public static BabelSignal LedWarn2 = new BabelSignal("LED_WARN2");
    public static BabelSignal LedBat = new BabelSignal("LED_BAT");
    public static BabelSignal LedBlink = new BabelSignal("LED_BLINK");
    public static BabelSignal LedSolen = new BabelSignal("LED_SOLEN");
    public static BabelSignal LedGasol = new BabelSignal("LED_GASOL");
    public static BabelSignal LedEmbud = new BabelSignal("LED_EMBUD");
    public static BabelSignal LedFlech = new BabelSignal("LED_FLECH");
    public static BabelSignal LedIndup = new BabelSignal("LED_INDUP");
    public static BabelSignal LedInddw = new BabelSignal("LED_INDDW");
    public static BabelSignal LedAbs = new BabelSignal("LED_ABS");
    public static BabelSignal LedAbsDw = new BabelSignal("LED_ABSDW");
    public static BabelSignal LedAir = new BabelSignal("LED_AIR");
    public static BabelSignal LedAirDw = new BabelSignal("LED_AIRDW");
    public static BabelSignal LedPark = new BabelSignal("LED_PARK");
    public static BabelSignal LedOil = new BabelSignal("LED_OIL");
    public static BabelSignal LedTemp = new BabelSignal("LED_TEMP");
    public static BabelSignal LedGear = new BabelSignal("LED_GEAR");
    public static BabelSignal LedGearTemp = new BabelSignal("LED_GEARTEMP");
    public static BabelSignal LedAps = new BabelSignal("LED_APS");
    public static BabelSignal LedEngyell = new BabelSignal("LED_ENGYELL");
    public static BabelSignal LedEngred = new BabelSignal("LED_ENGRED");
    public static BabelSignal LedTortu = new BabelSignal("LED_TORTU");
    public static BabelSignal LedDifDel = new BabelSignal("LED_DIFDEL");
    public static BabelSignal LedDifLong = new BabelSignal("LED_DIFLONG");
    public static BabelSignal LedDifTras = new BabelSignal("LED_DIFTRAS");
    public static BabelSignal LedN = new BabelSignal("LED_N");
    public static BabelSignal LedAdjSpot = new BabelSignal("LED_ADJSPOT");
    public static BabelSignal LedOverHeat = new BabelSignal("LED_OVERHEAT");
    public static BabelSignal LedStatus = new BabelSignal("LED_STATUS");
    public static BabelSignal LedPowerOn = new BabelSignal("LED_POWERON");
    public static BabelSignal LedAvaible = new BabelSignal("LED_AVAIBLE");
    /// <summary>
    /// GearSw holds GEARSW, which is a prefix of GEARSW_M, GEARSW_A_HI and GEARSW_A_LO above.
    /// </summary>
    public static BabelSignal GearSw = new BabelSignal("GEARSW");

    /// <summary>
    /// From here most names use underscores between words. Field and name do not always share
    /// wording: MotorOilPressure, for example, holds OIL_PRESSURE.
    /// </summary>
    public static BabelSignal Speed = new BabelSignal("SPEED");
    public static BabelSignal MotorOilTem = new BabelSignal("MOTOR_OIL_TEMP");
    public static BabelSignal Odometer = new BabelSignal("ODOMETER");
    public static BabelSignal FillRate = new BabelSignal("FILL_RATE");
    public static BabelSignal EngineTemperature = new BabelSignal("ENGINE_TEMP");
    public static BabelSignal AirPressure = new BabelSignal("AIR_PRESSURE");
    public static BabelSignal BatteryFailure = new BabelSignal("BATTERY_FAILURE");
    public static BabelSignal MotorOilPressure = new BabelSignal("OIL_PRESSURE");
    public static BabelSignal BlinkerLights = new BabelSignal("BLINKER_LIGHTS");
    public static BabelSignal AirFilter = new BabelSignal("AIR_FILTER");
    public static BabelSignal DistanceTraveled = new BabelSignal("DISTANCE_TRAVELED");
    public static BabelSignal TimeTravel = new BabelSignal("TIME_TRAVEL");
    public static BabelSignal BatteryEnabledOutput = new BabelSignal("BATTERY_ENABLED");
    public static BabelSignal KeyEnabledOutput = new BabelSignal("KEY_ENABLED");
    public static BabelSignal IndicatorsEnabledOutput = new BabelSignal("INDICATORS_ENABLED");
    public static BabelSignal LedKeyActive = new BabelSignal("LED_KEY_ACTIVE");
    public static BabelSignal AbsEnabled = new BabelSignal("ABS_ENABLED");
    public static BabelSignal Blackout = new BabelSignal("BLACKOUT");

    /// <summary>
    /// These names end in _LED instead of starting with LED_ like the block above, so filtering LED
    /// signals by one prefix would miss them.
    /// </summary>
    public static BabelSignal BeltLed = new BabelSignal("BELT_LED");
    public static BabelSignal FWorkLightsLed = new BabelSignal("FWORK_LED");
    public static BabelSignal RWorkLightsLed = new BabelSignal("RWORK_LED");
    public static BabelSignal RabbitLed = new BabelSignal("RABBIT_LED");
    public static BabelSignal ManualGearLed = new BabelSignal("MGEAR_LED");
    public static BabelSignal AutomaticModeLed = new BabelSignal("AUTOMODE_LED");
    public static BabelSignal HighCoolingTempLed = new BabelSignal("HIGHCOOLING_LED");
    public static BabelSignal HighEngineOilTempLed = new BabelSignal("HIGHENGOIL_LED");
    public static BabelSignal LowEngineOilPressureLed = new BabelSignal("LOWENGOILPRESS_LED");
    public static BabelSignal SwingBlockedLed = new BabelSignal("SWINGBLOCKED_LED");
    public static BabelSignal HandAcceleratorLed = new BabelSignal("HANDACCELERATOR_LED");

    /// <summary>
    /// CurrentDaytimeHour holds DATETIME_HOUR and CurrentDegrees holds TEMPERATURE_DEGREES, another
    /// place where identifier and Name use different words.
    /// </summary>
    public static BabelSignal SessionInfo = new BabelSignal("SESSION_INFO");
    public static BabelSignal CurrentDaytimeHour = new BabelSignal("DATETIME_HOUR");
    public static BabelSignal CurrentDegrees = new BabelSignal("TEMPERATURE_DEGREES");

    /// <summary>
    /// x4Enabled is the only identifier in the class starting with a lower-case letter, while its
    /// name X4_ENABLED is upper case like the rest.
    /// </summary>
    public static BabelSignal x4Enabled = new BabelSignal("X4_ENABLED");
    public static BabelSignal DiffLockEnabled = new BabelSignal("DIFFLOCK_ENABLED");
    public static BabelSignal AsrEnabled = new BabelSignal("ASR_ENABLED");
    public static BabelSignal EspEnabled = new BabelSignal("ESP_ENABLED");
    public static BabelSignal Transmission = new BabelSignal("TRANSMISSION");
    /// <summary>
    /// ForkliftOutput holds FORKLIFT_HEIGHT, and several neighbouring fields ending in Output or
    /// Led hold names that end differently, so the identifier is no guide to the string.
    /// </summary>
    public static BabelSignal ForkliftOutput = new BabelSignal("FORKLIFT_HEIGHT");
    public static BabelSignal MassLoaded = new BabelSignal("MASS_LOADED");
    public static BabelSignal DeadManLed = new BabelSignal("DEADMAN_LED");
    public static BabelSignal BrokendownLed = new BabelSignal("BROKEN_LED");
    public static BabelSignal EmptyBatteryLed = new BabelSignal("EMPTYBATT_LED");
    public static BabelSignal BatteryOverheatingLed = new BabelSignal("OVERHEATBATT_LED");
    public static BabelSignal CollisionLed = new BabelSignal("COLLISION_LED");
    public static BabelSignal BatteryLevelOutput = new BabelSignal("BATT_LEVEL");
    public static BabelSignal MotionWheelAngle = new BabelSignal("MWHEEL_ANGLE");
    public static BabelSignal WheelModeOutput = new BabelSignal("WHEEL_MODE");
    public static BabelSignal LoadBrakeOutput = new BabelSignal("LOADBRAKE_LED");
    public static BabelSignal LowTransmissionOil = new BabelSignal("LOWTRSOIL_LED");
    public static BabelSignal HighHydraulicOil = new BabelSignal("HIGHHYDOIL_LED");

    public static BabelSignal AutoSpeedModeOutput = new BabelSignal("AUTOSPEED_MODE");
    public static BabelSignal TargetSpeedOutput = new BabelSignal("TARGET_SPEED");
    public static BabelSignal SpeedSetActive = new BabelSignal("SPEEDSET_ACTIVE");

    /// <summary>
    /// FloatingModeOutput holds FLOATMODE_LED, as LoadBrakeOutput above holds LOADBRAKE_LED, so a
    /// field ending in Output can carry an _LED name.
    /// </summary>
    public static BabelSignal FloatingModeOutput = new BabelSignal("FLOATMODE_LED");
    public static BabelSignal DumpPositionOuput = new BabelSignal("DUMP_POS");
    public static BabelSignal GrillsDryLed = new BabelSignal("GRILL_LED");
    public static BabelSignal TracksTensionLed = new BabelSignal("TRACKSTENS_LED");
    public static BabelSignal PrelubricationOutput = new BabelSignal("PRELUB_LED");
    public static BabelSignal IdleModeLed = new BabelSignal("IDLEMODE_LED");
    public static BabelSignal HeavyLoadLed = new BabelSignal("HEAVYLOAD_LED");
    public static BabelSignal GearboxLocked = new BabelSignal("GEARBOXLOCK_LED");

    /// <summary>
    /// These are the last fields. A field added after them is listed by GetAllSignals the same way,
    /// as long as it is public, static, typed exactly BabelSignal and given its own instance.
    /// </summary>
    public static BabelSignal Reset = new BabelSignal("RESET");
    public static BabelSignal SetQuizMode = new BabelSignal("SET_QUIZMODE");
    public static BabelSignal SetQuizTime = new BabelSignal("SET_QUIZTIME");
}
