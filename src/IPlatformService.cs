using System;
using UnityEngine;

/// <summary>
/// The motion platform: start it in a mode, move it (pitch, acceleration, back to the initial
/// position) and play rumble effects. InitStatusCode is the platform's start-up result.
/// </summary>
public interface IPlatformService
{
    int InitStatusCode { get; }

    void StartPlatform(Action<bool> startedAction, int mode);
    void SetPlatformState(int value);
    void ToInitialPosition();
    void UpdatePitch(float roll, float pitch);
    void UpdateAcceleration(Vector3 acceleration);
    void PlayRumble(RumbleType type, float intensity);
    void StopRumble();
}
