// Stand-in for the Wwise sound engine (AkSoundEngine and its component, callback and aux send types): it plays nothing; it keeps the states, switches, game parameter values and aux sends it is given, and the events playing on each object (an id each, until stopped).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum AKRESULT { AK_Success = 1, AK_Fail = 2, AK_IDNotFound = 15 }

public enum AkCallbackType { AK_EndOfEvent = 0x1 }

public class AkCallbackInfo { }

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}

public class AkGameObj : MonoBehaviour { }
public class AkAudioListener : MonoBehaviour { }

public class AkAuxSendArray
{
    internal readonly Dictionary<uint, float> Sends = new Dictionary<uint, float>();

    public void Add(uint in_AuxBusID, float in_fValue) { Sends[in_AuxBusID] = in_fValue; }
}

public static class AkSoundEngine
{
    static readonly Dictionary<(string, GameObject), float> rtpcs = new Dictionary<(string, GameObject), float>();
    static readonly Dictionary<string, string> states = new Dictionary<string, string>();
    static readonly Dictionary<(string, GameObject), string> switches = new Dictionary<(string, GameObject), string>();
    static readonly Dictionary<GameObject, Dictionary<uint, float>> auxSends = new Dictionary<GameObject, Dictionary<uint, float>>();
    static uint lastPlayingId;
    static bool suspended;

    public static AKRESULT PostTrigger(uint triggerId, GameObject gameObject) => AKRESULT.AK_Fail;
    public static AKRESULT SetState(uint stateGroup, uint state) => AKRESULT.AK_Fail;
    public static AKRESULT SetSwitch(uint switchGroup, uint switchState, GameObject gameObject) => AKRESULT.AK_Fail;
    public static AKRESULT SetRTPCValue(uint rtpcId, float value) => AKRESULT.AK_Fail;
    public static AKRESULT SetRTPCValue(uint rtpcId, float value, GameObject gameObject) => AKRESULT.AK_Fail;

    static readonly Dictionary<uint, (uint eventId, GameObject gameObject)> playing = new Dictionary<uint, (uint, GameObject)>();

    // The playing id of the event (0 would be a refusal).
    public static uint PostEvent(string in_pszEventName, GameObject in_gameObjectID) { playing[++lastPlayingId] = (GetIDFromString(in_pszEventName), in_gameObjectID); return lastPlayingId; }
    public static void StopPlayingID(uint in_playingID) { playing.Remove(in_playingID); }
    public static void StopAll() { playing.Clear(); }
    public static uint GetEventIDFromPlayingID(uint in_playingID) => playing.TryGetValue(in_playingID, out var p) ? p.eventId : 0;

    // The ids of the events playing on the object: as many as io_ruNumIDs allows (0 asks only for the count).
    public static AKRESULT GetPlayingIDsFromGameObject(GameObject in_GameObjId, ref uint io_ruNumIDs, uint[] out_aPlayingIDList)
    {
        uint[] ids = playing.Where(p => p.Value.gameObject == in_GameObjId).Select(p => p.Key).ToArray();
        if (io_ruNumIDs == 0) { io_ruNumIDs = (uint)ids.Length; return AKRESULT.AK_Success; }
        io_ruNumIDs = (uint)System.Math.Min(io_ruNumIDs, ids.Length);
        System.Array.Copy(ids, out_aPlayingIDList, io_ruNumIDs);
        return AKRESULT.AK_Success;
    }
    public static AKRESULT SetState(string in_pszStateGroup, string in_pszState) { states[in_pszStateGroup] = in_pszState; return AKRESULT.AK_Success; }
    public static AKRESULT SetSwitch(string in_pszSwitchGroup, string in_pszSwitchState, GameObject in_gameObjectID) { switches[(in_pszSwitchGroup, in_gameObjectID)] = in_pszSwitchState; return AKRESULT.AK_Success; }
    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value) { return SetRTPCValue(in_pszRtpcName, in_value, null); }
    public static AKRESULT SetRTPCValue(string in_pszRtpcName, float in_value, GameObject in_gameObjectID) { rtpcs[(in_pszRtpcName, in_gameObjectID)] = in_value; return AKRESULT.AK_Success; }
    public static AKRESULT SetGameObjectAuxSendValues(GameObject in_gameObjectID, AkAuxSendArray in_AuxSendValues, uint in_uNumSendValues) { auxSends[in_gameObjectID] = new Dictionary<uint, float>(in_AuxSendValues.Sends); return AKRESULT.AK_Success; }
    public static AKRESULT Suspend(bool in_bRenderAnyway) { suspended = true; return AKRESULT.AK_Success; }
    public static AKRESULT WakeupFromSuspend() { suspended = false; return AKRESULT.AK_Success; }

    // The value set on the object, else the global one.
    public static AKRESULT GetRTPCValue(string in_pszRtpcName, GameObject in_gameObjectID, uint in_playingID, out float out_rValue, ref int io_rValueType)
    {
        return rtpcs.TryGetValue((in_pszRtpcName, in_gameObjectID), out out_rValue) || rtpcs.TryGetValue((in_pszRtpcName, null), out out_rValue) ? AKRESULT.AK_Success : AKRESULT.AK_IDNotFound;
    }

    // Wwise's id of a name: the 32-bit FNV-1 hash of the lower-case name.
    public static uint GetIDFromString(string in_pszString)
    {
        uint hash = 2166136261;
        foreach (char c in in_pszString.ToLowerInvariant()) hash = (hash * 16777619) ^ (byte)c;
        return hash;
    }
}
