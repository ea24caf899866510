using UnityEngine;

public class SMK3DOF
{
  /// <summary>
  /// Every external function below is loaded from this native library; a missing library surfaces
  /// as an exception at call time.
  /// </summary>
  const string DLL = "SMK3DOF_HOSTDRIVER";

  /// <summary>
  /// To Start using the dongle
  /// </summary>
  /// <returns>Starting code</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern int start_SMK3DOF();

  /// <summary>
  /// Sends command to the platform, ParkingState, Engage, etc.
  /// </summary>
  /// <param name="command">Command</param>
  /// <param name="platformId">Platform Id</param>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern void sendCommand_SMK3DOF(int command, int platformId);

  /// <summary>
  /// Updates the parameters of the 3DOF HostDriver, Optimization Type
  /// </summary>
  /// <param name="optimizationType">Platform optimization</param>
  /// <param name="motionType">Failure motion type</param>
  /// <param name="speed">Max speed of the actuators</param>
  /// <param name="acc">Max acceleration of the actuators</param>
  /// <param name="platformId">Platform ID</param>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern void updateMotionParameters_SMK3DOF(int optimizationType, int motionType, float speed, float acc, int platformId);

  /// <summary>
  /// Updates the position of the platform
  /// </summary>
  /// <param name="frontal_pitch">Platform frontal pitch</param>
  /// <param name="lateral_pitch">Platform lateral pitch</param>
  /// <param name="lineal_acc_x">X Platform linear acceleration</param>
  /// <param name="lineal_acc_y">Y Platform linear acceleration</param>
  /// <param name="lineal_acc_z">Z Platform linear acceleration</param>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern void updateMotion_SMK3DOF(float frontal_pitch, float lateral_pitch, float lineal_acc_x, float lineal_acc_y, float lineal_acc_z);

  /// <summary>
  /// Updates the rumble parameters
  /// </summary>
  /// <param name="rumbleMode">Rumble Mode:: 0: Continouos, -1: TransientLeft, 1: TransientRight</param>
  /// <param name="freq">Rumble frequency</param>
  /// <param name="intensity">Rumble intensity</param>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern void updateRumble_SMK3DOF(int rumbleMode, float freq, float intensity);

  /// <summary>
  /// Plays a playRumble actuator effect
  /// </summary>
  /// <param name="rumbleNumber">Rumble number</param>
  /// <param name="intensity">Rumble intensity</param>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern void playRumble_SMK3DOF(int rumbleNumber, float intensity);

  /// <summary>
  /// Stops the playing rumble effect
  /// </summary>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern void stopRumble_SMK3DOF();

  /// <summary>
  /// Returns the max base and lifting speed current value
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Actuators' speed</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern float getBaseSpeed_SMK3DOF(int platform);

  /// <summary>
  /// Returns the max acceleration current value
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Actuators' acceleration</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern float getBaseAccelerationCurve_SMK3DOF(int platform);

  /// <summary>
  /// Returns the current actuator position
  /// </summary>
  /// <param name="axis">Axis</param>
  /// <param name="platform">Platform</param>
  /// <returns>Actuator position</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern float getAxisPosition_SMK3DOF(int axis, int platform);

  /// <summary>
  /// Returns the failure motion type
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Motion type</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern int getMotionType_SMK3DOF(int platform);

  /// <summary>
  /// Returns the rumble frequency current value
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Rumble frequency</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern float getRumbleFreq_SMK3DOF(int platform);

  /// <summary>
  /// Returns the rumble intensity current value
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Rumble Intensity</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern float getRumbleIntensity_SMK3DOF(int platform);

  /// <summary>
  /// Returns the rumble mode current value
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Rumble mode</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern int getRumbleMode_SMK3DOF(int platform);

  /// <summary>
  /// Returns the HostDriver status: 0 -> OK. 1 -> WARNING. 2 -> Error
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>HostDriver status</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern int getStatus_SMK3DOF(int platform);

  /// <summary>
  /// Returns the optimization type (currently not used)
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Optimization type</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern int getOptimizationType_SMK3DOF(int platform);

  /// <summary>
  /// Closes the communication
  /// </summary>
  /// <returns></returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern bool close_SMK3DOF();

  /// <summary>
  /// Last communication error
  /// </summary>
  /// <returns>Last communication error</returns>
  [System.Runtime.InteropServices.DllImport(DLL)]
  public static extern string getLastCommError_SMK3DOF();
}

public class SMK3DOFHandler
{
  /// <summary>
  /// Raw code from the last start attempt; 0 after a failed or throwing start.
  /// </summary>
  public static int Init3DOFCode { get; private set; }
  /// <summary>
  /// Gates every wrapper call: while false, calls to the library return defaults and are not made.
  /// </summary>
  public static bool IsActive { get; private set; }

  public enum InitStatusCode
  {
    Ok = 1,
    NotUsed = 0,
    FileError = -1,
    SocketError = -2,
    ModuleError = -3,
    AlreadyInit = -4
  }

  public enum SMK3DOFCommands
  {
    Parking = 0,
    Engage = 1,
    SWInhibit = 3
  }


  /// <summary>
  /// Initializes the 3DOF dongle
  /// </summary>
  /// <returns>returns false if 3DOF platform Start fails.</returns>
  public static bool Initialize3DOF()
  {
    // Once active, repeat calls do not restart the platform.
    if (IsActive)
    {
      return true;
    }

    try
    {
      Init3DOFCode = SMK3DOF.start_SMK3DOF();
      Debug.Log(string.Format("<<<SMK3DOF.SMKStartSMK3DOF>>> returns '{0}' init3DOFCode (Code '{1}')", (InitStatusCode)Init3DOFCode, Init3DOFCode));
      // Both Ok (1) and AlreadyInit (-4) count as a working connection.
      IsActive = IsStartCodeValid(Init3DOFCode);
    }
    catch
    {
      // Any failure loading or calling the library is reported as NotUsed (0).
      Init3DOFCode = (int)InitStatusCode.NotUsed;
      IsActive = false;
    }

    // Re-evaluates the stored code, so the result always matches IsActive.
    return IsStartCodeValid(Init3DOFCode);
  }

  static bool IsStartCodeValid(int code)
  {
    return code == (int)InitStatusCode.Ok || code == (int)InitStatusCode.AlreadyInit;
  }

  /// <summary>
  /// Exist a 3dof custom controller on the platform
  /// </summary>
  /// <param name="platform"></param>
  /// <returns></returns>
  public static bool Exists(int platform)
  {
    // Probes the library with a status call; it counts as present if the call does not throw,
    // whatever status comes back. It does not check IsActive.
    try
    {
      SMK3DOF.getStatus_SMK3DOF(platform);
      return true;
    }
    catch
    {
      return false;
    }
  }

  /// <summary>
  /// Transforms the command to what the SMK Fisica Dll needs.
  /// </summary>
  /// <param name="command"> Command</param>
  /// <param name="platformId"> Platform Id</param>
  public static void SendCommand3DOF(int command, int platformId)
  {
    // Commands are dropped silently until Initialize3DOF succeeds.
    if (!IsActive)
    {
      return;
    }

    try
    {
      SMK3DOF.sendCommand_SMK3DOF(command, platformId);
    }
    catch (System.Exception e)
    {
      string error = "SC";
      error = "*" + error;
    }
  }

  /// <summary>
  /// Transforms the parameters to what the SMK Fisica Dll needs, optimization,motion, speed,acc
  /// </summary>
  /// <param name="optimizationType">Optimization type</param>
  /// <param name="motionType">Motion type</param>
  /// <param name="speed">Speed</param>
  /// <param name="acc">Accel.</param>
  /// <param name="platformId">Platform Id</param>
  public static void UpdateMotionParameters3DOF(int optimizationType, int motionType, float speed, float acc, int platformId)
  {
    if (!IsActive)
    {
      return;
    }

    try
    {
      SMK3DOF.updateMotionParameters_SMK3DOF(optimizationType, motionType, speed, acc, platformId);
    }
    catch (System.Exception e)
    {
      string error = "UMP";
      error = "*" + error;
    }
  }

  public static void UpdateMotion3DOF(float frontal_pitch, float lateral_pitch, float lineal_acc_x, float lineal_acc_y, float lineal_acc_z)
  {
    if (!IsActive)
    {
      return;
    }

    try
    {
      SMK3DOF.updateMotion_SMK3DOF(frontal_pitch, lateral_pitch, lineal_acc_x, lineal_acc_y, lineal_acc_z);
    }
    catch (System.Exception e)
    {
      string error = "UP";
      error = "*" + error;
    }
  }

  /// <summary>
  /// Transforms the parameters to what the SMK Fisica Dll needs, rumbleMode, freq, intensity.
  /// </summary>
  /// <param name="rumbleMode">Rumble mode</param>
  /// <param name="freq">Freq.</param>
  /// <param name="intensity">Intensity</param>
  public static void UpdateRumble3DOF(int rumbleMode, float freq, float intensity)
  {
    if (!IsActive)
    {
      return;
    }

    try
    {
      SMK3DOF.updateRumble_SMK3DOF(rumbleMode, freq, intensity);
    }
    catch (System.Exception e)
    {
      string error = "UR";
      error = "*" + error;
    }
  }

  /// <summary>
  /// Transforms the parameters to what the SMK Fisica Dll needs
  /// </summary>
  /// <param name="rumbleNumber"> Rumble Number</param>
  /// <param name="intensity"> Intensity</param>
  public static void PlayRumble3DOF(int rumbleNumber, float intensity)
  {
    if (!IsActive)
    {
      return;
    }

    try
    {
      SMK3DOF.playRumble_SMK3DOF(rumbleNumber, intensity);
    }
    catch (System.Exception e)
    {
      string error = "PR";
      error = "*" + error;
    }
  }

  /// <summary>
  /// Transforms the parameters to what the SMK Fisica Dll needs
  /// </summary>
  public static void StopRumble3DOF()
  {
    if (!IsActive)
    {
      return;
    }

    try
    {
      SMK3DOF.stopRumble_SMK3DOF();
    }
    catch (System.Exception e)
    {
      string error = "SR";
      error = "*" + error;
    }
  }

  /// <summary>
  /// Gets the max base and lifting speed current value
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>value max base and lifting speed</returns>
  public static float GetBaseSpeed3DOF(int platform)
  {
    // Every getter returns zero both when inactive and when the library call throws, so zero alone
    // cannot tell an error from a real zero.
    if (!IsActive)
    {
      return 0f;
    }

    float result = 0f;
    try
    {
      result = SMK3DOF.getBaseSpeed_SMK3DOF(platform);
    }
    catch (System.Exception e)
    {
      string error = "GBS";
      result = 0f;
      error = "*" + error;
    }

    return result;
  }

  /// <summary>
  /// Gets the max acceleration current value
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>value max acceleration</returns>
  public static float GetBaseAccelerationCurve3DOF(int platform)
  {
    if (!IsActive)
    {
      return 0f;
    }

    float result = 0f;

    try
    {
      result = SMK3DOF.getBaseAccelerationCurve_SMK3DOF(platform);
    }
    catch (System.Exception e)
    {
      string error = "GBAC";
      result = 0f;
      error = "*" + error;
    }

    return result;
  }

  /// <summary>
  /// Gets the current actuator position
  /// </summary>
  /// <param name="axis">Axis</param>
  /// <param name="platform">Platform</param>
  /// <returns>current actuator position</returns>
  public static float GetAxisPosition3DOF(int axis, int platform)
  {
    if (!IsActive)
    {
      return 0f;
    }

    float result = 0f;

    try
    {
      result = SMK3DOF.getAxisPosition_SMK3DOF(axis, platform);
    }
    catch (System.Exception e)
    {
      string error = "GAP";
      result = 0f;
      error = "*" + error;
    }

    return result;
  }

  /// <summary>
  /// Gets the failure motion type
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Failure motion type</returns>
  public static float GetMotionType3DOF(int platform)
  {
    if (!IsActive)
    {
      return 0f;
    }

    float result = 0f;

    try
    {
      result = SMK3DOF.getMotionType_SMK3DOF(platform);
    }
    catch (System.Exception e)
    {
      string error = "GMT";
      result = 0f;
      error = "*" + error;
    }

    return result;
  }


  /// <summary>
  /// Gets the rumble frequency
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Rumble frequency</returns>
  public static float GetRumbleFreq3DOF(int platform)
  {
    if (!IsActive)
    {
      return 0f;
    }

    float result = 0f;

    try
    {
      result = SMK3DOF.getRumbleFreq_SMK3DOF(platform);
    }
    catch (System.Exception e)
    {
      string error = "RF";
      result = 0f;
      error = "*" + error;
    }

    return result;
  }

  /// <summary>
  /// Gets the rumble intensity
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Rumble intensity</returns>
  public static float GetRumbleIntensity3DOF(int platform)
  {
    if (!IsActive)
    {
      return 0f;
    }

    float result = 0f;

    try
    {
      result = SMK3DOF.getRumbleIntensity_SMK3DOF(platform);
    }
    catch (System.Exception e)
    {
      string error = "RI";
      result = 0f;
      error = "*" + error;
    }

    return result;
  }

  /// <summary>
  /// Gets the rumble mode
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Rumble mode</returns>
  public static float GetRumbleMode_3DOF(int platform)
  {
    if (!IsActive)
    {
      return 0f;
    }

    float result = 0f;

    try
    {
      result = SMK3DOF.getRumbleMode_SMK3DOF(platform);
    }
    catch (System.Exception e)
    {
      string error = "GRM";
      result = 0f;
      error = "*" + error;
    }

    return result;
  }

  /// <summary>
  /// HostDriver status: 0 -> OK. 1 -> WARNING. 2 -> Error
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Host driver status</returns>
  public static float GetStatus3DOF(int platform)
  {
    if (!IsActive)
    {
      return 0f;
    }

    float result = 0f;

    try
    {
      result = SMK3DOF.getStatus_SMK3DOF(platform);
    }
    catch (System.Exception e)
    {
      string error = "GS";
      result = 0f;
      error = "*" + error;
    }

    return result;
  }

  /// <summary>
  /// Gets the optimization type
  /// </summary>
  /// <param name="platform">Platform</param>
  /// <returns>Optimization type</returns>
  public static int GetOptimizationType3DOF(int platform)
  {
    if (!IsActive)
    {
      return 0;
    }

    int result = 0;
    try
    {
      result = SMK3DOF.getOptimizationType_SMK3DOF(platform);
    }
    catch (System.Exception e)
    {
      string error = "GOT";
      result = 0;
      error = "*" + error;
    }

    return result;
  }

  /// <summary>
  /// Close the communication with the 3DOF platform
  /// </summary>
  /// <returns>boolean whether the communication with the 3dof is closed</returns>
  public static bool Close3DOF()
  {
    // Closing when not active reports success without calling the library.
    if (!IsActive)
      return true;

    bool result = true;
    try
    {
      // IsActive is cleared only if the close call does not throw; after a throw it stays true and
      // the result is false.
      result = SMK3DOF.close_SMK3DOF();
      IsActive = false;
    }
    catch (System.Exception e)
    {
      result = false;
    }

    return result;
  }

  /// <summary>
  /// Gets the last communication error
  /// </summary>
  /// <returns>Last Communication error</returns>
  public static string GetLastCommError_3DOF()
  {
    // Returns an empty string when inactive or when the call throws.
    if (!IsActive)
      return "";

    string result = "";
    try
    {
      result = SMK3DOF.getLastCommError_SMK3DOF();
    }
    catch (System.Exception e)
    {
      string error = "GLCE";
      result = "";
      error = "*" + error;
    }

    return result;
  }
}
