/*
 * Single front end for vehicle feel output. Force-feedback calls go to the injected force-feedback
 * service, motion and rumble go to the platform service, and signal writes go to BabelInput.
 * GlobalInitialization starts both devices with the OnBabel and OnPlatform callbacks. The service
 * counts as ready only once both report success, and each failure raises OnServiceFailed with its
 * own code. Workflow events then drive the session: loading a simulation resets Babel, loads its
 * variables and sets platform state 1, while exit lowers the platform. Dispose must unhook the
 * same handlers.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.WorkFlow;
using UnityEngine;
using Zenject;

public class OutputService : MonoBehaviour, IOutputService
{
	#region State

	[Inject]
	private IPlatformService _platformService;
	[Inject]
	private IForceFeedbackService _forceFeedbackService;
	[Inject]
	private IWorkflowService _workflowService;
	[Inject]
	private IContextService _contextService;
	[Inject]
	private IConfiguration _configuration;
	
	/// <summary>
	/// Set by the start callbacks. IsServiceReady needs both flags true, so readiness waits for
	/// whichever device answers last.
	/// </summary>
	private bool _platformReady;
	private bool _forceFeedbackReady;
	/// <summary>
	/// Cached once in GlobalInitialization and used to gate the WriteValue overloads.
	/// ChangeBabelModuleParameter and CloseBabelAndReloadConfig check BabelInput.Exists afresh
	/// instead.
	/// </summary>
	private bool _babelExists;

	/// <summary>
	/// Passed to StartPlatform. Only the value 1 lets SetPlatformState reach the platform.
	/// </summary>
	private int platformMode;

	#endregion

	#region IOutputService implementation

	public string ServiceName { get { return "OutputService"; } }

	public bool IsServiceReady { get { return _platformReady && _forceFeedbackReady; } }

	public event ServiceReady OnServiceReady;

	public event ServiceInitializationFailed OnServiceFailed;

	public void GlobalInitialization ()
	{
		// Read before StartPlatform so the platform starts in the configured mode; the success
		// result of TryGetValue is not checked.
		_configuration.TryGetValue ("Configuration_PlatformMode", out platformMode);
		StartForceFeedback (OnBabel);
        StartPlatform (OnPlatform);

		_workflowService.OnLoadSimulation += OnLoadSimulation;
		_workflowService.OnLogin += OnResetBabel;
		_workflowService.OnEndSimulation += OnResetBabel;
		_workflowService.OnExitSimulation += OnExitSimulation;
		// The flag is set only after both start calls, so any WriteValue call made before this
		// point writes nothing.
		_babelExists = BabelInput.Exists ();
	}

	public void Dispose ()
	{
		// Must mirror the subscriptions in GlobalInitialization. A missed removal would keep the
		// workflow service calling this object after disposal.
		_workflowService.OnLoadSimulation -= OnLoadSimulation;
		_workflowService.OnLogin -= OnResetBabel;
		_workflowService.OnEndSimulation -= OnResetBabel;
		_workflowService.OnExitSimulation -= OnExitSimulation;

		// The same teardown as OnExitSimulation: the platform goes to its initial position, rumble
		// stops, then state 0 is set.
		PlatformToInitialPosition ();
		StopRumbling ();
		SetPlatformState (0);
	}

    
    private void OnLoadSimulation()
    {
        // Order matters here: Reset gets 0 first, then the session variables are written, then the
        // platform gets state 1.
        StartingSession();
        LoadingBabelSessionParameters();
        SetPlatformState(1);
    }

    private void OnPlatform(bool status)
    {
		_platformReady = status;

		// A platform failure reports code 45 with the device status made positive. Ready fires
		// only if force feedback has already succeeded. Example: the platform reports true while
		// force feedback is still pending, so no event fires; when OnBabel later gets true, it
		// raises the ready event.
		if (!_platformReady && ObjectUtil.IsNotNull (OnServiceFailed))
			OnServiceFailed (this, 45, Math.Abs (_platformService.InitStatusCode), "Platform Failed");

		if (IsServiceReady && ObjectUtil.IsNotNull (OnServiceReady))
			OnServiceReady (this);
	}

	private void OnBabel(bool status)
	{
		_forceFeedbackReady = status;

		// A force-feedback failure uses code 41; the ready check is the same as in OnPlatform, so
		// only the second success raises it.
		if (!_forceFeedbackReady && ObjectUtil.IsNotNull (OnServiceFailed))
			OnServiceFailed (this, 41, Math.Abs (_forceFeedbackService.InitStatusCode), "Babel Failed");

		if (IsServiceReady && ObjectUtil.IsNotNull (OnServiceReady))
			OnServiceReady (this);
	}

	private void StartForceFeedback (Action<bool> startedAction)
	{
		_forceFeedbackService.StartForceFeedback (startedAction);
	}

	public void StartFeelingOutput ()
	{
		_forceFeedbackService.SetFBBActive (true);
		_forceFeedbackService.SetFBBLock (false);
		_forceFeedbackService.SetVehicleStarted (true);
	}

	public void SetDefaultFeeling ()
	{
		// Neutral feel: 0.5 for both pressures and the wheel type, road friction 0.5 with no
		// rugosity, and every dynamic input zeroed.
		UpdateFBBWheel (0.5f, 0.5f, 0.5f);
		UpdateRoad (0.5f, 0);
		UpdateFBBDynamic (0, 0, 0, 0, 0);
	}

	public void UpdateSelfAligningTorque (float intensity)
	{
		// Only the first slot of UpdateFBBDynamic carries the intensity; the lateral and shock
		// inputs are zeroed on each call.
		_forceFeedbackService.UpdateFBBDynamic (intensity, 0, 0, 0, 0);
	}

	public void LockGearbox (bool isLocked)
	{
		_forceFeedbackService.SetGearboxLocked (isLocked);
	}

	public void LockSteering (bool isLocked)
	{
		_forceFeedbackService.SetFBBLock (isLocked);
	}

	public void RumbleBrakePedal (float intensity)
	{
		_forceFeedbackService.SetBrakeVibration (intensity);
	}

	public void UpdateFBBWheel (float leftPressure, float rightPressure, float wheelType)
	{
		_forceFeedbackService.UpdateFBBWheel (leftPressure, rightPressure, wheelType);
	}

	public void UpdateRoad (float friction, float rugosity)
	{
		_forceFeedbackService.UpdateRoad (friction, rugosity);
	}

	public void SetWheelVibration (float intensity)
	{
		_forceFeedbackService.SetWheelVibration (intensity);
	}

	public void UpdateFBBDynamic (float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
	{
		_forceFeedbackService.UpdateFBBDynamic (speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
	}

    private void StartPlatform(Action<bool> startedAction)
    {
        _platformService.StartPlatform(startedAction,platformMode);
    }

    public void SetPlatformState(int value)
    {
        // Any mode other than 1 leaves the platform untouched, including the state 0 sent on exit
        // and on Dispose.
        if (platformMode == 1)
        {
            _platformService.SetPlatformState(value);
        }

    }

    public void PlatformToInitialPosition()
    {
        _platformService.ToInitialPosition();
    }

    public void SetPlatformAcceleration(Vector3 acceleration)
    {
        _platformService.UpdateAcceleration(acceleration);
    }

    /// <summary>
    /// Only x (pitch) and z (roll) of the rotation are used, and y is ignored.
    /// </summary>
    public void SetPlatformRotation(Vector3 normalizedRotation)
    {
        float pitch = normalizedRotation.x;
        float roll = normalizedRotation.z;

        // The interface takes (roll, pitch) in that order.
        _platformService.UpdatePitch(roll, pitch);
    }

    public void RumbleOnSmoothTerrain(float intensity)
    {
        PlayRumble(RumbleType.SmoothTerrain, intensity);
    }
    public void RumbleOnRoughTerrain(float intensity)
    {
        PlayRumble(RumbleType.RoughTerrain, intensity);
    }

    public void RumbleOnStallSituation()
    {
        _platformService.PlayRumble(RumbleType.StallEffect, 1f);
        PlayRumble(RumbleType.StallEffect, 0f);
    }

    public void RumbleOnIgnitionSituation(float intensity)
    {
        PlayRumble(RumbleType.IgnitionEffect, intensity);
    }

    public void StopRumbling()
    {
        // The brake pedal vibration is zeroed too, so stopping rumble silences both devices.
        _platformService.StopRumble();
        RumbleBrakePedal(0f);
    }

    private void PlayRumble(RumbleType type, float intensity)
    {
        // Zero or negative intensity stops all rumble instead of playing. Example:
        // RumbleOnRoughTerrain(0) also clears the brake vibration.
        if (intensity <= 0f)
        {
            StopRumbling();
            return;
        }

        _platformService.PlayRumble(type, intensity);
    }
    
    #region Babel methods

    public void WriteValue(BabelSignal signal, float value)
    {
        if (_babelExists)
            BabelInput.SetButtonValue(signal, value);
    }

    public void WriteValue(BabelSignal signal, string value)
    {
        if (_babelExists)
            BabelInput.SetValueChar(signal, value);
    }

    public void WriteValue(string signal, float value)
    {
        if (_babelExists)
            BabelInput.SetButtonValue(signal, value);
    }

    public bool ChangeBabelModuleParameter(int paramIndex, int paramValue)
    {
        // Returns false when Babel is absent rather than calling into it.
        if (BabelInput.Exists() == false)
            return false;

        return BabelInput.SetModuleParameter(paramIndex, paramValue);
    }

    public bool ReloadBabelConfig(string babelConfigName)
    {
        return BabelInput.ReloadBabelConfig(babelConfigName);
    }

    public void CloseBabelAndReloadConfig(string babelConfigName, int touchScreenindex = -1)
    {
        if (BabelInput.Exists() == false)
            return;

        // Only a non-empty name with Babel active triggers the close and reload; otherwise the
        // call does nothing.
        if (!string.IsNullOrEmpty(babelConfigName) && BabelInput.IsActive())
        {
            BabelInput.CloseBabel();
            Debug.Log("Closing Babel - Time: " + Time.realtimeSinceStartup);
            // The reload runs as a coroutine so it can wait after closing. Unity runs it only
            // while this component's GameObject is active.
            StartCoroutine(BabelReloadAsync(babelConfigName, touchScreenindex));
        }
    }

    private System.Collections.IEnumerator BabelReloadAsync(string babelconfigFile, int touchscreenIndex)
    {
        // A real-time wait is unaffected by Time.timeScale, so the one-second pause holds even
        // when the simulation is paused.
        yield return new WaitForSecondsRealtime(1);
        bool reloaded = BabelInput.ReloadBabelConfig(babelconfigFile);
        if (reloaded)
        {
            Debug.Log("BabelConfig Reloaded -- Restarting Babel - Time: " + Time.realtimeSinceStartup);
            // A negative index, such as the default -1, skips the change; otherwise module
            // parameter 0 is set to the index.
            if (touchscreenIndex >= 0)
            {
                Debug.Log("Changing babel parameter 0 value " + touchscreenIndex);
                ChangeBabelModuleParameter(0, touchscreenIndex);
            }
        }
        else
            Debug.Log("Babel Error. Config file can't be reloaded");
    }

    public void StartingSession()
    {
        WriteValue(BabelSignal.Reset, 0);
    }

    private void LoadingBabelSessionParameters()
    {
        // Each value is routed by its runtime type: strings as text, and bools as 1 or 0. Any
        // other value must be a boxed float, because the unboxing cast throws for other boxed
        // types such as int.
        foreach (System.Collections.Generic.KeyValuePair<BabelSignal, object> st in _contextService.VariablesToBabel)
        {
            if (st.Value != null)
            {
                if (st.Value is string)
                    WriteValue(st.Key, st.Value.ToString());
                else if (st.Value is bool)
                {
                    WriteValue(st.Key, ((((bool)st.Value) == true) ? 1 : 0));
                }
                else if (st.Value != null)
                {
                    WriteValue(st.Key, (float)st.Value);
                }
            }
        }
    }

    public void OnResetBabel()
    {
        // Login and end of simulation write 1 to Reset, while session start writes 0.
        WriteValue(BabelSignal.Reset, 1f);
    }

    private void OnExitSimulation()
    {
        // Matches the teardown in Dispose, but the workflow subscriptions stay in place.
        PlatformToInitialPosition();
        StopRumbling();
        SetPlatformState(0);
    }

    public float ReadValue(string signal)
    {
        return BabelInput.GetRawValue(signal);
    }

    #endregion

    #endregion
}
