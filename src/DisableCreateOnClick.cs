using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;
using TellaDor.Services;
/// <summary>
/// This Script will be attached to the background panel to disable creation of 
/// items when an item setup panel is enabled.
/// </summary>
public class DisableCreateOnClick : MonoBehaviour, IPointerClickHandler
{
    [Inject]
    ITrainingManagerEditorSceneService tmSceneService;   

    public void OnPointerClick(PointerEventData eventData)
    {
        tmSceneService.EnableCreateOnClick(false);
    }

}
