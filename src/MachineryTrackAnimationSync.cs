/*
 * Replays the left and right track animators of a machine on clients without authority. On the
 * authority side, NetUpdate samples every layer's current state hash and normalized time on each
 * track and sends one Command per layer. The server relays each one as a ClientRpc. Receiving
 * clients freeze their animators and jump them to that exact state and time, so their playback
 * follows the sampled frames instead of running locally.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MachineryTrackAnimationSync : NetAuthorityBehaviour
{
    [SerializeField] private TracksDescriptor _trackDescriptor;
    /// <summary>
    /// Scratch fields overwritten on each sample; only the latest layer's state stays in them.
    /// </summary>
    private AnimatorStateInfo _leftAnimatorStateInfo;
    private AnimatorStateInfo _rightAnimatorStateInfo;
    private Animator _leftAnimator, _rightAnimator;

    protected override void NetUpdate()
    {
        // Sends one network message per layer, so a track with 3 layers costs 3 Commands on every
        // update.
        for (var i = 0; i < _trackDescriptor.leftTrack.layerCount; i++)
        {
            _leftAnimatorStateInfo = _trackDescriptor.leftTrack.GetCurrentAnimatorStateInfo(i);
            CmdBroadcastSetTracksAnimator(true, i, _leftAnimatorStateInfo.shortNameHash, _leftAnimatorStateInfo.normalizedTime);
        }

        for (var i = 0; i < _trackDescriptor.rightTrack.layerCount; i++)
        {
            _rightAnimatorStateInfo = _trackDescriptor.rightTrack.GetCurrentAnimatorStateInfo(i);
            CmdBroadcastSetTracksAnimator(false, i, _rightAnimatorStateInfo.shortNameHash,
                _rightAnimatorStateInfo.normalizedTime);
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<TracksDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        _trackDescriptor = GetComponent<TracksDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 8;
    }

    [Command(channel = 5)]
    protected virtual void CmdBroadcastSetTracksAnimator(bool left, int layer, int stateNameHash, float normalizedTime)
    {
        RpcSetTrackAnimator(left, layer, stateNameHash, normalizedTime);
    }

    [ClientRpc(channel = 5)]
    protected virtual void RpcSetTrackAnimator(bool left, int layer, int stateNameHash, float normalizedTime)
    {
        // The authority's animators are the source of the data, so they must not be overwritten by
        // their own echo.
        if (hasAuthority) return;
        SetLocalAnimator(left, layer, stateNameHash, normalizedTime);
    }

    protected override void NetStart()
    {
        // The receive path reads these cached references, so they are null until NetStart has run.
        _rightAnimator = _trackDescriptor.rightTrack;
        _leftAnimator = _trackDescriptor.leftTrack;
    }

    private void SetLocalAnimator(bool left, int layer, int stateNameHash, float normalizedTime)
    {
        if (left)
        {
            _leftAnimator.logWarnings = false;
            // With speed 0 the animator does not advance on its own between messages, so the pose
            // holds at the received normalizedTime until the next one arrives.
            _leftAnimator.speed = 0;
            _leftAnimator.Play(stateNameHash, layer, normalizedTime);
        }
        else
        {
            _rightAnimator.logWarnings = false;
            _rightAnimator.speed = 0;
            _rightAnimator.Play(stateNameHash, layer, normalizedTime);
        }
    }
}
