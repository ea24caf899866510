/*
 * Base for timers measured from _initialTime with Time.unscaledTime, so changing Time.timeScale
 * does not slow them. Subclasses set _definedTime, _initialTime and _initialized and supply the
 * timeout check.
 */
using UnityEngine;
using System.Collections;
using System;
using Zenject;

public abstract class TimeManager : MonoBehaviour
{
	[Inject]
    protected TellaDor.Services.IContextService _contextService;
	[Inject]
    protected TellaDor.SimulatorModes.ISimulatorModes _simModes;

	protected bool _initialized;

	protected float _initialTime;
	protected float _currentTime, _definedTime;

	protected abstract IEnumerator CheckTimeOut();

    public virtual float GetCurrentTime()
	{
        // Returns 0 until a subclass has marked the timer initialised.
        if (!_initialized) return 0;

		return Time.unscaledTime - _initialTime;
	}

	protected virtual float GetRemainingTime()
	{
		if (!_initialized) return 0;

		return (_definedTime - (Time.unscaledTime - _initialTime));
	}

	public string GetFormattedCurrentTime()
    {
        // Reads the clock directly rather than through GetCurrentTime, so subclass overrides do
        // not change it. Only minutes and seconds are shown: 3725 s (1 h 2 min 5 s) prints
        // "02:05".
        var t = TimeSpan.FromSeconds(_initialized ? Time.unscaledTime - _initialTime : 0f);
        return string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
    }
}
