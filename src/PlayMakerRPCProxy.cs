/*
 * Sends a named event to every listed FSM; Reset, which the editor runs when the component is
 * added or reset, refills that list from this GameObject.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[AddComponentMenu("PlayMaker/Misc/RPC Proxy")]
public class PlayMakerRPCProxy : MonoBehaviour
{
    public PlayMakerFSM[] fsms;

    public void Reset()
    {
        fsms = GetComponents<PlayMakerFSM>();
    }

    public void ForwardEvent(string eventName)
    {
        foreach(var fsm in fsms) 
        {
            fsm.SendEvent(eventName);
        }
    }
}
