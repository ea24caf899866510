/*
 * Implements IOutputService without any device. It reports itself ready and raises OnServiceReady
 * when GlobalInitialization is called. It accepts and ignores every feeling, platform, rumble,
 * lock and write request. ReadValue returns 0 for every signal and both babel configuration calls
 * return false.
 */
using TellaDor.Services;
using UnityEngine;

public class FakeOutputService : IOutputService
{
    public string ServiceName
    {
        get { return "FakeOutputService"; }
    }

    public bool IsServiceReady
    {
        // Always ready, so callers need not wait for GlobalInitialization before using the
        // service.
        get { return true; }
    }

    /// <summary>
    /// Raises OnServiceReady synchronously here; handlers added after this call do not get it.
    /// </summary>
    public void GlobalInitialization()
    {
        if (ObjectUtil.IsNotNull(OnServiceReady))
        {
            OnServiceReady(this);
        }
    }

    public event ServiceReady OnServiceReady;
    /// <summary>
    /// The empty accessors drop every subscriber, so failure handlers are never stored or called.
    /// </summary>
    public event ServiceInitializationFailed OnServiceFailed
    {
        add { }
        remove { }
    }

    public void StartFeelingOutput()
    {
    }

    public void SetDefaultFeeling()
    {
    }

    public void UpdateSelfAligningTorque(float intensity)
    {
    }

    public void PlatformToInitialPosition()
    {
    }

    public void SetPlatformAcceleration(UnityEngine.Vector3 acceleration)
    {
    }

    public void SetPlatformRotation(Vector3 normalizedRotation)
    {
    }

    public void RumbleOnSmoothTerrain(float intensity)
    {
    }

    public void RumbleOnRoughTerrain(float intensity)
    {
    }

    public void RumbleOnStallSituation()
    {
    }

    public void RumbleOnIgnitionSituation(float intensity)
    {
    }

    public void RumbleBrakePedal(float intensity)
    {
    }

    public void StopRumbling()
    {
    }
    public void LockGearbox(bool isLocked)
    {
    }
    public void LockSteering(bool isLocked)
    {
    }

    public void WriteValue(BabelSignal signal, float value)
    {
    }

    public void WriteValue(BabelSignal signal, string value)
    {
    }

    public void WriteValue(string signal, float value)
    {
    }


    /// <summary>
    /// Explicit interface implementation: reachable only through an IOutputService reference, and
    /// it reports that no parameter was changed.
    /// </summary>
    bool IOutputService.ChangeBabelModuleParameter(int paramIndex, int paramValue)
    {
        return false;
    }

    /// <summary>
    /// Reports that no configuration was reloaded, whatever name is passed.
    /// </summary>
    bool IOutputService.ReloadBabelConfig(string babelConfigName)
    {
        return false;
    }

    /// <summary>
    /// The touchScreenindex parameter defaults to -1 and, like babelConfigName, is ignored.
    /// </summary>
    public void CloseBabelAndReloadConfig(string babelConfigName, int touchScreenindex = -1){}

    public void Dispose()
    {
    }


    public void SetWheelVibration(float intensity)
    {
    }
    public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
    {
    }
    public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
    {
    }
    public void UpdateRoad(float friction, float rugosity)
    {
    }

    /// <summary>
    /// Returns 0 for any signal name, known or not.
    /// </summary>
    public float ReadValue(string signal)
    {
        return 0;
    }
}
