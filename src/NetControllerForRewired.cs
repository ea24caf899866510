/*
 * Replays input events received over the network as button presses on a Rewired custom controller.
 * Initialize looks up the player's Custom map for this controller and indexes its button element
 * by action id. It then registers the PI_EVENT handlers now or when a host starts. ReceiveEvent
 * and GetInputsFromHardware share currentStatus: a message latches its action to true, and the
 * next update writes every entry to its button and then resets all entries to false.
 */
using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using UnityEngine.Networking;
using Zenject;

public class NetControllerForRewired : CustomControllerForRewired
{
    [Inject]
    private INetworkService netService;

    [Inject]
    private INetworkMessageService netMessageService;

    [Inject]
    private IInputService inputService;

    private CustomController NetCustomController
    {
        get { return rewiredController; }
    }
    /// <summary>
    /// Keys are action ids from received messages. The dictionary never removes entries, so each
    /// action seen once keeps being written every update, as false after its press.
    /// </summary>
    private readonly Dictionary<int, bool> currentStatus = new Dictionary<int, bool>();

    private Dictionary<int, int> actionIdToButtonElementIdDict;

    private NetworkMessageID networkMessageId;

    public override void Initialize()
    {
        base.Initialize();
        // Without a controller there is no map to build, and no network handlers are registered.
        if (NetCustomController == null)
            return;
        InitMap();
        SubscribeToNet();
    }


    private void SubscribeToNet()
    {
        netService.OnHostStarted += SubscribeMessages;
        netService.OnHostStopped += UnsubscribeMessages;
        // Registers at once when the service is already connected, so a connection made before
        // Initialize still gets handlers.
        if (netService.IsConnected())
            SubscribeMessages();
    }

    private void SubscribeMessages()
    {
        netMessageService.RegisterServerBroadcastOthers<PIEventNetMessage>(NetMessageType.PI_EVENT);
        // The returned id is kept because UnsubscribeMessages needs it to remove the client
        // handler.
        networkMessageId = netMessageService.RegisterClientMessageHandler<PIEventNetMessage>(NetMessageType.PI_EVENT, ReceiveEvent);
    }

    private void UnsubscribeMessages()
    {
        netMessageService.UnRegisterClientMessageHandler(networkMessageId);
        netMessageService.UnRegisterServerMessageHandler(NetMessageType.PI_EVENT);
    }

    private void InitMap()
    {
        var map = GetMap(NetCustomController);
        // With no matching map the dictionary is empty, so every received action is skipped in
        // GetInputsFromHardware.
        actionIdToButtonElementIdDict = map != null ? CreateActionIdToButtonElementIdDict(map) : new Dictionary<int, int>();
    }

    private ControllerMap GetMap(CustomController controller)
    {
        var playerActionMaps = ReInput.players.GetPlayer(GetPlayerName()).controllers.maps;
        // Picks the first Custom map whose controllerId equals this controller's id, or null if
        // there is none.
        return playerActionMaps.GetAllMaps(ControllerType.Custom).FirstOrDefault(map => map.controllerId == controller.id);


    }

    private Dictionary<int, int> CreateActionIdToButtonElementIdDict(ControllerMap map)
    {
        var dict = new Dictionary<int, int>();

        foreach (var buttonMap in map.ButtonMaps)
        {
            // If two button maps share an action id, the later one overwrites the earlier, so that
            // action drives only the last element.
            dict[buttonMap.actionId] = buttonMap.elementIdentifierId;
        }

        return dict;
    }

    private void ReceiveEvent(MessageBase netMsg)
    {
        var msg = netMsg as PIEventNetMessage;
        // Several messages for the same action before the next update collapse into one press.
        currentStatus[msg.actionId] = true;
    }

    public override void Dispose()
    {
        base.Dispose();
        currentStatus.Clear();
    }

    public override void GetInputsFromHardware()
    {
        // The Value is true for the update after a message arrives and false in every later
        // update. Writing false is what releases the button again.
        foreach (var kvp in currentStatus)
        {
            var actionId = kvp.Key;
            var value = kvp.Value;
            // Skips a received actionId that has no button in the map.
            int buttonElementIdByActionId;
            if (!actionIdToButtonElementIdDict.TryGetValue(actionId, out buttonElementIdByActionId))
                continue;
            NetCustomController.SetButtonValueById(buttonElementIdByActionId, value);
        }

        //clear values
        currentStatus.SetValueToAll(false);
    }

    public override string GetControllerName()
    {
        return "Net";
    }
}
