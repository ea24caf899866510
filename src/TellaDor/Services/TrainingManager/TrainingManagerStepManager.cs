/*
 * Finds every subclass of BaseTrainingManagerStep by reflection and creates one instance of each.
 * Only the steps whose ShouldAddStep accepts the exercise are kept; they are sorted by GetOrder,
 * injected and initialized. Unity's Update and the scene finalize call are then forwarded to each
 * kept step. The MonoBehaviour stays disabled from Awake until Init has run, so Update never runs
 * before the step table exists.
 */
using System.Collections.Generic;
using System.Linq;
using TrainingManager;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// Init creates steps with Activator.CreateInstance, so each subclass needs a public
    /// parameterless constructor.
    /// </summary>
    public abstract class BaseTrainingManagerStep
    {
        public virtual int GetOrder()
        {
            return 0;
        }

        [Inject]
        DiContainer injectContainer;
         
        public abstract bool ShouldAddStep(IExerciseConfiguration exerciseConfiguration);
        public virtual void InitializeInScene(IExerciseConfiguration exerciseConfiguration) { }
        public virtual void Update() { }
        public virtual void FinalizeInScene() { }
    }

    public class TrainingManagerStepManager : MonoBehaviour, ITrainingManagerStepManager
    {
        [Inject]
        DiContainer container;

        [SerializeField]
        RouteCreator.RouteCreatorManager routeCreatorManager;

        Dictionary<System.Type, BaseTrainingManagerStep> steps;
        [SerializeField]
        TMLogSimPallets logSimPallets;

        public TMLogSimPallets LogSimPallets
        {
            get
            {
                return logSimPallets;
            }
        }


        public void Awake()
        {
            enabled = false;
        }
        public void Init(IExerciseConfiguration exerciseConfiguration)
        {
            steps = MojoSharp.Utils.ReflectionUtils.GetSubTypesOfType(typeof(BaseTrainingManagerStep))
                   .Select(type => System.Activator.CreateInstance(type) as BaseTrainingManagerStep)
                   .Where(step => step.ShouldAddStep(exerciseConfiguration))
                   .OrderBy(step => step.GetOrder())
                   .ToDictionary(obj => obj.GetType(), obj => obj);

            // Every step is injected before any is initialized, so InitializeInScene can rely on
            // its injected fields.
            foreach (BaseTrainingManagerStep step in steps.Values)
            {
                container.Inject(step);
            }
            foreach (BaseTrainingManagerStep step in steps.Values)
            {
                step.InitializeInScene(exerciseConfiguration);
            }
            enabled = true;
        }

        public void Update()
        {
            foreach (BaseTrainingManagerStep step in steps.Values)
            {
                step.Update();
            }
        }

        public void FinalizeInScene()
        {
            foreach (BaseTrainingManagerStep step in steps.Values)
            {
                step.FinalizeInScene();
            }
        }

        /// <summary>
        /// Lookup matches the exact type only. Asking for a base type returns null, as does asking
        /// for a step that ShouldAddStep left out.
        /// </summary>
        public T GetStep<T>() where T : BaseTrainingManagerStep
        {
            BaseTrainingManagerStep step = null;
            if (steps.TryGetValue(typeof(T), out step))
            {
                return step as T;
            }
            return null;
        }
    }
}
