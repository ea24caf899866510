/*
 * Base for replay recorders, each owning a MemoryStream and a BinaryWriter that hold its
 * recording. AddRecorder creates the component through the Zenject container and drops it if
 * ShouldAddRecorder is false. Otherwise it applies DefaultConfiguration and then InitRecorder,
 * which writes the recorder ID as a short followed by the subclass's default data. Each Record
 * call that passes NeedToRecord writes the int index and then the frame payload, and destruction
 * disposes, raises OnDispose and closes the stream.
 */
using System;
using System.IO;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public abstract class ReplayBaseRecorder : MonoBehaviour, IReplayRecorder
    {
        private bool initialized;
        private BinaryWriter writer;
        private MemoryStream memoryStream;
        protected int lastIndex;
        /// <summary>
        /// Starts true and is cleared after the first written frame. Subclasses that OR it into
        /// HasToRecord therefore always write at least one frame.
        /// </summary>
        private bool firstFrame = true;

        protected enum RecordStatus
        {
            NotReady = 0, Ready = 1
        }

        public abstract RecorderID ID { get; }

        protected abstract void Init();

        protected abstract void WriteDefaultData();

        protected abstract void DoRecord();

        protected abstract bool HasToRecord();

        public abstract bool ShouldAddRecorder();

        public int Rate { get; protected set; }

        public int MemoryReservationInKiloBytes { get; protected set; }

        public MemoryStream RecordStream => memoryStream;

        public event Action<IReplayRecorder> OnDispose;

        protected BinaryWriter Writer => writer;

        protected bool FirstFrame => firstFrame;

        protected RecordStatus Status { get; set; }

        public void InitRecorder()
        {
            // Status must be Ready before anything can be recorded. Until InitRecorder runs it
            // holds NotReady, the enum's zero value, and NeedToRecord returns false.
            Status = RecordStatus.Ready;
            InitWriter();
            Writer.Write((short)ID);
            Init();
            WriteDefaultData();
            initialized = true;
        }

        protected void WriteID()
        {
            InitWriter();
            Writer.Write((short)ID);
        }

        protected void InitWriter()
        {
            // The reservation is only an initial capacity, and the stream grows past it if needed.
            // For example, 4 KB gives 4 * 1000 = 4000 bytes.
            memoryStream = new MemoryStream(MemoryReservationInKiloBytes * 1000);
            writer = new BinaryWriter(memoryStream);
        }

        public void Record(int index)
        {
            // lastIndex tracks every call, including calls that write nothing.
            lastIndex = index;

            if (!NeedToRecord(index))
            {
                return;
            }

            Writer.Write(index);
            DoRecord();
            firstFrame = false;
        }

        public bool NeedToRecord(int index)
        {
            return Status == RecordStatus.Ready && HasToRecord();
        }

        protected virtual void Dispose()
        {
        }

        private void OnDestroy()
        {
            // A recorder that was never initialized has no writer or stream to close. One example
            // is a recorder that AddRecorder destroyed because ShouldAddRecorder was false.
            if (!initialized)
            {
                return;
            }
            Dispose();

            if (ObjectUtil.IsNotNull(OnDispose))
            {
                OnDispose(this);
            }

            CloseRecorder();
        }

        public virtual void DefaultConfiguration()
        {
            Rate = 4;
            MemoryReservationInKiloBytes = 4;
        }

        public static bool AddRecorder<T>(GameObject go, DiContainer container) where T : MonoBehaviour, IReplayRecorder
        {
            T recorder;
            return AddRecorder<T>(go, container, out recorder);
        }

        public static bool AddRecorder<T>(GameObject go, DiContainer container, out T recorder) where T : MonoBehaviour, IReplayRecorder
        {
            recorder = container.InstantiateComponent<T>(go);
            if (!recorder.ShouldAddRecorder())
            {
                recorder.enabled = false;
                Destroy(recorder);
                recorder = null;
                return false;
            }

            // DefaultConfiguration has to run before InitRecorder, because InitWriter sizes the
            // stream from MemoryReservationInKiloBytes.
            recorder.DefaultConfiguration();
            recorder.InitRecorder();
            return true;
        }

        private void CloseRecorder()
        {
            Writer.Flush();
            Writer.Close();
            RecordStream.Flush();
            RecordStream.Close();
        }
    }
}
