/*
 * Records the active state of the load-weight system's green, yellow and red light objects as a
 * three-flag list. Init takes an initial snapshot and uses it both as the last written status and
 * as the current one. HasToRecord captures a fresh snapshot into currentData and reports whether
 * it differs from the last written one. DoRecord writes that captured snapshot and makes it the
 * new baseline, so it depends on HasToRecord having run just before it.
 */
using System.Collections.Generic;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayLoadWeightLightsRecorder : ReplayBaseRecorder
    {
        public override RecorderID ID
        {
            get
            {
                return RecorderID.LOADWEIGHT_LIGHTS;
            }
        }

        private LoadweightSystemDescriptor descriptor;

        /// <summary>
        /// Last status written, the baseline for change detection.
        /// </summary>
        private ReplayMultipleBoolData data;
        /// <summary>
        /// Snapshot taken by the latest HasToRecord call, which DoRecord writes.
        /// </summary>
        private ReplayMultipleBoolData currentData;

        protected override void Init()
        {
            descriptor = GetComponent<LoadweightSystemDescriptor>();
            data = CurrentStatus();
            // Both fields start equal, so a frame is written only once a light's state changes.
            currentData = data;
        }

        protected override void WriteDefaultData()
        {
            // Writes 3, since CurrentStatus always builds three flags.
            Writer.Write((short)currentData.Status.Count);
        }

        protected override void DoRecord()
        {
            // Commits the snapshot from HasToRecord as the new baseline before writing it.
            data = currentData;
            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // Refreshes currentData on every check, even when nothing ends up being recorded.
            currentData = CurrentStatus();
            return !data.Equals(currentData);
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<LoadweightSystemDescriptor>());
        }

        private ReplayMultipleBoolData CurrentStatus()
        {
            // activeSelf reads each light's own active flag, with green at index 0, yellow at 1
            // and red at 2.
            return new ReplayMultipleBoolData(new List<bool>()
            {
                descriptor.GreenLight.activeSelf,
                descriptor.YellowLight.activeSelf,
                descriptor.RedLight.activeSelf
            });
        }
    }
}
