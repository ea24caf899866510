/*
 * Holds one ordered list of plugin interface types per run mode. The orderings follow the plugins'
 * dependencies. The exercise configuration plugin comes before the scene loader, which reads its
 * parameters. Scene loading and vehicle assets come before scene injection and services, which
 * search the loaded scene.
 */
using System;
using System.Collections.Generic;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public static class OrchestratorPluginsConfigurations
    {
        /// <summary>
        /// This is the only list with all three network steps and the exercise instantiation; here
        /// the connection step precedes even the configuration.
        /// </summary>
        public static readonly List<Type> SimulationConfiguration = new List<Type>()
        {
            typeof(INetInitializeFirstStepPlugin),
            typeof(IExerciseConfigurationPlugin),
            typeof(IScenesLoaderPlugin),
            typeof(ILocalizedAssetsByVehiclePlugin),
            typeof(INetInitializeSecondStepPlugin),
            typeof(ISceneInjectPlugin),
            typeof(IServicesLoaderPlugin),
            typeof(INetInitializeThirdStepPlugin),
            typeof(IExerciseInstantiatorPlugin)
        };
        
        public static readonly List<Type> ReplayConfiguration = new List<Type>()
        {
            typeof(IExerciseConfigurationPlugin),
            typeof(IScenesLoaderPlugin),
            typeof(ILocalizedAssetsByVehiclePlugin),
            typeof(ISceneInjectPlugin),
            typeof(IServicesLoaderPlugin)
        };
        
        /// <summary>
        /// Differs from the replay list only by ITMLoaderPlugin, placed between scene injection and
        /// services.
        /// </summary>
        public static readonly List<Type> TrainingManagerConfiguration = new List<Type>()
        {
            typeof(IExerciseConfigurationPlugin),
            typeof(IScenesLoaderPlugin),
            typeof(ILocalizedAssetsByVehiclePlugin),
            typeof(ISceneInjectPlugin),
            typeof(ITMLoaderPlugin),
            typeof(IServicesLoaderPlugin)
        };
        
        /// <summary>
        /// Keeps only the third network step, after the services, without the connection and spawn
        /// steps.
        /// </summary>
        public static readonly List<Type> DebugConfiguration = new List<Type>()
        {
            typeof(IExerciseConfigurationPlugin),
            typeof(IScenesLoaderPlugin),
            typeof(ILocalizedAssetsByVehiclePlugin),
            typeof(ISceneInjectPlugin),
            typeof(IServicesLoaderPlugin),
            typeof(INetInitializeThirdStepPlugin),
        };
    }
}
