/*
 * A PlayMaker state action that, on entering its state, waits a frame, forces garbage collection
 * around unloading unused assets, waits another frame and then finishes the state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;
using TellaDor;

[ActionCategory("SMK Configuration")]
public class CleanUpAction : FsmStateAction
{
    public override void OnEnter()
    {
        base.OnEnter();
        StartCoroutine(CleanUp());
    }

    IEnumerator CleanUp()
    {
        yield return null;
        System.GC.Collect();
        yield return Resources.UnloadUnusedAssets();
        System.GC.Collect();
        yield return null;
        this.Finish();
    }
}
