/*
 * Captures environment configuration changes from the environment service and writes each one as a
 * ReplayEnvironmentData entry. WriteDefaultData queues the current configuration, and every
 * OnEnvConfiguration event queues another. HasToRecord stays true while the queue is non-empty,
 * and each DoRecord writes exactly one queued preset, oldest first. Changes that arrive between
 * two recordings are therefore written on successive recording calls, not merged.
 */
using System.Collections.Generic;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayEnvironmentRecorder : ReplayBaseRecorder
    {
        [Inject] private IEnvironmentService environmentService;

        /// <summary>
        /// This is a first-in, first-out queue, so presets reach the stream in the order the
        /// service reported them.
        /// </summary>
        private Queue<ReplayEnvironmentData> presetsToSave = new Queue<ReplayEnvironmentData>();
        ReplayEnvironmentData data;
        
        public override RecorderID ID
        {
            get { return RecorderID.ENVIRONMENT; }
        }

        protected override void WriteDefaultData()
        {
            // The starting configuration goes into the queue rather than the header, so it becomes
            // the first timeline entry.
            data = new ReplayEnvironmentData(environmentService.EnvironmentConfig);
            presetsToSave.Enqueue(data);
        }
        
        protected override void Init()
        {
            environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
        }

        protected override void Dispose()
        {
            environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration;
        }

        protected override void DoRecord()
        {
            // Only one preset is written per call. A burst of three changes needs three recording
            // calls to drain.
            presetsToSave.Dequeue().Write(Writer);
        }

        protected override bool HasToRecord()
        {
            return presetsToSave.Count > 0;
        }

        public override bool ShouldAddRecorder()
        {
            // The recorder is skipped when the object has no ReplayServicesDescriptor or when the
            // injected service is a DebugEnvironmentService.
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>()) && !(environmentService is DebugEnvironmentService);
        }

        private void OnEnvironmentConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            var preset = new ReplayEnvironmentData(environmentConfiguration);
            presetsToSave.Enqueue(preset);
            data = preset;
        }
    }
}
