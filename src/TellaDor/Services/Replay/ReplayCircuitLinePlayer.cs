/*
 * Replays a circuit LineRenderer from ReplayMultipleFloatData frames. Each frame's floats hold the
 * width, the RGBA color and then x, y and z for every point. Play rebuilds the renderer's width,
 * material color and point list from the frame for the requested index.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TellaDor.Graphics;
using TellaDor.Services.Replay.DataTypes;

namespace TellaDor.Services.Replay
{
    public class ReplayCircuitLinePlayer : ReplayBasePlayer<ReplayMultipleFloatData>
    {
        LineRenderer lr;

        float lineWidth;

        int length;

        public override void InitPlayer()
        {
            lr = GetComponent<CircuitLineRendererDescriptor>().circuitLineRenderer;
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            length = reader.ReadInt32();
            this.length = (length == 0) ? reader.ReadInt16() : -1;
        }

        public override void LoadData(BinaryReader reader, int lastIndex)
        {
            LoadDefaultData(reader);
            for (var index = 0; index != -1; index = reader.ReadInt32())
            {
                var data = new ReplayMultipleFloatData(length);
                data.Read(reader);
                RecordData.Add(0, data);
            }
            RecordData.FinishTimeline(lastIndex);
        }

        Vector3[] GetVectorArray(List<float> floatList)
        {
            // A count that is not a multiple of 3 is logged, and integer division then drops the
            // trailing floats. For example, 7 floats give 2 points.
            if (floatList.Count % 3 != 0)
            {
                Debug.LogError("floatList must be a multiple of 3, as it contains positions");
            }

            int vecAmount = floatList.Count / 3;

            var vecList = new Vector3[vecAmount];

            // Vector3 is a struct, so reusing one variable still stores an independent copy in
            // each array slot.
            var vector = Vector3.zero;

            for (int i = 0; i < vecAmount; i++)
            {
                vector.x = floatList[i * 3];
                vector.y = floatList[i * 3 + 1];
                vector.z = floatList[i * 3 + 2];

                vecList[i] = vector;
            }

            return vecList;
        }

        void SetLinePositions(Vector3[] posArray)
        {
            lr.positionCount = posArray.Length;
            lr.SetPositions(posArray);
        }

        public override void Play(int index)
        {
            ReplayMultipleFloatData data = RecordData.Get(index);
            lr.startWidth = data.Status[0];
            lr.endWidth = data.Status[0];
            lr.material.color = new Color(data.Status[1], data.Status[2], data.Status[3], data.Status[4]);
            // The layout matches what ReplayCircuitLineRecorder writes: index 0 is the width, 1 to
            // 4 are the color, and the rest are point coordinates. With 3 points the recorder
            // writes 3 * 3 + 5 = 14 floats, and GetRange(5, 9) yields 3 points.
            var newList = data.Status.GetRange(5, data.Status.Count-5);
            SetLinePositions(GetVectorArray(newList));
            lr.alignment = LineAlignment.TransformZ;
        }
    }
}
