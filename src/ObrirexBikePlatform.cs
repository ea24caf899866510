/*
 * Drives a motion platform through the Babel layer. StartPlatform initializes Babel, sends command
 * 1 on success and reports the result to the caller's callback, ignoring the mode. Pitch and
 * longitudinal acceleration are cached in two fields. Each update of either value sends both
 * together, with the remaining dynamic parameters fixed at 0.5. Rumble calls pass straight through
 * to SMKBabel.
 */
using System;
using UnityEngine;

public class ObrirexBikePlatform : IPlatformService
{
    #region IPlatformService implementation

    private bool isInit;

    public void StartPlatform(Action<bool> startedAction, int mode)
    {
        isInit = BabelInput.InitializeBabel();
        if (isInit == true)
        {
            SMKBabel.MP_sendCommand(1);
        }
        // The callback runs on failure too, receiving false; the command is sent only after a
        // successful initialization.
        startedAction(isInit);
    }

    public int InitStatusCode { get { return BabelInput.InitBabelCode; } }

    public void StopPlatform()
    {
    }

    public bool IsPlatfomInitialized()
    {
        return isInit;
    }

    public void ToInitialPosition()
    {
    }

    public void UpdatePitch(float roll, float pitch)
    {
        // Accountability fix of pitch
        babelPitch = -1.0f * pitch;
        // The converter maps [-1,1] onto [0,1], so an input pitch of 1 becomes -1 after negation
        // and ends at 0.
        babelPitch = OutputTo3DofConverter.To3DofPitch(babelPitch);
        UpdateDynamicParameters(babelPitch, babelAccLongitudinal);
    }

    public void UpdateAcceleration(float x, float y, float z)
    {
        // A z of -1 maps to 0 and a z of 1 maps to 1; x and y are discarded.
        babelAccLongitudinal = MathUtils.Scale(z, -1, 1, 0, 1);
        UpdateDynamicParameters(babelPitch, babelAccLongitudinal);
    }

    private float babelPitch;
    private float babelAccLongitudinal;


    public void UpdateAcceleration(Vector3 acceleration)
    {
        // Only the z component reaches the platform; the other two axes are dropped.
        UpdateAcceleration(0f, 0f, acceleration.z);
    }

    private void UpdateDynamicParameters(float pitch, float acc)
    {
        SMKBabel.MP_updateDynamicParameters(pitch, .5f, acc, .5f, .5f);
    }

    public Vector3 GetCurrentAcceleration()
    {
        return Vector3.zero;
    }

    #endregion

    public void PlayRumble(RumbleType type, float intensity)
    {
        SMKBabel.MP_playRumble(type.Value, intensity);
    }

    public void StopRumble()
    {
        SMKBabel.MP_stopRumble();
    }

    public void SetPlatformState(int value)
    {
    }
}
