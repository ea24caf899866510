/*
 * Coroutine helpers: CoroutineResult<T> is a holder with a single public field that can be filled
 * through a shared reference, and CoroutineUtils wraps the MovementEffects Timing waits.
 */
using UnityEngine;
using MovementEffects;
using System.Runtime.CompilerServices;

namespace TellaDor.Services
{
    public class CoroutineResult<T>
    {
        public T result;

        public CoroutineResult()
        {
        }
    }

    public class CoroutineUtils
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float WaitForSeconds(float waitTime)
        {
            return Timing.WaitForSeconds(waitTime);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static float WaitForTheNextFrame()
        {
            // Returns a zero wait value rather than calling into Timing.
            return 0f;
        }
    }
}
