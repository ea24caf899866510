using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using UnityEngine.UI;
using TMPro;
using TellaDor.Services;

/// <summary>
/// It is in charge of the cursor's icon.
/// </summary>
public class CursorController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
  #region Attributes

  /// <summary> Icon to appear when the pointer enters. </summary>
  public Texture2D OnPointerEnterSprite;

  /// <summary> Icon to appear when the pointer exits. </summary>
  public Texture2D OnPointerExitSprite;
  
  /// <summary> Point used to create the icon when a pointer enter event occurs. </summary>
  public Vector2 OnEnterHotspot = new Vector2(15f, 5f);
  
  /// <summary> Point used to create the icon. </summary>
  public Vector2 defaultHotspot = new Vector2(7f, 7f);

  /// <summary>The image shown by the loading cursor</summary>
  public Texture2D loadingImage;

  /// <summary>
  /// Canvas the loading cursor is drawn on; passed to it at creation.
  /// </summary>
  public Canvas canvas;

  private TrainingManager.UI.LoadingCursor loadingCursor;

  #endregion
  
  #region MonoBehaviour

  public void OnPointerEnter(PointerEventData eventData)
  {
    // The hotspot is the pixel within the texture that acts as the click point.
    Cursor.SetCursor(OnPointerEnterSprite, OnEnterHotspot, CursorMode.Auto);
  }
  
  /// <summary>
  /// Creates a loading cursor and starts its loading animation.
  /// </summary>
  public void loading(){
    // A new GameObject is made on every call, and loadingCursor keeps only the latest one, which
    // loaded() then stops.
    var go = new GameObject("Cursor", new System.Type[]{ typeof(RectTransform)});
    loadingCursor = go.AddComponent<TrainingManager.UI.LoadingCursor>();
    loadingCursor.initialize(loadingImage, canvas);
    loadingCursor.startLoading();
  }

  /// <summary>
  /// Must follow loading(); otherwise loadingCursor is null.
  /// </summary>
  public void loaded(){
    loadingCursor.loaded();
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    Cursor.SetCursor(OnPointerExitSprite, defaultHotspot, CursorMode.Auto);
  }

  #endregion
}
