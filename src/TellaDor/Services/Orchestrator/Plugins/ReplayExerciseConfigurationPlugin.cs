/*
 * Provides the exercise configuration and parameters in replay mode by reading them from a replay
 * file. Initialize takes the path from the ReplayFilePath context variable and has
 * ReplayFileManager read the exercise and keep the file open. It stores the configuration and
 * parameters and copies VEHICLE_TYPE into the VEHICLE_TYPE_SIM context variable. It then validates
 * the parameters and reports initialized.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TellaDor.HUD;
using TellaDor.Services.Replay;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class ReplayExerciseConfigurationPlugin : BaseOrchestratorPlugin, IExerciseConfigurationPlugin
    {
        [Inject] private IContextService context;
        [Inject] private ReplayFileManager replayFile;

        public IExerciseConfiguration ExerciseConfiguration { get; private set; }
        public Dictionary<string, string> ExerciseParams { get; private set; }


        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            DeserializeExercise();
            context.ValidateParameters(this.ExerciseParams);
            this.Initialized();
        }

        private string ReplayFileName()
        {
            string replayFileName = null;

            // A context error is reported through Failed but does not stop the method. The name
            // stays null, and File.Exists returns false for null, so execution ends in the file
            // error and the exception below.
            try
            {
                replayFileName = context.GetVariableValue<string>("ReplayFilePath");
            }
            catch (Exception e)
            {
                LogError(e.Message);
                Failed(Error.ContextError, e.Message);
            }

            if (!File.Exists(replayFileName))
            {
                Failed(Error.FileError, string.Format("File [{0}] not found", replayFileName));
                // Failed reports the error, and the throw also leaves Initialize, so Initialized
                // is never called.
                throw new FileNotFoundException(string.Format("File [{0}] not found", replayFileName));
            }

            return replayFileName;
        }

        private void DeserializeExercise()
        {
            ReplayExercise replayExercise = default(ReplayExercise);
            string replayName = ReplayFileName();

            // A false result is treated like a missing file: the same error is reported and the
            // same exception is thrown.
            if (!replayFile.ReadExerciseConfigurationAndKeepOpen(replayName, out replayExercise))
            {
                Failed(Error.FileError, string.Format("File [{0}] not found", replayName));
                throw new FileNotFoundException(string.Format("File [{0}] not found", replayName));
            }

            ExerciseConfiguration = replayExercise.exerciseConfiguration;

            ExerciseParams = replayExercise.ExerciseParams;

            SetVariableValues();
        }

        private void SetVariableValues()
        {
            // Throws KeyNotFoundException when the replay parameters lack VEHICLE_TYPE.
            context.SetVariableValue<string>("VEHICLE_TYPE_SIM", ExerciseParams["VEHICLE_TYPE"], null);
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
