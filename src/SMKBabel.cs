using System;
using System.Runtime.InteropServices;

/// <summary>
/// General interface with the SMKBabel driver for all games
/// </summary>
public class SMKBabel
{
    /// <summary>
    /// Starts the SMKBabel library in order to communicate with the MTCa module
    /// </summary>
    /// <returns>True if starts with no error</returns>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static int start_SMKBabel();

    /// <summary>
    /// Starts the SMKBabel library in order to communicate with the MTCa module
    /// </summary>
    /// <returns>True if starts with no error</returns>
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)] public extern static int start_SMKBabel2([MarshalAs(UnmanagedType.LPStr)] string fileNameBase, [MarshalAs(UnmanagedType.LPStr)] string fileNameDefault, [MarshalAs(UnmanagedType.LPStr)] string fileNameLocal);

    /// <summary>
    /// Stops the SMKBabel liberary for correct close
    /// </summary>
    /// <returns>True if close goes correct</returns>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static bool close_SMKBabel();

    /// <summary>
    /// Retuns the state of simulator comunication
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static int getStatus_SMKBabel();

    /// <summary>
    /// Retuns the last comunication error
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static string getLastCommError_SMKBabel();

    /// <summary>
    /// Returns the value of calibrated variable
    /// </summary>
    /// <param name="signalName">Variable name</param>
    /// <returns>Returns the value</returns>
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)] public extern static float getValue_SMKBabel([MarshalAs(UnmanagedType.LPStr)] string signalName);

    /// <summary>
    /// Sends a value to variable
    /// </summary>
    /// <param name="signalName">Variable name</param>
    /// <param name="value">Value to send</param>
    /// <returns>True, if all goes normal</returns>
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)] public extern static bool setValue_SMKBabel([MarshalAs(UnmanagedType.LPStr)] string signalName, float value);

    /// <summary>
    /// Sends a string to variable
    /// </summary>
    /// <param name="signalName">Variable name</param>
    /// <param name="cad">String to sent</param>
    /// <returns>True, if all goes normal</returns>
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)] public extern static bool setValueChar_SMKBabel([MarshalAs(UnmanagedType.LPStr)] string signalName, [MarshalAs(UnmanagedType.LPStr)] string cad);

    /// <summary>
    /// Retuns the value of variable for calibration process
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static float getAIValueForCalibration_SMKBabel([MarshalAs(UnmanagedType.LPStr)] string signalName);

    /// <summary>
    /// Sends a value to a special parameter of module
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static bool setModuleParameter_SMKBabel(int paramIndex, int paramValue);

    /// <summary>
    /// Sets the real world calibration of signals
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)] public extern static int setCalibration_SMKBabel([MarshalAs(UnmanagedType.LPStr)] string signalName);

    /// <summary>
    /// Sets the manual calibration of signals
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER", CharSet = CharSet.Ansi)] public extern static int setCalibration_SMKBabel([MarshalAs(UnmanagedType.LPStr)] string signalName, float a, float b);

    /// <summary>
    /// Retuns the status of simulator comunication
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static int FFB_getStatus();

    /// <summary>
    /// Sets the strongness of rigid dynamic effect
    /// </summary>
    /// <param name="strongness">A value between 0.0 and 1.0</param>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void FFB_setStrongness(float strongness);

    /// <summary>
    /// Set the speed of rigid dynamic effect
    /// </summary>
    /// <param name="speed">A value between 1.0 and 3.0. Normal speed = 2.5 like the real driving force</param>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void FFB_setSpeed(float speed);

    /// <summary>
    /// Enables or disables the rigid dynamic effect
    /// </summary>
    /// <param name="activated">0 = rigid dynamics disabled / 1 = rigid dynamics enabled</param>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void FFB_setActive(int activated);

    /// <summary>
    /// Locks vehicle wheel in his central position and increases friction
    /// </summary>
    /// <param name="locked">0 = wheel free / 1 = wheel locked</param>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void FFB_setLock(int locked);

    /// <summary>
    /// Signals to FFB module if vehicle is started for new vehicles model
    /// </summary>
    /// <param name="started">0 = not started / 1 = started</param>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void FFB_setVehicleStarted(int started);

    /// <summary>
    /// Update the wheel parameters to wich all the dynamic calculations are refered
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void FFB_updateWheelParameters(float st_wheel_left_airpressure, float st_wheel_right_airpressure, float st_wheel_type);

    /// <summary>
    /// Update the road characteristics to adapt wheel effects to new surface
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void FFB_updateRoadParameters(float st_road_friction, float st_road_rugosity);

    /// <summary>
    /// Set the dynamic parameters from the vehicle model data
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void FFB_updateDynamicParameters(float st_vehicle_speed, float st_wheel_left_lateralforce, float st_wheel_left_shock, float st_wheel_right_lateralforce, float st_wheel_right_shock);


    /// <summary>
    /// Sends a command to switch the depending on parameter
    /// </summary>
    /// <param name="command">255 for JOE (NOT RECOMENDED JOE must be changed by Siemens), 257 for SIEMENS</param>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static int MP_sendCommand(int command);

    /// <summary>
    /// Sends Vehicle Acceleration for motion calculations
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void MP_updateDynamicParameters(float frontal, float lateral, float x_acc, float y_acc, float z_acc);

    /// <summary>
    /// Sends vehicle motion data for new motion calculations
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void MP_updateMotionParameters(int optimizationType, int motionType, float speed, float acc, float frontalPar, float lateralPar);

    /// <summary>
    /// For play rumble effect for a vehicle with constant motion
    /// </summary>
    /// <param name="rumbleNumber">Minimum-Rumble 100 / Low-rumble 1 / Medium-Rumble 2 / Strong-Rumble 3</param>
    /// <param name="intensity">In percentage</param>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void MP_playRumble(int rumbleNumber, float intensity);

    /// <summary>
    /// Writes one live motion parameter by index; the index values are defined by the driver, not
    /// by this wrapper.
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void MP_updateLiveParameter(int index, float value);

    /// <summary>
    /// Stops any Rumble effect
    /// </summary>
    [DllImport("SMKBABEL_HOSTDRIVER")] public extern static void MP_stopRumble();
}
