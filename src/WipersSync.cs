using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the wiper animation of a vehicle with a <see cref="VehicleWipersDescriptor"/> from the
/// authority client onto the other clients: speed, current state and its normalized time on the
/// "Wipers" layer, which is switched on where the wipers are shown.
/// </summary>
public class WipersSync : NetAuthorityBehaviour
{
    [SerializeField] private VehicleWipersDescriptor _descriptor;

    /// <summary>
    /// The snapshot sent over the network.
    /// </summary>
    public struct WiperStatus
    {
        public float speed;
        public float normalizedTime;
        public int stateNameHash;
    }

    private Animator WiperAnimator => ObjectUtil.IsNull(_descriptor) ? null : _descriptor.WiperAnimator;

    protected override void NetStart()
    {
        if (ObjectUtil.IsNull(_descriptor))
        {
            AddBehaviourToGameObject();
        }
    }

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(WiperAnimator))
        {
            return;
        }

        // Sent every tick: the normalized time moves on constantly while the wipers run.
        CmdSendWiper(CurrentStatus(WiperAnimator));
    }

    private static WiperStatus CurrentStatus(Animator animator)
    {
        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(WipersLayer(animator));
        return new WiperStatus
        {
            speed = animator.speed,
            normalizedTime = state.normalizedTime,
            stateNameHash = state.shortNameHash
        };
    }

    /// <summary>
    /// The wipers run on their own layer; an animator without it plays them on the base layer.
    /// </summary>
    private static int WipersLayer(Animator animator)
    {
        int layer = animator.GetLayerIndex(AnimatorUtils.WIPERS_ANIMATOR_LAYER);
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
        if (hasAuthority || ObjectUtil.IsNull(WiperAnimator))
        {
            return;
        }

        ApplyStatus(WiperAnimator, status);
    }

    private static void ApplyStatus(Animator animator, WiperStatus status)
    {
        animator.InitAnimatorWithoutWarnings();
        int layer = WipersLayer(animator);
        // The wiper manager turns the layer on when the wipers first run; receivers have no
        // manager, so it is turned on here.
        if (layer > 0)
        {
            animator.SetLayerWeight(layer, 1f);
        }
        // The sender's speed keeps the local animator moving between two updates.
        animator.speed = status.speed;
        animator.Play(status.stateNameHash, layer, status.normalizedTime);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<VehicleWipersDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptor = GetComponent<VehicleWipersDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 6;
    }
}
