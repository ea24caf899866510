/*
 * Declares a global service that runs and stops coroutines yielding floats, each call keyed by an
 * owner object, and that can also invoke an action after a delay.
 */
using System.Collections.Generic;
using MovementEffects;

namespace TellaDor.Services
{
	public interface ICoroutineService : IGlobalService
	{
		void CallDelayed(float delay, System.Action action);

		IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine);
		IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine, Segment segment);
		float WaitUntilDone(object obj, IEnumerator<float> coroutine);
		void StopCoroutine(object obj, IEnumerator<float> coroutine);
		void StopAllCoroutines(object obj);
	}
}
