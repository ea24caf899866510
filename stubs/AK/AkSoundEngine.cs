// Stand-in for the Wwise sound engine (AkSoundEngine and its component and callback types): no sound bank is loaded, every call is refused quietly.
using UnityEngine;

public enum AKRESULT { AK_NotImplemented = 0, AK_Success = 1, AK_Fail = 2, AK_PartialSuccess = 3, AK_NotCompatible = 4, AK_IDNotFound = 15 }

public enum AkCallbackType { AK_EndOfEvent = 0x1, AK_Marker = 0x4, AK_Duration = 0x8, AK_MusicSyncBeat = 0x100, AK_EndOfDynamicSequenceItem = 0x2 }

public class AkCallbackInfo { }

public static class AkCallbackManager
{
    public delegate void EventCallback(object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info);
}

public class AkGameObj : MonoBehaviour { }
public class AkAudioListener : MonoBehaviour { }

public static class AkSoundEngine
{
    public static AKRESULT PostTrigger(uint triggerId, GameObject gameObject) => AKRESULT.AK_Fail;
    public static AKRESULT SetState(uint stateGroup, uint state) => AKRESULT.AK_Fail;
    public static AKRESULT SetSwitch(uint switchGroup, uint switchState, GameObject gameObject) => AKRESULT.AK_Fail;
    public static AKRESULT SetRTPCValue(uint rtpcId, float value) => AKRESULT.AK_Fail;
    public static AKRESULT SetRTPCValue(uint rtpcId, float value, GameObject gameObject) => AKRESULT.AK_Fail;
}
