using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the wiper animation of a vehicle with a <see cref="WiperDescriptor"/> from the authority
/// client onto the other clients: speed, current state and its normalized time on the "Wipers"
/// layer.
/// </summary>
public class VehicleWiperSync : NetAuthorityBehaviour
{
    [SerializeField] private Animator _animator;

    /// <summary>
    /// The snapshot sent over the network.
    /// </summary>
    public struct WiperStatus
    {
        public float speed;
        public float normalizedTime;
        public int stateNameHash;
    }

    protected override void NetStart()
    {
        if (ObjectUtil.IsNull(_animator))
        {
            AddBehaviourToGameObject();
        }
    }

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(_animator))
        {
            return;
        }

        // Sent every tick: the normalized time moves on constantly while the wipers run.
        CmdSendWiper(CurrentStatus());
    }

    private WiperStatus CurrentStatus()
    {
        AnimatorStateInfo state = _animator.GetCurrentAnimatorStateInfo(WipersLayer());
        return new WiperStatus
        {
            speed = _animator.speed,
            normalizedTime = state.normalizedTime,
            stateNameHash = state.shortNameHash
        };
    }

    /// <summary>
    /// The wipers run on their own layer; an animator without it plays them on the base layer.
    /// </summary>
    private int WipersLayer()
    {
        int layer = _animator.GetLayerIndex(AnimatorUtils.WIPERS_ANIMATOR_LAYER);
        return layer < 0 ? 0 : layer;
    }

    [Command(channel = 5)]
    private void CmdSendWiper(WiperStatus status)
    {
        RpcReceiveWiper(status);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveWiper(WiperStatus status)
    {
        // The authority animates its own wipers and ignores the echo.
        if (hasAuthority || ObjectUtil.IsNull(_animator))
        {
            return;
        }

        ApplyStatus(status);
    }

    private void ApplyStatus(WiperStatus status)
    {
        _animator.logWarnings = false;
        // The sender's speed keeps the local animator moving between two updates.
        _animator.speed = status.speed;
        _animator.Play(status.stateNameHash, WipersLayer(), status.normalizedTime);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<WiperDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        WiperDescriptor descriptor = GetComponent<WiperDescriptor>();
        _animator = ObjectUtil.IsNotNull(descriptor) && ObjectUtil.IsNotNull(descriptor.WiperAnimator)
            ? descriptor.WiperAnimator
            : GetComponent<Animator>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 6;
    }
}
