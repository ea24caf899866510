/*
 * Runs float-yielding coroutines on a separate Timing component per owner object, so each owner's
 * coroutines can be stopped together by destroying that component. Every start, wait and stop call
 * goes through GetTiming to find or lazily create the owner's Timing, while CallDelayed uses the
 * shared static Timing instead.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using TellaDor.Services;

public class CoroutineService : MonoBehaviour, ICoroutineService
{
	public string ServiceName { get { return "Coroutine Service"; } }
	public bool IsServiceReady { get; private set; }

	public event ServiceReady OnServiceReady;
	public event ServiceInitializationFailed OnServiceFailed;

	/// <summary>
	/// Maps each owner object to the Timing component added to this GameObject for it; keys use the
	/// owner's default equality.
	/// </summary>
	private Dictionary<object,Timing> timings = new Dictionary<object,Timing>();

	public void GlobalInitialization()
	{
		DontDestroyOnLoad(Timing.Instance);

		IsServiceReady = true;
		OnServiceReady(this);
	}
	
	public void CallDelayed(float delay, System.Action action)
	{
		Timing.CallDelayed(delay, action);
	}
	
	public IEnumerator<float> StartCoroutine(object obj,IEnumerator<float> coroutine)
	{
		// Defaults to the Update segment.
		return this.StartCoroutine(obj, coroutine,Segment.Update);
	}
	
	public IEnumerator<float> StartCoroutine(object obj,IEnumerator<float> coroutine, Segment segment)
	{
		Timing t = this.GetTiming(obj);

		return t.RunCoroutineOnInstance(coroutine,segment);
	}
	
	public float WaitUntilDone(object obj,IEnumerator<float> coroutine)
	{		
		Timing t = this.GetTiming(obj);

		return Timing.WaitUntilDone(coroutine, true, t);
	}
	
	public void StopCoroutine(object obj,IEnumerator<float> coroutine)
	{
		Timing t = this.GetTiming(obj);

		t.KillCoroutineOnInstance(coroutine);
	}

	public void StopAllCoroutines(object obj)
	{

		Timing t = this.GetTiming(obj);
		// Removing the entry before destroying the component means the next call for this owner
		// adds a fresh Timing instead of returning the destroyed one.
		timings.Remove(obj);
		Destroy(t);
	}

	private Timing GetTiming(object obj)
	{
		// A call for an unknown owner adds a Timing component before using it, including
		// StopCoroutine and StopAllCoroutines.
		if (!timings.ContainsKey(obj))
			timings.Add(obj, this.gameObject.AddComponent<Timing>());
		return timings[obj];
	}
}
