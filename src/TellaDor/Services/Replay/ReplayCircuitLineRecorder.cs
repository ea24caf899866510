using System;
using TellaDor.Graphics;
using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Records a line renderer's width, colour and points once, on the first frame.
    /// </summary>
    public class ReplayCircuitLineRecorder : ReplayBaseRecorder
    {
        private DataTypes.ReplayMultipleFloatData data;
        LineRenderer lr;

        public override RecorderID ID => RecorderID.CIRCUIT_LINE;

        protected override void Init()
        {
            lr = GetComponent<CircuitLineRendererDescriptor>().circuitLineRenderer;
        }

        protected override void WriteDefaultData()
        {
        }

        Vector3[] GetLinePoints()
        {
            Vector3[] positions = new Vector3[this.lr.positionCount];
            this.lr.GetPositions(positions);
            return positions;
        }

        float[] GetFloatArray(Vector3[] positions)
        {
            float[] floatArray = new float[positions.Length * 3];

            for (int i = 0; i < positions.Length; i++)
            {
                floatArray[i * 3] = positions[i].x;
                floatArray[i * 3 + 1] = positions[i].y;
                floatArray[i * 3 + 2] = positions[i].z;
            }

            return floatArray;
        }

        protected override void DoRecord()
        {
            /* We want to contain the following information:
                 * Color of line up to 4 floats
                 * The width of the linerenderer, a single float
                 * Each position of a point on the linerender identified by 3 floats, but the amount of points is unknown to us
                 * When reading, we know we read the color and the width fist, then iterate through the remaining dynamically
             */
            short len = (short)(lr.positionCount * 3 + 5);

            // The length is written before the float data so the reader can size its buffer.
            Writer.Write(len);

            // Width comes first and colour follows; this order must match the indices
            // ReplayCircuitLinePlayer.Play reads.
            float[] floatColor = { lr.startWidth, lr.material.color.r, lr.material.color.g, lr.material.color.b, lr.material.color.a };

            float[] floatPositions = GetFloatArray(GetLinePoints());

            float[] floatAll = new float[len];
            floatColor.CopyTo(floatAll, 0);
            // Positions start at slot 5, right after the width and four colour channels.
            floatPositions.CopyTo(floatAll, 5);

            this.data = new DataTypes.ReplayMultipleFloatData(floatAll);

            data.Write(Writer);
        }

        protected override bool HasToRecord()
        {
            // The line is captured once, so later changes to it are not recorded.
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<CircuitLineRendererDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();
            Rate = 1;
            MemoryReservationInKiloBytes = 1;
        }
    }
}
