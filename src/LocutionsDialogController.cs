/*
 * Lets a dialog store a locution, writing the typed alias and text into the exercise through the
 * global editor service.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;

public class LocutionsDialogController : MonoBehaviour {
    /// <summary>
    /// The same field is assigned again in Construct.
    /// </summary>
    [Zenject.Inject]
    ITrainingManagerEditorGlobalService _trainingManagerGlobalService;
    
    TrainingManagerEditorGlobalService _tmGlobal;

    /// <summary> Locution text. </summary>
    public InputField LocutionText;

    /// <summary> Locution alias. </summary>
    public InputField LocutionAlias;
    
    [Inject]
    void Construct(ITrainingManagerEditorGlobalService tmGlobalService)
    {
        _trainingManagerGlobalService = tmGlobalService;
        _tmGlobal = _trainingManagerGlobalService as TrainingManagerEditorGlobalService;
    }

    /// <summary> Storing a locution. </summary>
    public void StoreLocution()
    {
      // Adds or overwrites the locution under the alias. The goals panel passes true as the last
      // argument where this passes false.
      _tmGlobal.AddOrModifyExerciseLocution(LocutionAlias.text, LocutionText.text, false);
    }
}
