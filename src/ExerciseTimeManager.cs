/*
 * Keeps exercise time on both ends of a networked session. On the simulation side it reads
 * SESSION_TIME, starts a local clock and answers each SESSIONTIME_REQUEST with GetTime. On the
 * instructor side it sends SESSIONTIME_REQUEST every 0.1 s until the first SESSIONTIME_RESPONSE.
 * It then rebases its clock on the server's value at each response and starts the timeout check
 * once. A defined time of zero means the exercise has no limit and GetTime counts up.
 * FinalizeExercise unregisters the handlers and resets state so InitializeExercise can run again.
 */
using TellaDor.Services;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using TellaDor.Services.Network.Messages;
using Zenject;

public class ExerciseTimeManager : TimeManager
{
	[Inject]
	private INetworkMessageService _networkMessageService;
	[Inject]
	private INetworkService _networkService;

	public event Action OnExerciseCompleted;

	public bool IsInfinite { get; private set; }

	/// <summary>
	/// Handle from the client handler registration, kept so FinalizeExercise can unregister that
	/// same handler.
	/// </summary>
	private NetworkMessageID networkMessageId;

	private Coroutine _requestTimeCoroutine;

	private Coroutine _timeOutCoroutine;

	public void InitializeExercise()
	{
        // float.Parse uses the current culture and throws if the value is not a number.
        _definedTime = float.Parse(_contextService.OriginalExerciseParameteres["SESSION_TIME"]);
		
        Debug.Log("ExerciseTimeManager.InitializeExercise().ExerciseTime: " + _definedTime.ToString());
		Debug.Log("ExerciseTimeManager.InitializeExercise().isPI: " + _simModes.IsInstructorMode().ToString());

        // Must follow the parse, since it reads _definedTime.
        SetInfiniteTime();

        if (!_simModes.IsInstructorMode())
        {
			_networkMessageService.RegisterServerMessageHandler(NetMessageType.SESSIONTIME_REQUEST, OnSessionTimeRequest);

            _initialTime = Time.unscaledTime;
            _initialized = true;

			// An exercise with no limit never starts the timeout check, so OnExerciseCompleted is
			// not raised on this path.
			if (IsInfinite)
				return;

            StartCoroutine(CheckTimeOut());
        }
        else
        {
			Debug.Log("JALTALORTimeManager.OnClientConnected() esperando por el tiempo de sesión");
			networkMessageId = _networkMessageService.RegisterClientMessageHandler<FloatNetMessage>(NetMessageType.SESSIONTIME_RESPONSE, OnSessionTimeResponse);
			_initialized = true;
			// The reference is kept so OnSessionTimeResponse can stop the polling once the server
			// answers.
			_requestTimeCoroutine = StartCoroutine(ExerciseSessionTime());
		}
    }

	private void SetInfiniteTime()
	{
		// Only an exact zero means no limit; a SESSION_TIME of 0.5 still gives a countdown.
		IsInfinite = _definedTime.Equals(0);
	}

	protected override IEnumerator CheckTimeOut()
	{
        WaitForSeconds waitForSeconds = new WaitForSeconds(1);
		// Checks once per second, so the event can lag the true end by up to a second. With 60 s
		// defined, the check near 61 s sees a negative value and fires.
		while (GetTime() >= 0)
		{
            yield return waitForSeconds;
		}

		if (ObjectUtil.IsNotNull(OnExerciseCompleted))
		{
			OnExerciseCompleted();
		}
	}

	IEnumerator ExerciseSessionTime()
	{
		// Requests go out ten times a second until the first response stops this loop.
		WaitForSeconds waitTime = new WaitForSeconds(0.1f);
		while (true)
		{
			_networkMessageService.ClientSendMessageToServer(NetMessageType.SESSIONTIME_REQUEST);
			yield return waitTime;
		}
	}

	public float GetTime()
	{
		if (IsInfinite)
			return GetCurrentTime();
		else
			return GetRemainingTime();
	}

	public override float GetCurrentTime()
	{
        if (_simModes.IsInstructorMode())
        {
            if (!_initialized) return 0;

            // _currentTime is the server's time at the last response. If the server sent 42 and 3
            // s have passed since then, this returns 45.
            return _currentTime + (Time.unscaledTime - _initialTime);
        }
        else
        {
            if (!_initialized) return 0;

            return (Time.unscaledTime - _initialTime);
        }
	}

	protected override float GetRemainingTime()
	{
        if (_simModes.IsInstructorMode())
        {
            if (!_initialized) return 0;

            // Counts down from the server's last reported value. If it sent 30 and 5 s have
            // passed, this returns 25.
            return _currentTime - (Time.unscaledTime - _initialTime);
        }
        else
        {
            if (!_initialized) return 0;

            return _definedTime - (Time.unscaledTime - _initialTime);
        }
	}

	private void OnSessionTimeRequest(NetworkMessage netMsg)
	{
		// Sends the reply to all clients, not only the one that asked, so every instructor resyncs
		// on any request.
		_networkMessageService.ServerSendMessageToAll(NetMessageType.SESSIONTIME_RESPONSE, new FloatNetMessage(GetTime()));
	}

	private void OnSessionTimeResponse(BaseNetMessage netMsg)
	{
        // Stops the polling on the first response; later responses still resync the clock below.
        StopCoroutine(_requestTimeCoroutine);

        // Relies on the response being a FloatNetMessage; any other type makes this null and the
        // next use throws.
        FloatNetMessage parsedMessage = netMsg as FloatNetMessage;

		
        // Rebasing here makes the time getters add only the time elapsed since this response to
        // the server's value.
        _initialTime = Time.unscaledTime;
        _currentTime = parsedMessage.value;

		// The timeout check is started at most once, however many responses arrive, until
		// FinalizeExercise clears the field.
		if (IsInfinite || _timeOutCoroutine != null)
			return;

		_timeOutCoroutine = StartCoroutine(CheckTimeOut());
    }

    public void FinalizeExercise()
    {
		// Removes the handler that matches the mode InitializeExercise registered: the client
		// handler for instructors and the server handler for simulation.
		if (_simModes.IsInstructorMode() && ObjectUtil.IsNotNull(_networkMessageService))
			_networkMessageService.UnRegisterClientMessageHandler(networkMessageId);
        else if (_simModes.IsSimulationMode() && ObjectUtil.IsNotNull(_networkMessageService))
            _networkMessageService.UnRegisterServerMessageHandler(NetMessageType.SESSIONTIME_REQUEST);

        StopAllCoroutines();
        // Clearing the handle lets the next exercise start a new timeout check on its first
        // response.
        _timeOutCoroutine = null;
        _definedTime = 0;
        _initialized = false;
    }
}
