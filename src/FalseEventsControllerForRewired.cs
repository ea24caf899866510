/*
 * Lets code raise Rewired actions without hardware. ThrowsAction records an action id as active,
 * and on the next input update GetInputsFromHardware presses the button element that the player's
 * custom-controller map binds to that action. It then marks every recorded action inactive. An
 * action therefore reads as pressed for one update, and because its id stays recorded, it is
 * written as released on each later update until thrown again. Initialize must run before updates
 * so that the action-to-element table exists.
 */
using Rewired;
using TellaDor.Services;
using System.Collections.Generic;
using System.Linq;
using Zenject;

public class FalseEventsControllerForRewired : CustomControllerForRewired {

    [Inject]
    private IInputService inputService;

    private readonly Dictionary<int, bool> currentStatus = new Dictionary<int, bool>();
    private Dictionary<int, int> actionIdToButtonElementIdDict;

    private CustomController FalseEventsCustomController {
        get {
            return rewiredController;
        }
    }

    public bool ExistCustomController() {
        return ObjectUtil.IsNotNull(FalseEventsCustomController);
    }

    public override void Initialize() {
        base.Initialize();
        InitMap();
    }

    private void InitMap() {
        if (ObjectUtil.IsNull(FalseEventsCustomController)) {
            return;
        }
        ControllerMap map = GetMap(FalseEventsCustomController);
        actionIdToButtonElementIdDict = CreateActionIdToButtonElementIdDict(map);
    }

    private ControllerMap GetMap(CustomController controller) {
        return ReInput.players.GetPlayer(GetPlayerName()).controllers.maps.GetAllMaps(ControllerType.Custom).FirstOrDefault(
            map => map.controllerId == controller.id
            );
    }

    /// <summary>
    /// Keys are action ids and values are element identifier ids taken from the map's button maps.
    /// If several button maps share an action id, the last one iterated wins.
    /// </summary>
    private Dictionary<int, int> CreateActionIdToButtonElementIdDict(ControllerMap map) {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        foreach (ActionElementMap elementMap in map.ButtonMaps) {
            dict[elementMap.actionId] = elementMap.elementIdentifierId;
        }
        return dict;
    }

    public void ThrowsAction(int actionId) {
        currentStatus[actionId] = true;
    }

    public override void Dispose() {
        base.Dispose();
        currentStatus.Clear();
    }

    public override void GetInputsFromHardware() {
        foreach (KeyValuePair<int, bool> action in currentStatus) {
            int actionId = action.Key;
            bool isActive = action.Value;
            // An action id with no button in the controller map is skipped here.
            int elementId;
            if (!actionIdToButtonElementIdDict.TryGetValue(actionId, out elementId)) {
                continue;
            }
            FalseEventsCustomController.SetButtonValueById(elementId, isActive);
        }
        // Resetting after the loop, not inside it, leaves the dictionary unchanged while it is
        // being enumerated.
        CollectionUtils.SetValueToAll(currentStatus, false);
    }

    public override string GetControllerName() {
        return "FalseEvents";
    }
}
