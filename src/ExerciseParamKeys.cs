/// <summary>
/// String constants for exercise configuration: upper-case parameter keys, the values several of
/// them take, camel-case ids, a few resource names and three distance thresholds. The "SCENARIO"
/// key text is the same literal that SetOcclusionScene uses to read the exercise parameters and as
/// its UDP request. Because these are const, their values are copied into calling code at compile
/// time, so a changed value only reaches assemblies rebuilt against it.
/// </summary>
public sealed class ExerciseParamKeys {
    public const string PARAM_SCENARIO = "SCENARIO";
    public const string PARAM_SPAWN_POINT = "SPAWN_POINT";
    public const string PARAM_SESSION_TIME = "SESSION_TIME";
    public const string PARAM_EXERCISE_ENV_PRESETS = "EXERCISE_ENV_PRESETS";
    public const string PARAM_DAYTIME = "DAYTIME";
    public const string PARAM_WEATHER_TYPE = "WEATHER_TYPE";
    public const string PARAM_WEATHER_INTENSITY = "WEATHER_INTENSITY";
    public const string PARAM_WIND_INTENSITY = "WIND_INTENSITY";
    public const string PARAM_WIND_DIRECTION = "WIND_DIRECTION";
    public const string PARAM_VEHICLE_TYPE = "VEHICLE_TYPE";
    public const string PARAM_TRANSMISSION_TYPE = "TRANSMISSION_TYPE";
    public const string PARAM_CHARGE_TYPE = "CHARGE_TYPE";
    public const string PARAM_WEIGHT_CHARGE = "WEIGHT_CHARGE";
    public const string PARAM_CHARGE_VISCOSITY = "CHARGE_VISCOSITY";
    public const string PARAM_POSITION_CHARGE = "POSITION_CHARGE";
    public const string PARAM_LAT_POSITION_CHARGE = "LAT_POSITION_CHARGE";
    public const string PARAM_VERT_POSITION_CHARGE = "VERT_POSITION_CHARGE";
    public const string PARAM_ESP = "ESP";
    public const string PARAM_ASR = "ASR";
    public const string PARAM_TC = "TC";
    public const string PARAM_ABS = "ABS";
    public const string PARAM_SPEED_LIMITER = "SPEED_LIMITER";
    public const string PARAM_CRUISE_SPEED = "CRUISE_SPEED";
    public const string PARAM_BLIND_SPOT_SENSOR = "BLIND_SPOT_SENSOR";
    public const string PARAM_PARKING_SENSOR = "PARKING_SENSOR";
    public const string PARAM_BRAKE_ASSISTANT = "BRAKE_ASSISTANT";
    /// <summary>
    /// These second-charge keys, like the tire pressure, fuel, pedestrian and traffic stress keys,
    /// have no camel-case id in the list below.
    /// </summary>
    public const string PARAM_WEIGHT_CHARGE_2 = "WEIGHT_CHARGE_2";
    public const string PARAM_POSITION_CHARGE_2 = "POSITION_CHARGE_2";
    public const string PARAM_F_TIRES_PRESSURE = "F_TIRES_PRESSURE";
    public const string PARAM_R_TIRES_PRESSURE = "R_TIRES_PRESSURE";
    public const string PARAM_FUEL = "FUEL";
    public const string PARAM_PEDESTRIAN_INTENSITY = "PEDESTRIAN_INTENSITY";
    public const string PARAM_PEDESTRIAN_TYPE = "PEDESTRIAN_TYPE";
    public const string PARAM_TRAFFIC_INTENSITY = "TRAFFIC_INTENSITY";
    public const string PARAM_TRAFFIC_STRESS = "TRAFFIC_STRESS";
    public const string PARAM_SNOW_THICKNESS = "SNOW_THICKNESS";
    public const string PARAM_CHAINS = "CHAINS";
    public const string PARAM_INCLINOMETER = "INCLINOMETER";
    /// <summary>
    /// Most key texts equal the constant name without PARAM_, but this one and the tiredness key
    /// end in _LEVEL.
    /// </summary>
    public const string PARAM_BREATHALYZER = "BREATHALYZER_LEVEL";
    public const string PARAM_TIREDNESS = "TIREDNESS_LEVEL";
    public const string PARAM_VEHICLE_TYPE_SIM = "VEHICLE_TYPE_SIM";
    public const string PARAM_SCENE_DUMPERS_WEIGHT_CHARGE = "SCENE_DUMPERS_WEIGHT_CHARGE";

    /*
     * VALORES PERMITIDOS
     */

    //CHARGE_TYPE 
    public const string CHARGETYPE_DIVISIBLE_SOLID_PARAMVALUE = "DIVISIBLE_SOLID";
    public const string CHARGETYPE_INDIVISIBLE_SOLID_PARAMVALUE = "INDIVISIBLE_SOLID";
    public const string CHARGETYPE_DANGEROUS_LIQUID_PARAMVALUE = "DANGEROUS_LIQUID";
    public const string CHARGETYPE_LIQUID_PARAMVALUE = "LIQUID";
    public const string CHARGETYPE_LIVING_SOLID_PARAMVALUE = "LIVING_SOLID";
    public const string CHARGETYPE_PASSENGERS_PARAMVALUE = "PASSENGERS";
    public const string CHARGETYPE_GRAIN_PARAMVALUE = "GRAIN";

    //SCENARIOS
    public const string SCENE_MOUNTAINPASS_PARAMVALUE = "MountainPass";
    public const string SCENE_HIGHWAYLAND_PARAMVALUE = "Highwayland";
    public const string SCENE_CITY_PARAMVALUE = "Cityland";
    public const string SCENE_DIRTTRACK_PARAMVALUE = "DirtTrack";
    public const string SCENE_TESTLAND_PARAMVALUE = "Testland";
    public const string SCENE_WAREHOUSE_PARAMVALUE = "Warehouse";
    public const string SCENE_DynamicLand_PARAMVALUE = "DynamicLand";
    public const string SCENE_OFFROADLAND_PARAMVALUE = "OffRoadLand";
    public const string SCENE_MINELAND_PARAMVALUE = "Mineland";

    //TRANSMISSION
    public const string TRANSMISSION_MANUAL_PARAMVALUE = "MANUAL";
    public const string TRANSMISSION_AUTOMATIC_PARAMVALUE = "AUTOMATIC";

    /*
    * FIN DE VALORES PERMITIDOS
    */

    /* 
     * ID DE LOS PARAMS 
     */

    public const string SCENARIO_PARAM_VALUE = "scenario";
    public const string VEHICLETYPE_PARAM_VALUE = "vehicleType";
    public const string SPAWNPOINT_PARAM_VALUE = "spawnPoint";
    public const string TIME_PARAM_VALUE = "sessionTime";
    public const string DAYTIME_PARAM_VALUE = "dayTime";
    public const string TRANSMISSION_TYPE_PARAMVALUE = "transmissionType";
    public const string WEATHER_TYPE_PARAMVALUE = "weatherType";
    public const string WEATHER_INTENSITY_PARAMVALUE = "weatherIntensity";
    public const string WEIGHT_CHARGE_PARAMVALUE = "weightCharge";
    public const string CHARGE_VISCOSITY_PARAMVALUE = "chargeViscosity";
    public const string POSITION_CHARGE_PARAMVALUE = "positionCharge";
    public const string LAT_POSITION_CHARGE_PARAMVALUE = "latPositionCharge";
    public const string VER_POSITION_CHARGE_PARAMVALUE = "verPositionCharge";
    public const string WIND_INTENSITY_PARAMVALUE = "windIntensity";
    public const string WIND_DIRECTION_PARAMVALUE = "windDirection";
    public const string TRAFFIC_INTENSITY_PARAMVALUE = "trafficIntensity";
    public const string PARKING_SENSOR_PARAMVALUE = "parkingSensor";
    public const string SPEED_LIMITER_PARAMVALUE = "speedLimiter";
    public const string CRUISE_SPEED_PARAMVALUE = "cruiseSpeed";
    /// <summary>
    /// The constant name reads SENSORY while its text is "blindSpotSensor", so search by text as
    /// well as by name.
    /// </summary>
    public const string BLIND_SPOT_SENSORY_PARAMVALUE = "blindSpotSensor";
    public const string CHARGE_TYPE_PARAMVALUE = "chargeType";
    public const string ABS_PARAMVALUE = "abs";
    public const string ASR_PARAMVALUE = "asr";
    public const string ESP_PARAMVALUE = "esp";
    public const string SNOW_THICKNESS_PARAMVALUE = "snowThickness";
    public const string INCLINOMETER_PARAMVALUE = "inclinometer";
    public const string CHAINS_PARAMVALUE = "chains";
    public const string BREATHALYZER_PARAMVALUE = "breathalyzer";
    public const string TIREDNESS_PARAMVALUE = "tiredness";
    public const string BRAKE_ASSISTANT_PARAMVALUE = "brakeAssistant";

    /*
    * FIN DE ID PARAMS 
    */

    /* 
     * VALORES DE LOS CHARGE POSITION PARAM
     */

    public const string FRONT_POSITION_PARAMVALUE = "FRONT";
    public const string MIDDLE_POSITION_PARAMVALUE = "MIDDLE";
    public const string BACK_POSITION_PARAMVALUE = "BACK";
    public const string RIGHT_POSITION_PARAMVALUE = "RIGHT";
    public const string LEFT_POSITION_PARAMVALUE = "LEFT";
    public const string TOP_POSITION_PARAMVALUE = "TOP";
    public const string UNIFORM_POSITION_PARAMVALUE = "UNIFORM";
    public const string BOTTOM_POSITION_PARAMVALUE = "BOTTOM";

    /*
    * FIN DE VALORES
    */

    /* 
     * VALORES DE LOS TRAFFIC PARAMS
     */
    public const string NONE_TRAFFIC_PARAMVALUE = "0.00";
    public const string FEW_TRAFFIC_PARAMVALUE = "0.33";
    public const string MEDIUM_TRAFFIC_PARAMVALUE = "0.66";
    public const string MANY_TRAFFIC_PARAMVALUE = "1.00";
    /*
    * FIN DE VALORES
    */

    /* 
     * VALORES DE LOS CHARGE VISCOSITY PARAM
     */

    public const string VISCOSITY_LOW_PARAMVALUE = "LOW";
    public const string VISCOSITY_MID_PARAMVALUE = "MEDIUM";
    public const string VISCOSITY_HIGH_PARAMVALUE = "HIGH";

    /*
    * FIN DE VALORES
    */

    /* 
     * VALORES DE LOS SPAWNPOINT PARAM
     */
    public const string SPAWNPOINT_1_PARAMVALUE = "1";
    public const string SPAWNPOINT_2_PARAMVALUE = "2";
    public const string SPAWNPOINT_3_PARAMVALUE = "3";
    public const string SPAWNPOINT_4_PARAMVALUE = "4";
    public const string SPAWNPOINT_5_PARAMVALUE = "5";
    public const string SPAWNPOINT_6_PARAMVALUE = "6";
    public const string SPAWNPOINT_7_PARAMVALUE = "7";
    public const string SPAWNPOINT_8_PARAMVALUE = "8";

    /*
    * FIN DE VALORES
    */

    /* 
     * VALORES DE LOS HASLATERAL PARAM
     */
    public const string HAS_LATERAL_ADHERENCE = "hasLateralAdherence";

    /// <summary>
    /// Three float thresholds in ascending order, immediate 30 &lt; difficult 50 &lt; easy 100;
    /// unlike the rest of the class these are numbers, not strings.
    /// </summary>
    public const float IMMEDIATE_DISTANCE_TRAFFIC_OBSTACLE = 30f;
    public const float DIFFICULT_DISTANCE_TRAFFIC_OBSTACLE = 50f;
    public const float EASY_DISTANCE_TRAFFIC_OBSTACLE = 100f;
    /// <summary>
    /// All four footer constants hold the same text, so each one can be changed independently by
    /// editing its own constant.
    /// </summary>
    public const string FOOTBACKGROUND_SCENE_PARAMS = "GP_Divfooter1";
    public const string FOOTBACKGROUND_VEHICLE_PARAMS = "GP_Divfooter1";
    public const string FOOTBACKGROUND_ADVANCED_VEHICLE_PARAMS = "GP_Divfooter1";
    public const string FOOTBACKGROUND_LIQUID_VEHICLE_PARAMS = "GP_Divfooter1";
    public const string TRAFFIC_00_IMAGE = "GP_Traffic00";


    public const string PROGRAMMED_EXERCISE = "ProgrammedExercise";

    /*
    * THE REST :) 
    */

    // NONE
    public const string NONE_PARAMVALUE = "NONE";
    public const string ACTIVATE_PARAMVALUE = "ACTIVATE";
    public const string DEACTIVATE_PARAMVALUE = "DEACTIVATE";
    /// <summary>
    /// Snow thickness values are decimal strings; "0.0" has one decimal while the others have two,
    /// so string comparisons must use these exact constants.
    /// </summary>
    public const string THICKNESS_SNOW_0_PARAMVALUE = "0.0";
    public const string THICKNESS_SNOW_15_PARAMVALUE = "0.15";
    public const string THICKNESS_SNOW_30_PARAMVALUE = "0.30";
    public const string THICKNESS_SNOW_40_PARAMVALUE = "0.40";
    /// <summary>
    /// Same text as CHARGETYPE_DIVISIBLE_SOLID_PARAMVALUE, so either constant matches the same
    /// value.
    /// </summary>
    public const string DIVISIBLE_SOLID_PARAMVALUE = "DIVISIBLE_SOLID";
    public const string NONE_BREATHALYZER_PARAMVALUE = "NONE";
    /// <summary>
    /// LOW, MEDIUM and HIGH share their text with the viscosity constants, so a string comparison
    /// cannot tell the two sets apart.
    /// </summary>
    public const string LOW_BREATHALYZER_PARAMVALUE = "LOW";
    public const string MEDIUM_BREATHALYZER_PARAMVALUE = "MEDIUM";
    public const string HIGH_BREATHALYZER_PARAMVALUE = "HIGH";
    /// <summary>
    /// Tiredness has no LOW level, only NONE, MEDIUM and HIGH.
    /// </summary>
    public const string NONE_TIREDNESS_PARAMVALUE = "NONE";
    public const string MEDIUM_TIREDNESS_PARAMVALUE = "MEDIUM";
    public const string HIGH_TIREDNESS_PARAMVALUE = "HIGH";
    /*
    * FIN THE REST
    */
}
