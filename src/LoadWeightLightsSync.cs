/*
 * Mirrors a three-lamp load-weight indicator from the authority client to the other clients. On
 * the authority side, NetUpdate reads which lamp GameObject is active and sends it as a Lights
 * value through a Command. The server relays that value as a ClientRpc, and each non-authority
 * client switches its own lamps to match. Both directions use the descriptor that is looked up
 * once when the behaviour is added.
 */
using UnityEngine;
using UnityEngine.Networking;

public class LoadWeightLightsSync : NetAuthorityBehaviour
{
    /// <summary>
    /// Filled from the same GameObject in AddBehaviourToGameObject. Both reading and writing lamp
    /// state go through this descriptor.
    /// </summary>
    [SerializeField] private LoadweightSystemDescriptor _descriptor;

    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<LoadweightSystemDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        _descriptor = GetComponent<LoadweightSystemDescriptor>();
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 8;
    }

    [Command(channel = 5)]
    protected virtual void CmdBroadcastSetLoadweightLight(LoadweightSystemHandler.Lights light)
    {
        RpcSetLoadweightLight(light);
    }

    [ClientRpc(channel = 5)]
    protected virtual void RpcSetLoadweightLight(LoadweightSystemHandler.Lights light)
    {
        // The authority client already shows the true lamp state, so it ignores its own value when
        // the server relays it back.
        if (hasAuthority) return;
        SetLoadweightLight(light);
    }

    protected override void NetUpdate()
    {
        CmdBroadcastSetLoadweightLight(GetLoadweightLight());
    }

    private LoadweightSystemHandler.Lights GetLoadweightLight()
    {
        // Only the authority reports real lamp state; any other caller gets none.
        if (!hasAuthority) return LoadweightSystemHandler.Lights.none;

        // The lamps are checked in green, yellow, red order, so if two are lit at once the first
        // in that order wins. For example, green and red both active gives green.
        if (_descriptor.GreenLight.activeSelf) return LoadweightSystemHandler.Lights.green;
        if (_descriptor.YellowLight.activeSelf) return LoadweightSystemHandler.Lights.yellow;
        if (_descriptor.RedLight.activeSelf) return LoadweightSystemHandler.Lights.red;

        return LoadweightSystemHandler.Lights.none;
    }

    private void SetLoadweightLight(LoadweightSystemHandler.Lights light)
    {
        // Each case lights at most one lamp and turns the other two off. A value matching no case
        // leaves the lamps unchanged.
        switch (light)
        {
            case LoadweightSystemHandler.Lights.none:
                _descriptor.GreenLight.SetActive(false);
                _descriptor.YellowLight.SetActive(false);
                _descriptor.RedLight.SetActive(false);
                break;
            case LoadweightSystemHandler.Lights.green:
                _descriptor.GreenLight.SetActive(true);
                _descriptor.YellowLight.SetActive(false);
                _descriptor.RedLight.SetActive(false);
                break;
            case LoadweightSystemHandler.Lights.yellow:
                _descriptor.GreenLight.SetActive(false);
                _descriptor.YellowLight.SetActive(true);
                _descriptor.RedLight.SetActive(false);
                break;
            case LoadweightSystemHandler.Lights.red:
                _descriptor.GreenLight.SetActive(false);
                _descriptor.YellowLight.SetActive(false);
                _descriptor.RedLight.SetActive(true);
                break;
        }
    }
}
