/*
 * Plays a start sound on entry and finishes the state when the audio service delivers the event's
 * callback. If a sound is already held on entry, it is stopped and the state finishes at once.
 * Leaving the state stops the sound and clears it.
 */
using HutongGames.PlayMaker;
using TellaDor.Services.Audio;
using System;


public class IgnitionPlaySoundStateAction : WwiseAudioStateActionBase
{
    public FsmString startAudioId;
    public FsmString endAudioId;
    public FsmBool IsTheEngineWorking;
    public FsmBool WasTheEngineWorking;

    PlayingAudioId _playing;

    public override void OnEnter()
    {
        if (_playing == null)
        {
            _playing = _globalAudioService.PlayEventWithCallback(startAudioId.Value, _model3D, HandlePlayEventCallback);
        }
        else
        {
            StopEvent(ref _playing);

            Finish();
        }
    }

    /// <summary>
    /// in_type is not checked, so any callback delivered for the event finishes the state.
    /// </summary>
    void HandlePlayEventCallback(System.Object in_cookie, AkCallbackType in_type, AkCallbackInfo in_info)
    {
        Finish();
    }

    public override void OnExit()
    {
        StopEvent(ref _playing);
    }
}
