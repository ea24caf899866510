using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the sand cargo animation of every sand animator on the vehicle from the authority client
/// onto the other clients: the normalized time of its "Cargo" state.
/// </summary>
public class SandCargoAnimationSync : NetAuthorityBehaviour
{
    private const string CargoState = "Cargo";

    [SerializeField] private SandCargoDescriptor[] _descriptors = new SandCargoDescriptor[0];

    protected override void NetStart()
    {
        if (ObjectUtil.IsNull(_descriptors) || _descriptors.Length == 0)
        {
            AddBehaviourToGameObject();
        }
    }

    protected override void NetUpdate()
    {
        for (var i = 0; i < _descriptors.Length; i++)
        {
            CmdBroadcastSetCargo(i, CargoTime(_descriptors[i].SandAnimator));
        }
    }

    /// <summary>
    /// A missing or disabled animator, or one outside the "Cargo" state, counts as time 0.
    /// </summary>
    private static float CargoTime(Animator animator)
    {
        if (ObjectUtil.IsNull(animator) || !animator.enabled)
        {
            return 0f;
        }

        AnimatorStateInfo state = animator.GetCurrentAnimatorStateInfo(0);
        return state.IsName(CargoState) ? state.normalizedTime : 0f;
    }

    [Command(channel = 5)]
    private void CmdBroadcastSetCargo(int index, float normalizedTime)
    {
        RpcSetCargo(index, normalizedTime);
    }

    [ClientRpc(channel = 5)]
    private void RpcSetCargo(int index, float normalizedTime)
    {
        // The authority drives its own animators and ignores the echo.
        if (hasAuthority || index < 0 || index >= _descriptors.Length)
        {
            return;
        }

        Animator animator = _descriptors[index].SandAnimator;
        if (ObjectUtil.IsNull(animator))
        {
            return;
        }

        animator.InitAnimatorWithoutWarnings();
        // Speed zero keeps the received pose until the next update instead of running ahead.
        animator.speed = 0;
        animator.Play(CargoState, 0, normalizedTime);
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<SandCargoDescriptor>());
    }

    /// <summary>
    /// Indices follow the order of the descriptors on the object, the same on every client.
    /// </summary>
    protected override void AddBehaviourToGameObject()
    {
        _descriptors = GetComponents<SandCargoDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 8;
    }
}
