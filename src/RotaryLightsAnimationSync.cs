using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Mirrors the "Rotate" bool of the vehicle's rotating-light animator from the authority client onto
/// the other clients, so the rotary lights turn on every copy of the vehicle.
/// </summary>
public class RotaryLightsAnimationSync : NetAuthorityBehaviour
{
    /// <summary>
    /// Found when the behaviour is added, inactive children included, so it is known even when the
    /// animator's object is hidden.
    /// </summary>
    [SerializeField] private Animator _rotaryLightAnimator;

    private bool status = false;

    private bool currentStatus = false;

    /// <summary>
    /// Set when a client joins so the unchanged state is still resent and the newcomer gets it.
    /// </summary>
    private bool forceSend = false;

    public Animator RotaryLightAnimator => _rotaryLightAnimator;

    protected override void NetStart()
    {
        base.NetStart();
        if (ObjectUtil.IsNull(_rotaryLightAnimator))
        {
            AddBehaviourToGameObject();
        }

        if (ObjectUtil.IsNotNull(netService))
        {
            netService.OnServerConnectedClient += OnServerConnectedClient;
        }
    }

    protected override void NetUpdate()
    {
        if (ObjectUtil.IsNull(_rotaryLightAnimator))
        {
            return;
        }

        currentStatus = _rotaryLightAnimator.GetBool(AnimatorUtils.ROTATIVE_LIGHT_ANIMATOR_BOOL);
        if (currentStatus != status || forceSend)
        {
            CmdSendRotate(currentStatus);
            status = currentStatus;
            forceSend = false;
        }
    }

    public override void OnNetworkDestroy()
    {
        if (ObjectUtil.IsNotNull(netService))
        {
            netService.OnServerConnectedClient -= OnServerConnectedClient;
        }
    }

    [Command(channel = 5)]
    private void CmdSendRotate(bool rotate)
    {
        RpcReceiveRotate(rotate);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveRotate(bool rotate)
    {
        // The authority drives its own animator and ignores the echo.
        if (hasAuthority || ObjectUtil.IsNull(_rotaryLightAnimator))
        {
            return;
        }

        _rotaryLightAnimator.logWarnings = false;
        _rotaryLightAnimator.SetBool(AnimatorUtils.ROTATIVE_LIGHT_ANIMATOR_BOOL, rotate);
    }

    private void OnServerConnectedClient(NetworkConnection conn)
    {
        forceSend = true;
    }

    /// <summary>
    /// Only vehicles with rotating-light containers and an animator to turn them get this sync.
    /// </summary>
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<SelectionRotatingLightContainerDescriptor>()) &&
               ObjectUtil.IsNotNull(GetComponentInChildren<Animator>(true));
    }

    protected override void AddBehaviourToGameObject()
    {
        _rotaryLightAnimator = GetComponentInChildren<Animator>(true);
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }
}
