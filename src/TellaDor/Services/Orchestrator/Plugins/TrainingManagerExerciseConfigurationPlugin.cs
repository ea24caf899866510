/*
 * Supplies the training-manager exercise configuration and parameters from the context service's
 * current configuration and original parameters. It validates the parameters, and when the
 * configuration is null it fails with a configuration error instead of reporting initialized.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class TrainingManagerExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin
    {
        [Inject] IContextService context;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParams { get; private set; }

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            this.ExerciseConfiguration = context.CurrentExerciseConfiguration;

            this.ExerciseParams = context.OriginalExerciseParameteres;

            context.ValidateParameters(ExerciseParams);

            if (ObjectUtil.IsNull(this.ExerciseConfiguration))
            {
                Failed(Error.ConfigError, "Configuration is Null");
                return;
            }

            this.Initialized();
        }

        public override void Dispose()
        {
            // After disposal, plugins that still read these properties see null instead of the old
            // configuration.
            this.ExerciseConfiguration = null;
            this.ExerciseParams = null;
            this.Disposed();
        }
    }
}
