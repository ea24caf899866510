/*
 * Counts down a session length read from configuration, in simulation mode only, and raises
 * OnSessionTimeCompleted once the remaining time drops below zero. FinalizeSession stops the
 * countdown and resets the state.
 */
using TellaDor.Services;
using System;
using System.Collections;
using UnityEngine;
using Zenject;

public class SessionTimeManager : TimeManager
{
	[Inject]
    private TellaDor.Configuration.IConfiguration _configuration;
	public event Action OnSessionTimeCompleted;
	public void InitializeSession()
	{
		// In other modes the method returns before _initialized is set, so GetTime keeps returning
		// 0.
		if (!_simModes.IsSimulationMode()) return;

        // int.Parse accepts only whole seconds: "90" works, while "90.5" or a missing value
        // throws.
        _definedTime = int.Parse(_configuration.GetValue("Configuration_SessionTime"));
		
		Debug.Log("SessionTimeManager.InitializeSession().SessionTime: " + _definedTime.ToString());

		_initialTime = Time.unscaledTime;
		_initialized = true;
		
        StartCoroutine(CheckTimeOut());
    }

	protected override IEnumerator CheckTimeOut()
	{
        WaitForSeconds waitForSeconds = new WaitForSeconds(1);
        // Checks once per second: with 300 s, the event fires at the first check after the
        // remaining time turns negative, up to a second late.
        while (GetRemainingTime() >= 0)
        {
            yield return waitForSeconds;
        }

        if (ObjectUtil.IsNotNull(OnSessionTimeCompleted))
        {
            OnSessionTimeCompleted();
        }
    }

    public void FinalizeSession()
	{
		// Stopping the check here means OnSessionTimeCompleted cannot fire after finalisation.
		StopAllCoroutines();
		_definedTime = 0;
		_initialized = false;
	}

	public float GetTime()
	{
		return GetRemainingTime();
	}

	protected override float GetRemainingTime()
	{
		if (!_initialized) return 0;

		return (_definedTime - (Time.unscaledTime - _initialTime));
	}
}
