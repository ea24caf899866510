/*
 * Supplies the exercise configuration and parameters from the optional bindings with ids
 * testConfiguration and testParameters. It then validates the parameters through the context
 * service and reports initialized.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class SceneExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin
    {
        /// <summary>
        /// InjectOptional leaves these null when nothing is bound. Unlike the simulation variant, a
        /// null configuration does not stop this step.
        /// </summary>
        [InjectOptional(Id = "testConfiguration")] private IExerciseConfiguration inyectedExerciseConfiguration;

        [InjectOptional(Id = "testParameters")]
        private Dictionary<string, string> testParameters;

        [Inject] IContextService context;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParams { get; private set; }

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            this.ExerciseConfiguration = inyectedExerciseConfiguration;
            this.ExerciseParams = testParameters;
            context.ValidateParameters(this.ExerciseParams);
            this.Initialized();
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
