/*
 * Gives the editor's add menu its actions for placing new scene items at the panel's own position.
 * Spawn points, triggers and pallets are each wrapped in a CreateItemCommand built from the scene
 * service's prefab and run through that service's Execute. After that, the panel is hidden and the
 * input maps are turned back on. Free routes and lines are handed straight to the scene service,
 * which starts their creation mode. The injected services are cast to their concrete editor types,
 * and the canvas is bound to the editor camera when injection happens.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;

/// <summary>
/// Controller in charge of controlling the Add (+) button. It handles the creation of new game objects in the scene.
/// </summary>
public class AddItemController : PanelController
{
  [SerializeField] private GameObject assetButton;
  public GameObject AssetButton{
    get{
      return assetButton;
    }
  }

  [SerializeField] private GameObject logSimAssetButton;
  public GameObject LogSimAssetButton{
    get{
      return logSimAssetButton;
    }
  }

  [SerializeField] private GameObject palletButton;
  public GameObject PalletButton{
    get{
      return palletButton;
    }
  }

  TrainingManagerEditorCameraService _tmCameraService;
  TrainingManagerEditorSceneService _tmService;

  [Inject]
  void Construct(ITrainingManagerEditorGlobalService tmGlobalService, ITrainingManagerEditorSceneService tmService, IAWSCameraService tmCameraService)
  {
    // The casts give null if a different implementation is bound, so GetCamera on the next lines
    // needs the concrete editor camera service.
    _tmCameraService = tmCameraService as TrainingManagerEditorCameraService;
    _tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
    _tmService = tmService as TrainingManagerEditorSceneService;
    SetCanvasCamera(_tmCameraService.GetCamera());
  }

  /// <summary>
  /// Create a Spawn point object in the scene.
  /// </summary>
  public void CreateSpawnPoint(){

    // The item is made through a command passed to Execute instead of being instantiated here. The
    // panel's transform position is used as the spawn location.
    var newSpawnPointCommand = new CreateItemCommand(_tmService.SpawnPointPrefab, TMItemType.SpawnPoint, transform.position, _tmService);
    _tmService.Execute(newSpawnPointCommand);
    // Closing the panel and re-enabling input maps returns control to the scene once the item
    // exists. The other two item creators follow the same order.
    EnablePanelRecursively(false);
    SetInputMapsEnabled(true);
  }

  public void CreateTrigger(){
    var newTriggerCommand = new CreateItemCommand(_tmService.TriggerPrefab, TMItemType.Trigger, transform.position, _tmService);
    _tmService.Execute(newTriggerCommand);
    EnablePanelRecursively(false);
    SetInputMapsEnabled(true);
  }

  public void CreatePallet(){
    var newPalletCommand = new CreateItemCommand(_tmService.PalletPrefab, TMItemType.Pallet, transform.position, _tmService);
    _tmService.Execute(newPalletCommand);
    EnablePanelRecursively(false);
    SetInputMapsEnabled(true);
  }

  /// <summary>
  /// Starts creation mode for a free route. 
  /// </summary>
  public void CreateFreeRoute()
  {
    // Unlike the three item creators, this and CreateLine leave the panel and input maps untouched
    // and only pass the start position on.
    _tmService.CreateFreeRoute(transform.position);
  }
  
  /// <summary>
  /// Starts line creation. 
  /// </summary>
  public void CreateLine()
  {
    _tmService.CreateLine(transform.position);
  }
}
