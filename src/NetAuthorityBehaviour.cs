/*
 * Base class for components that send state from the object's authority owner to the other peers
 * on a fixed timer. Start resolves the network service, then calls NetStart and then
 * RegisterMessages. Gaining authority, or being enabled while holding it, starts a coroutine that
 * calls NetUpdate every 1/sendRate seconds while connected, and asks the server to mark the
 * component authorized. Subclasses are attached through AddBehaviour, which keeps them only if
 * ShouldAddBehaviour passes and then runs AddBehaviourToGameObject and DefaultConfiguration in
 * that order.
 */
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

/// <summary>
///Abstract NetworkAuthority Behaviour - This class is responsible to distribute between server and clients. 
/// </summary>
public abstract class NetAuthorityBehaviour : NetworkBehaviour
{
    protected bool _initialized;
    
    [SyncVar] protected bool authorized;

    [Range(0, 40)] public int sendRate = 9;

    [Inject] protected INetworkService netService;

    [Command]
    private void CmdAuthorized(string type)
    {
        // This runs on the server; if the sent type name is not this component's, the component
        // with that name on the same object is flagged instead.
        var comp = this;
        if (!GetType().ToString().Equals(type))
            comp = GetComponent(type) as NetAuthorityBehaviour;
        comp.authorized = true;
    }
    
    protected INetworkService NetService => netService;

    protected abstract bool ShouldAddBehaviour();
    protected abstract void AddBehaviourToGameObject();
    protected abstract void DefaultConfiguration();

    public void Start()
    {
        if (ObjectUtil.IsNull(netService))
            netService = FindObjectOfType<SimNetworkManager>();
        NetStart();
        RegisterMessages();
        _initialized = true;
    }

    public override void OnStartAuthority()
    {
        if (!hasAuthority)
            return;
        base.OnStartAuthority();
        // A sendRate of 0 starts no timer, which also keeps SendRatePerSecond from dividing by
        // zero.
        if (sendRate > 0)
            StartCoroutine(UpdateIfConnected());
        CmdAuthorized(GetType().ToString());
    }

    public override void OnStopAuthority()
    {
        base.OnStopAuthority();
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        OnStartAuthority();
        DoOnEnable();
    }

    protected virtual void DoOnEnable()
    {
    }

    protected IEnumerator UpdateIfConnected()
    {
        // The interval is computed once, so a later change to sendRate has no effect until the
        // coroutine restarts; for example, sendRate 9 waits about 0.111 s and sendRate 1 waits 1
        // s.
        var sendRatePerSeconds = new WaitForSeconds(SendRatePerSecond());
        while (true)
        {
            if (ObjectUtil.IsNotNull(netService) && netService.IsConnected()) NetUpdate();
            yield return sendRatePerSeconds;
        }
    }

    private float SendRatePerSecond()
    {
        return 1f / sendRate;
    }

    protected bool WriteDirtyBit(NetworkWriter writer, bool initialState)
    {
        // This always marks the state as changed, so every serialization pass sends data;
        // ReadDirtyBit treats any nonzero value as changed.
        writer.WritePackedUInt32(1);
        return true;
    }

    protected bool ReadDirtyBit(NetworkReader reader, bool initialState)
    {
        if (reader.ReadPackedUInt32() == 0U) return false;
        return true;
    }

    protected virtual void RegisterMessages()
    {
    }

    protected virtual void NetStart()
    {
    }

    protected virtual void NetUpdate()
    {
    }

    public static T AddBehaviour<T>(GameObject go) where T : NetAuthorityBehaviour
    {
        // An existing component of type T is returned as it is, and the setup steps do not run
        // again.
        if (ObjectUtil.IsNotNull(go.GetComponent<T>())) return go.GetComponent<T>();
        var comp = go.AddComponent<T>();
        if (!comp.ShouldAddBehaviour())
            DestroyImmediate(comp, true);
        else
        {
            comp.AddBehaviourToGameObject();
            comp.DefaultConfiguration();
        }

        return comp;
    }

    public static void AddBehaviour(System.Type t, GameObject go)
    {
        // Unlike the generic overload, this adds a component even if one of that type is already
        // present; a type not derived from NetAuthorityBehaviour is added and then left as it is.
        var comp = go.AddComponent(t) as NetAuthorityBehaviour;
        if (comp == null) return;
        if (!comp.ShouldAddBehaviour())
        {
            DestroyImmediate(comp, true);
        }
        else
        {
            comp.AddBehaviourToGameObject();
            comp.DefaultConfiguration();
        }
    }

    protected bool IsHost()
    {
        return isServer && isClient;
    }
}
