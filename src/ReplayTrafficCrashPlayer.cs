/*
 * Plays back traffic-crash vehicle poses in the format ReplayTrafficCrashRecorder writes.
 * InitPlayer collects this transform's children in order. Loading reads a 16-bit vehicle count,
 * then index-tagged frames until an index of -1. Play sets the world position and Euler rotation
 * of the first length children from the frame for the given index. The children must be in the
 * recorder's order, and there must be at least as many as recorded.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;

public class ReplayTrafficCrashPlayer : ReplayBasePlayer<ReplayMultipleTransformData>
{
    private List<Transform> vehicles = new List<Transform>();

    private int length;

    public override void InitPlayer()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            vehicles.Add(this.transform.GetChild(i));
        }
    }

    public override void LoadDefaultData(BinaryReader reader)
    {
        // Reads the count the recorder wrote as a short. Every frame is then read with this many
        // transforms.
        length = reader.ReadInt16();
    }

    public override void LoadData(BinaryReader reader, int lastIndex)
    {
        LoadDefaultData(reader);

        // Each record is an Int32 frame index followed by length transforms, and -1 ends the
        // stream. Example: count 3, then 5, data, 10, data, -1 loads frames 5 and 10.
        for (int index = reader.ReadInt32();
            index != -1;
            index = reader.ReadInt32())
        {
            ReplayMultipleTransformData data = new ReplayMultipleTransformData(length);
            data.Read(reader);

            RecordData.Add(index, data);
        }

        RecordData.FinishTimeline(lastIndex);
    }

    protected override void DoDestroy()
    {
        vehicles.Clear();
        vehicles = null;
    }

    public override void Play(int index)
    {
        ReplayMultipleTransformData data = RecordData.Get(index);

        // Loops over the recorded count, not vehicles.Count, so any extra children are left
        // untouched.
        for (int i = 0; i < length; i++)
        {
            vehicles[i].position = data.Transforms[i].Position;
            vehicles[i].eulerAngles = data.Transforms[i].Rotation;
        }
    }
}
