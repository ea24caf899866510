using System;
using System.Collections;
using UnityEngine;

public static class AnimatorUtils
{
    public const string ROTATIVE_LIGHT_ANIMATOR_LAYER = "RotativeLight";
    public const string WIPERS_ANIMATOR_LAYER = "Wipers";
	public const string ROTATIVE_LIGHT_ANIMATOR_BOOL = "Rotate";
	public const string WIPERS_ANIMATOR_BOOL = "Animate";
	
    /// <summary>
    /// Waits one frame, then until the bool id is set or layer 0 has passed the first 1% of its
    /// current loop. Then it reports that state's length in seconds.
    /// </summary>
    public static IEnumerator CalculateIntervalTime(Animator animator, string id, Action<float> CallBack) {

        yield return null;

        while (!animator.GetBool(id) && Mathf.Repeat(animator.GetCurrentAnimatorStateInfo(0).normalizedTime, 1f) <= 0.01) {
            yield return null;
        }

        // The animator may have been destroyed while waiting.
        if (ObjectUtil.IsNotNull(animator) && ObjectUtil.IsNotNull(CallBack)) {
            CallBack(animator.GetCurrentAnimatorStateInfo(0).length); 
        }

    }
	
	public static float ObtainTime(Animator animator) {
		return animator.GetCurrentAnimatorStateInfo(0).length;
	}
	
	public static float ObtainNormalizedTime(Animator animator) {
		return animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
	}

    /// <summary>
    /// Enables the animator and silences its warnings; a null animator is ignored.
    /// </summary>
    public static void InitAnimatorWithoutWarnings(this Animator animator) {
        if (ObjectUtil.IsNull(animator)) {
            return;
        }

        animator.enabled = true;
        animator.logWarnings = false;
    }

}
