/*
 * Training manager step that creates one scene object per exercise trigger from the trigger
 * prefab. It sizes the object's BoxCollider, loads the trigger's scripts, sets up its halo and
 * registers it with TmService.
 */
using MojoSharp.SmartObjects;
using TellaDor;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;

public class TriggerTMStep : BaseTrainingManagerStep
{
    [Inject] private IGameObjectCreationService goCreationService;

    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
	{
        CreateTriggers(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }

    private void CreateTriggers(IExerciseConfiguration exerciseConfiguration)
    {
        foreach (TMTrigger trigger in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Triggers)
        {
            var go = goCreationService.Create(TmService.Prefabs.TriggerPrefab);

            go.name = trigger.Name;
            go.transform.position = trigger.Position;
            go.transform.eulerAngles = trigger.Angle;
            // The prefab must carry a BoxCollider and a SmartObject that is a SmartTrigger. The
            // collider and the halo both use trigger.Size.
            go.GetComponent<BoxCollider>().size = trigger.Size;

            SmartObject smartGo = go.GetComponent<SmartObject>();

            LoadScripts(smartGo, trigger.Scripts, null);
            (smartGo as SmartTrigger).SetHalo(trigger.HaloType, trigger.Size, UnityEngine.Vector3.zero, trigger.Visible);
            TmService.AddSmartObject(smartGo);
            // Activation comes last, after scripts and registration, so a disabled trigger still
            // exists and is known to TmService while inactive.
            go.SetActive(trigger.Enabled);
        }
    }

    
}
