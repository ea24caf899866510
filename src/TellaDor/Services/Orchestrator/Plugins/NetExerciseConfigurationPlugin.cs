/*
 * Fetches the exercise configuration over the network and reports the plugin initialized only when
 * the reply arrives. If the client is not yet connected, the request waits for the connection
 * event. On arrival the template is swapped for the matching entry in the global template
 * database. The vehicle type parameter is then published to the context service, and the
 * parameters are validated there.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class NetExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin
    {
        [Inject] IContextService context;
        [Inject] INetworkService netService;
        [Inject] INetworkMessageService networkMessageService;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }

        public Dictionary<string, string> ExerciseParams { get; private set; }

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            if (netService.IsConnected())
            {
                // Passing null marks a direct call, so the handler knows there is no event
                // subscription to remove.
                RequestExerciseConfiguration(null);
            }
            else
            {
                netService.OnClientConnected += RequestExerciseConfiguration;                
            }
        }

        /// <summary>
        /// A non-null connection means the call came from OnClientConnected. Unsubscribing there
        /// stops later reconnections from sending the request again.
        /// </summary>
        private void RequestExerciseConfiguration(NetworkConnection conn)
        {
            if (conn.IsNotNull())
            {
                netService.OnClientConnected -= RequestExerciseConfiguration;
            }

            networkMessageService.RequestExerciseConfiguration(OnConfigurationReceived);
        }


        void OnConfigurationReceived(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParams)
        {
            SaveConfiguration(exerciseConfiguration, exerciseParams);
            Initialized();
        }

        void SaveConfiguration(IExerciseConfiguration exerciseConfiguration, Dictionary<string, string> exerciseParams)
        {
            ExerciseConfiguration = exerciseConfiguration;
            ExerciseParams = exerciseParams;

            // A template whose Id is in the database is replaced by the database instance. In any
            // other case, including a null template, the first entry the database enumerates is
            // used instead.
            if (ExerciseExists(exerciseConfiguration))
            {
                ExerciseConfiguration.ExerciseTemplate = globalConfiguration.ExerciseTemplatesDB[exerciseConfiguration.ExerciseTemplate.Id];
            }
            else
            {
                exerciseConfiguration.ExerciseTemplate = globalConfiguration.ExerciseTemplatesDB.First().Value;
            }
            // The parameters must contain a VEHICLE_TYPE entry, because the Dictionary indexer
            // throws KeyNotFoundException when the key is missing.
            context.SetVariableValue("VEHICLE_TYPE_SIM", ExerciseParams["VEHICLE_TYPE"]);
            context.ValidateParameters(ExerciseParams);
        }

        private bool ExerciseExists(IExerciseConfiguration exerciseConfiguration)
        {
            return exerciseConfiguration != null && exerciseConfiguration.ExerciseTemplate != null &&
                    globalConfiguration.ExerciseTemplatesDB.ContainsKey(exerciseConfiguration.ExerciseTemplate.Id);
        }

        public override void Dispose()
        {
            ExerciseConfiguration = null;
            ExerciseParams = null;
            Disposed();
        }
    }
}
