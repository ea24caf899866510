using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Places the door meshes where they were recorded. The door animators are switched off so they
    /// do not fight the recorded positions.
    /// </summary>
    public class ReplayUserVehicleDoorPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
    {
        private List<Transform> doors;
        private int length;

        /// <summary>
        /// The door meshes of every door animator, in descriptor order; shared with the recorder so
        /// both index them alike.
        /// </summary>
        public static List<Transform> GetDoorMeshes(DoorsHandler handler)
        {
            List<Transform> meshes = new List<Transform>();
            foreach (DoorsHandler.DoorDescriptor door in handler.doorsDescritors)
            {
                meshes.AddRange(door.animator.transform.FindAllChildsByPartialName("Door_0"));
            }
            return meshes;
        }

        public override void InitPlayer()
        {
            DoorsHandler handler = GetComponent<DoorsHandler>();
            doors = GetDoorMeshes(handler);
            foreach (DoorsHandler.DoorDescriptor door in handler.doorsDescritors)
            {
                door.animator.enabled = false;
            }
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt16();
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
            {
                ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
                data.Read(reader);
                RecordData.Add(frame, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        protected override void DoDestroy()
        {
            doors.Clear();
            doors = null;
        }

        public override void Play(int index)
        {
            ReplayMultipleTransformData data = RecordData.Get(index);
            for (int i = 0; i < length; i++)
            {
                doors[i].position = data.Transforms[i].Position;
                doors[i].eulerAngles = data.Transforms[i].Rotation;
            }
        }
    }
}
