/*
 * Lists the editor global service's locutions as rows under LocutionsContainer and lets each row
 * delete its locution by alias. The list is built when Zenject injects the service and rebuilt
 * after each deletion. Opening or closing the dialog also turns the input maps off or on.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Zenject;

public class LocutionsController : PanelController
{
    public GameObject LocutionPrefab;
    public Transform LocutionsContainer;
    public GameObject LocutionsDialogInstance;

    [Inject]
    void Construct(ITrainingManagerEditorGlobalService tmGlobalService)
    {
        // The as cast yields null if the injected service is not a
        // TrainingManagerEditorGlobalService.
        _tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
        RefreshLocutions();
    }

    private void Dispose()
    {

    }

    public void OpenLocutionsDialog()
    {
        LocutionsDialogInstance.SetActive(true);
        SetInputMapsEnabled(false);
    }
    public void CloseLocutionsDialog()
    {
        LocutionsDialogInstance.SetActive(false);
        SetInputMapsEnabled(true);
    }

    public void RefreshLocutions()
    {
        if (LocutionsContainer.childCount > 0)
        {
            TransformUtils.DestroyAllChildrens(LocutionsContainer);
        }

        foreach (var loc in _tmGlobalService.GetLocutions())
        {
            GameObject locObject = Instantiate(LocutionPrefab);
            locObject.name = loc.Alias;
            // Expects the prefab's first two children to hold the alias and text labels and the
            // third to be the delete button.
            locObject.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = loc.Alias;
            locObject.transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text = loc.Text;
            // Each loop iteration captures its own loc, so every button deletes the alias shown in
            // its own row.
            locObject.transform.GetChild(2).GetComponent<UnityEngine.UI.Button>().onClick.AddListener(
                () => DestroyLocution(loc.Alias)
            );
            locObject.transform.SetParent(LocutionsContainer);
        }
    }

    private void DestroyLocution(string alias)
    {
        _tmGlobalService.DeleteLocution(alias);
        RefreshLocutions();
    }
}
