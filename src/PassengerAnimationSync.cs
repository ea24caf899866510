/*
 * Mirrors a passenger animation controller's parameter changes from the authoritative instance to
 * the other clients. Bool and float change events from the controller are forwarded through a
 * server command that relays them as a client RPC, and non-authoritative copies apply them to
 * their own controller. Floats and bools share one message: a float value of -1 marks a bool
 * update, and a reset flag asks receivers to Rebind instead. In replay mode the handlers are
 * neither subscribed nor unsubscribed.
 */
using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using TellaDor.Services.Passengers;
using TellaDor.SimulatorModes;

public class PassengerAnimationSync : NetAuthorityBehaviour
{
    [Inject]
    private ISimulatorModes simulatorModes;

    [SerializeField]
    private PassengerAnimationController animationController;

    protected override void NetStart()
    {
        base.NetStart();

        if (ObjectUtil.IsNotNull(simulatorModes) && simulatorModes.IsReplayMode())
        {
            return;
        }

        // Removed again in OnNetworkDestroy behind the same replay check, so subscribing and
        // unsubscribing stay paired.
        animationController.OnBoolParameterChanged += HandleBoolParameterChanged;
        animationController.OnFloatParameterChanged += HandleFloatParameterChanged;
    }

    private void HandleFloatParameterChanged(PassengerAnimationController.PassengerParameter parameter, float value)
    {
        CmdSendParent(parameter, value, false, false);
    }

    private void HandleBoolParameterChanged(PassengerAnimationController.PassengerParameter parameter, bool value)
    {
        // The -1 float value tells RpcReceiveParent to apply boolValue instead of a float.
        CmdSendParent(parameter, -1f, value, false);
    }

    protected override void NetUpdate()
    {

    }

    protected override void DoOnEnable()
    {
        if (hasAuthority)
        {
            // With resetAnimator true, receivers only call Rebind, so the parameter and values
            // sent here are ignored.
            CmdSendParent(PassengerAnimationController.PassengerParameter.AscendingStairs, -1, false, true);
        }
    }

    private void OnDisable()
    {
        if (NetService.IsConnected())
        {
            CmdSendParent(PassengerAnimationController.PassengerParameter.AscendingStairs, -1, false, true);
        }
    }

    public override void OnNetworkDestroy()
    {
        if (ObjectUtil.IsNotNull(simulatorModes) && simulatorModes.IsReplayMode())
        {
            return;
        }

        animationController.OnBoolParameterChanged -= HandleBoolParameterChanged;
        animationController.OnFloatParameterChanged -= HandleFloatParameterChanged;
    }

    [Command(channel = 5)]
    private void CmdSendParent(PassengerAnimationController.PassengerParameter parameter, float value, bool boolValue, bool resetAnimator)
    {
        // The server relays to every client; the authoritative one drops its own copy in
        // RpcReceiveParent.
        RpcReceiveParent(parameter, value, boolValue, resetAnimator);
    }

    [ClientRpc(channel = 5)]
    private void RpcReceiveParent(PassengerAnimationController.PassengerParameter parameter, float value, bool boolValue, bool resetAnimator)
    {
        if (hasAuthority)
        {
            return;
        }

        // Checked in order: reset, then float, then bool. For example, (AscendingStairs, -1, true,
        // false) skips the reset and the float branch and calls SetBool(AscendingStairs, true).
        if (resetAnimator)
        {
            animationController.Rebind();
        }
        else if (value != -1f)
        {
            animationController.SetFloat(parameter, value);
        }
        else
        {
            animationController.SetBool(parameter, boolValue);
        }
    }

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<PassengerAnimationController>());
    }

    protected override void AddBehaviourToGameObject()
    {
        // Caches the controller that ShouldAddBehaviour required to exist.
        animationController = GetComponent<PassengerAnimationController>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;
    }
}
