/*
 * Supplies the simulation's exercise configuration and parameters straight from the context
 * service's current configuration and original parameters. It validates the parameters, and when
 * the configuration is null it fails with a configuration error instead of reporting initialized.
 */
using System.Collections.Generic;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class SimExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin
    {
        [Inject] IContextService context;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParams { get; private set; }

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            this.ExerciseConfiguration = context.CurrentExerciseConfiguration;

            this.ExerciseParams = context.OriginalExerciseParameteres;

            // Validation runs before the null check, so the parameters are validated even when the
            // step then fails.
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
            this.ExerciseConfiguration = null;
            this.ExerciseParams = null;
            this.Disposed();
        }
    }
}
