using System.Collections.Generic;
using System.Linq;
using Rewired;
using TellaDor.Services;
using UnityEngine;
using Zenject;

/// <summary>
/// Class mapping the different inputs with their values.
/// Could enable or disable different maps and layouts at runtime.
/// </summary>
public class InputMapSystem : MonoBehaviour, IInputMapService, IInitializable
{
  [Inject(Id = "InputPlayerName")]
  private string inputPlayerName;

  Player player;
  /// <summary>
  /// Starts as "default"; SetLayoutEnabled switches keyboard maps away from this name on the first
  /// change.
  /// </summary>
  string currentLayout = "default";
  ControllerType KeyboardController = ControllerType.Keyboard;
  ControllerType mouseController = ControllerType.Mouse;

  public void Initialize()
  {
    // Initialize must run before any other member, since every method reads player.
    player = ReInput.players.GetPlayer(inputPlayerName);
    SetPlayerStatus();
  }

  private void SetPlayerStatus()
  {
    // Only the injected player is marked as playing; every other Rewired player is switched off.
    foreach (var p in ReInput.players.AllPlayers)
    {
      p.isPlaying = player.name == p.name;
    }
  }

  /// <summary>
  /// Sets the layout enabled/disabled/
  /// </summary>
  /// <param name="layout">Layout.</param>
  public void SetLayoutEnabled(string layout)
  {
    // Setting the layout already active does nothing.
    if (currentLayout != layout)
    {
      var maps = player.controllers.maps.GetAllMaps();
      foreach (ControllerMap map in maps)
      {
        // Only keyboard maps have layouts switched here; other controller types keep their current
        // layout.
        if (map.controllerType == KeyboardController)
        {
          // The old layout is disabled before the new one is enabled, per category, so both are
          // never active together.
          player.controllers.maps.SetMapsEnabled(false, KeyboardController, map.categoryId, ReInput.mapping.GetKeyboardLayoutId(currentLayout));
          player.controllers.maps.SetMapsEnabled(true, KeyboardController, map.categoryId, ReInput.mapping.GetKeyboardLayoutId(layout));
        }
      }

      currentLayout = layout;
    }
  }

  /// <summary>
  /// Determines whether the specified player is playing.
  /// </summary>
  /// <returns><c>true</c> if the specified player is playing; otherwise, <c>false</c>.</returns>
  /// <param name="player">Player name.</param>
  public bool IsPlayerEnabled(string player)
  {
    return ReInput.players.GetPlayer(player).isPlaying;
  }

  /// <summary>
  /// Determines whether the specified layout is enabled.
  /// </summary>
  /// <returns><c>true</c> if the specified layout is enabled; otherwise, <c>false</c>.</returns>
  /// <param name="layout">Layout.</param>
  public bool IsLayoutEnabled(string layout)
  {
    return currentLayout == layout;
  }

  /// <summary>
  /// Gets all layouts.
  /// </summary>
  /// <returns>All the layouts.</returns>
  public string[] GetAllLayouts()
  {
    List<string> result = new List<string>();
    // Custom controller layouts come first, then keyboard layouts; a name present in both appears
    // once.
    foreach (InputLayout controller in ReInput.mapping.CustomControllerLayouts)
    {
      if (!result.Contains(controller.name))
      {
        result.Add(controller.name);
      }
    }

    foreach (InputLayout controller in ReInput.mapping.KeyboardLayouts)
    {
      if (!result.Contains(controller.name))
      {
        result.Add(controller.name);
      }
    }

    return result.ToArray();
  }

  /// <summary>
  /// Sees if it's the current Layout or  not
  /// </summary>
  /// <returns><c>true</c>, if the map belongs to the current layout, <c>false</c> otherwise.</returns>
  /// <param name="map">Map.</param>
  private bool IsCurrentLayout(ControllerMap map)
  {
    // A map counts as current if its layout id matches the current layout name as either a
    // keyboard or a custom controller layout.
    return ((ReInput.mapping.GetKeyboardLayoutId(currentLayout) == map.layoutId) || ReInput.mapping.GetCustomControllerLayoutId(currentLayout) == map.layoutId);
  }

  /// <summary>
  /// Enable or disable controller map.
  /// </summary>
  /// <param name="map">Map.</param>
  /// <param name="isEnable">If set to <c>true</c> is enable.</param>
  public void SetMapEnabled(string map, bool isEnable)
  {
    // Keyboard maps follow the current layout, while custom controller maps always use the
    // "default" layout.
    player.controllers.maps.SetMapsEnabled(isEnable, ControllerType.Keyboard, map, currentLayout);
    player.controllers.maps.SetMapsEnabled(isEnable, ControllerType.Custom, map, "default");
  }

  /// <summary>
  /// Determines whether the map is enabled.
  /// </summary>
  /// <returns><c>true</c> if map is enabled, <c>false</c> otherwise.</returns>
  /// <param name="mapName">Map name.</param>
  public bool IsMapEnabled(string mapName)
  {
    // Starts true, so a category with no maps in the current layout reports enabled.
    bool result = true;
    ControllerMap[] maps = player.controllers.maps.GetAllMapsInCategory(mapName);
    foreach (ControllerMap map in maps)
    {
      if (IsCurrentLayout(map))
      {
        // The category is enabled only if every current-layout map in it is enabled.
        result &= map.enabled;
      }
    }

    return result;
  }

  /// <summary>
  /// Enable or disable keyboard map.
  /// </summary>
  /// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
  public void SetKeyboardMapEnabled(bool isEnabled)
  {
    player.controllers.maps.SetAllMapsEnabled(isEnabled, KeyboardController);
  }

  /// <summary>
  /// Enable or disable mouse map.
  /// </summary>
  /// <param name="isEnabled">If set to <c>true</c> is enabled.</param>
  public void SetMouseMapEnabled(bool isEnabled)
  {
    player.controllers.maps.SetAllMapsEnabled(isEnabled, mouseController);
  }

  /// <summary>
  /// Gets the map of assigned.
  /// </summary>
  /// <returns>The map of assigned.</returns>
  public string[] GetAllAssignedMaps()
  {
    List<string> assignedMaps = new List<string>();
    var maps = player.controllers.maps.GetAllMaps();
    foreach (var map in maps)
    {
      // The map's category id is looked up against category ids; maps with no matching category
      // are left out.
      var mapId = map.categoryId;
      var category = ReInput.mapping.MapCategories.FirstOrDefault((mapIter) => mapIter.id == mapId);
      if (category != null)
        assignedMaps.Add(category.name);
    }

    return assignedMaps.ToArray();
  }
}
