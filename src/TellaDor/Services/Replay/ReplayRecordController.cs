using TellaDor.Services.Registry;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Provides access to all the recorders of each gameobject
    /// </summary>
    public class ReplayRecordController
    {
        private GameObject replayGo;

        private System.IO.MemoryStream memoryStream;
        private System.IO.BinaryWriter writer;

        private readonly List<int> recorderKeys = new List<int>();
        private readonly List<List<IReplayRecorder>> recorders = new List<List<IReplayRecorder>>();

        /// <summary>
        /// The GUID and instance id are written first, so they precede every recorder block in the
        /// stream.
        /// </summary>
        public ReplayRecordController(GameObject replayGo, DiContainer container, bool PI = false)
        {
            this.replayGo = replayGo;

            // Open Stream
            InitWriter();
            WriteGoBaseInfo();

            // Add the recorders 
            if(PI)
                ReplayResolver.RecordResolvePI(replayGo, container);
            else
                ReplayResolver.RecordResolve(replayGo, container);
            LoadRecorders(replayGo);
        }

        /// <summary>
        /// Stores the recording of all the recorders of the gameobject
        /// </summary>
        public void Record(int index)
        {
            // Recorders are grouped by rate; a group records only on indices that are multiples of
            // its rate, so a rate of 3 records at 0, 3, 6.
            int rate = 0;
            for (int recorderArrayIndex = 0; recorderArrayIndex < recorderKeys.Count; recorderArrayIndex++)
            {
                rate = recorderKeys[recorderArrayIndex];
                if (MathUtils.IsMultipleOf(index, rate))
                {
                    for (int recorderIndex = 0; recorderIndex < recorders[recorderArrayIndex].Count; recorderIndex++)
                    {
                        recorders[recorderArrayIndex][recorderIndex].Record(index);
                    }
                }
            }
        }
        
        /// <summary>
        /// Serializes the recording to the file
        /// </summary>
        /// <param name="file">File to write all the data</param>
        public void ToFile(System.IO.BinaryWriter file, bool close = true)
        {
            // Appends all remaining recorder data and the end marker before copying; calling this
            // twice writes the blocks again.
            FinishStream();
            file.Write(memoryStream.ToArray());

            if (close)
                Close();
        }

        /// <summary>
        /// Goes through all the replay recorders and initalizes them
        /// </summary>
        /// <param name="replayGo"></param>
        private void LoadRecorders(GameObject replayGo)
        {
            ReplayBaseRecorder[] recorders = replayGo.GetComponents<ReplayBaseRecorder>();
            for (int i = 0; i < recorders.Length; i++)
            {
                if (recorders[i].enabled)
                {
                    // Only enabled recorders are tracked, one group per distinct rate.
                    if (!recorderKeys.Contains(recorders[i].Rate))
                    {
                        recorderKeys.Add(recorders[i].Rate);
                        this.recorders.Add(new List<IReplayRecorder>());
                    }
                    // A recorder disposed mid-session flushes its data early and leaves its group.
                    recorders[i].OnDispose += OnDisposeRecorder;
                    this.recorders[recorderKeys.IndexOf(recorders[i].Rate)].Add(recorders[i]);
                }
            }
        }

        /// <summary>
        /// Initializes the memory stream to serialize the data
        /// </summary>
        private void InitWriter()
        {
            memoryStream = new System.IO.MemoryStream();
            writer = new System.IO.BinaryWriter(memoryStream);
        }

        /// <summary>
        /// Writes down the basic informaiton of a gameobject
        /// </summary>
        private void WriteGoBaseInfo()
        {
            RegistrableIdentity registrable = replayGo.GetComponent<RegistrableIdentity>();
            writer.Write(registrable.GUID);
            writer.Write(registrable.InstanceID);
        }

        private void OnDisposeRecorder(IReplayRecorder recorder)
        {
            FinishRecorder(recorder.RecordStream);
            recorders[recorderKeys.IndexOf(recorder.Rate)].Remove(recorder);
        }

        /// <summary>
        /// Completes the recording of the recorder
        /// </summary>
        /// <param name="stream">Stream of data that will be included</param>
        private void FinishRecorder(System.IO.MemoryStream stream)
        {
            writer.Write(stream.ToArray());
            // Each recorder block ends with -1 as a 32-bit value.
            writer.Write(-1);
        }

        private void FinishStream()
        {
            foreach(List<IReplayRecorder> recorderList in recorders)
            {
                foreach(IReplayRecorder recorder in recorderList)
                {
                    recorder.OnDispose -= OnDisposeRecorder;
                    FinishRecorder(recorder.RecordStream);
                }
            }
            // Written as 16 bits to match the id read in the player controller's loop.
            writer.Write((short)RecorderID.END_GAMEOBJECT);
        }

        private void Close()
        {
            replayGo = null;
            writer.Flush();
            writer.Close();
            memoryStream.Flush();
            memoryStream.Close();
            writer = null;
            memoryStream = null;
        }
    }
}
