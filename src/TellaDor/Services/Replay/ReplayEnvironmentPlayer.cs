/*
 * Replays environment changes (daytime, weather, intensity, wind, and event modifiers) by pushing
 * each recorded ReplayEnvironmentData to the environment service. LoadData builds the timeline.
 * Play applies the preset at an index only when it differs from the last one applied, so a stretch
 * of frames sharing one preset costs a single set of service calls.
 */
using System.IO;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayEnvironmentPlayer : ReplayBasePlayer<ReplayEnvironmentData>
    {
        
        [Inject] private IEnvironmentService environmentService;
        
        /// <summary>
        /// This holds the last preset applied. It starts as the default instance created in
        /// LoadData, which Play compares against before the first real preset is applied.
        /// </summary>
        ReplayEnvironmentData previousReplayPreset;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            previousReplayPreset = new ReplayEnvironmentData();
            // Entries are read as a frame index followed by one preset, ending at -1. No header
            // block is read for this stream.
            for (int index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                // Every entry is built from the same default preset created above, and Read then
                // fills it from the stream.
                var config = new ReplayEnvironmentData(previousReplayPreset);
                config.Read(reader);
                RecordData.Add(index, config);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        public override void Play(int index)
        {
            ReplayEnvironmentData preset = RecordData.Get(index);
            
            if (ObjectUtil.IsNull(preset) || IsFrameEquals(preset))
            {
                return;
            }
            
            // Daytime and weather are applied through the same SetModifier call before intensity
            // and wind.
            environmentService.SetModifier(preset.Daytime);
            environmentService.SetModifier(preset.Weather);

            environmentService.SetIntensity(preset.Intensity);
            environmentService.SetWindIntensity(preset.IntensityWind);
            environmentService.SetWindDirection(preset.DirectionWind);
            
            // Each event modifier is set by key and value. Event keys not in this preset are not
            // touched.
            foreach (var event_modifier in preset.CurrentModifierEventsState)
            {
                environmentService.SetModifier(event_modifier.Key, event_modifier.Value);
            }

            previousReplayPreset = preset;
        }

        private bool IsFrameEquals(ReplayEnvironmentData preset)
        {
            // With no previous preset, the result is false, so the preset is applied.
            return ObjectUtil.IsNotNull(previousReplayPreset) && previousReplayPreset.Equals(preset);
        }
    }
}
