/*
 * Base for replay players, each keeping a ReplayDataCollection of frames of type T keyed by
 * recorded index. LoadData reads the default data, then pairs of an int index and a T payload
 * until an index of -1, and closes the timeline at lastIndex. Play applies one index, and the
 * collection is destroyed along with the component.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public abstract class ReplayBasePlayer<T> : MonoBehaviour, IReplayPlayer where T : ReplayBaseData, new()
    {
        private readonly ReplayDataCollection<T> record = new ReplayDataCollection<T>();

        public abstract void InitPlayer();

        public abstract void Play(int index);

        public abstract void LoadDefaultData(BinaryReader reader);

        protected ReplayDataCollection<T> RecordData => record;

        public virtual void FinishInitialization()
        {
        }

        public virtual void Pause()
        {
        }

        public virtual void Unpause()
        {
        }

        protected virtual void DoDestroy()
        {
        }

        public virtual void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (var index = reader.ReadInt32(); index != -1; index = reader.ReadInt32())
            {
                var data = new T();
                data.Read(reader);
                RecordData.Add(index, data);
            }

            RecordData.FinishTimeline(lastIndex);
        }

        public virtual void RewindTo(int index)
        {
            // Plays the preceding indexes, at most 100 back, up to and including the target. For
            // example, index 250 plays 150 through 250, and index 40 plays 0 through 40.
            for (var i = index - 100 > 0 ? index - 100 : 0; i <= index; i++)
            {
                Play(i);
            }
        }

        private void OnDestroy()
        {
            record.Destroy();
            DoDestroy();
        }
    }
}
