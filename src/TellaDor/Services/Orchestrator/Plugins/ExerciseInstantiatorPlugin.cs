/*
 * Builds the exercise object from the ExerciseFSM prefab resource through the Zenject container,
 * so the new object receives injection. It then calls InjectFsmActions on the object's FsmInjector
 * before reporting the step initialized. Dispose destroys that object if it exists and clears the
 * field.
 */
using TellaDor.HUD;
using Zenject;
using UnityEngine;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class ExerciseInstantiatorPlugin : BaseOrchestratorPlugin, IExerciseInstantiatorPlugin
    {
        [Inject] IExerciseConfigurationPlugin _exercieConfigurationPlugin;
        [Inject] DiContainer _container;
        private const string DefaultFsmName = "ExerciseFSM";
        private GameObject exerciseFsmGameObject;

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            exerciseFsmGameObject = _container.InstantiatePrefabResource(DefaultFsmName);
            // An ExerciseFSM prefab without an FsmInjector makes GetComponent return null, and
            // this call then throws before Initialized is reached.
            exerciseFsmGameObject.GetComponent<FsmInjector>().InjectFsmActions();
            
            Initialized();
        }

        public override void Dispose()
        {
            if (exerciseFsmGameObject != null)
            {
                GameObject.Destroy(exerciseFsmGameObject);
            }

            exerciseFsmGameObject = null;

            Disposed();
        }
    }
}
