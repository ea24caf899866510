/*
 * Sends a list of circuit lines, each a polyline with a width and a colour. The wire layout is a
 * short line count, then for each line a short point count, x/y/z floats per point, a width float,
 * and r/g/b/a floats. Example: one line with two points takes 2 + 2 + 24 + 4 + 16 = 48 bytes.
 * Serialize and Deserialize must keep exactly this field order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class CircuitLineNetMessage : BaseNetMessage
    {
        public List<CircuitLineData> lines { get; private set; }

        /// <summary>
        /// Set only by the list constructor or by Deserialize, and Serialize loops over this count,
        /// not lines.Count. A message built empty therefore sends zero lines, and lines added to
        /// the list after construction are not sent.
        /// </summary>
        private int lineCount;

        public CircuitLineNetMessage()
        {
        }

        public override void Deserialize(NetworkReader reader)
        {
            lineCount = reader.ReadInt16();
            // The capacity comes from the count read off the wire, so the list does not have to
            // grow while it is filled.
            lines = new List<CircuitLineData>(lineCount);

            for (int i = 0; i < lineCount; i++)
            {
                //Les seves metriques
                int length = reader.ReadInt16();
                Vector3[] points = new Vector3[length];

                for (int j = 0; j < length; j++)
                {
                    points[j].x = reader.ReadSingle();
                    points[j].y = reader.ReadSingle();
                    points[j].z = reader.ReadSingle();
                }

                float lineWidth = reader.ReadSingle();
                // The four channels are read in r, g, b, a order, matching the four writes at the
                // end of Serialize.
                Color lineColor = new Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());

                lines.Add(new CircuitLineData(points, lineWidth, lineColor));
            }
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write((short) lineCount);

            for (int i = 0; i < lineCount; i++)
            {
                int length = lines[i].pathPoints.Length;
                // Polylines with more than 32767 points cannot keep their count through this short
                // cast.
                writer.Write((short) length);

                for (int j = 0; j < length; j++)
                {
                    writer.Write(lines[i].pathPoints[j].x);
                    writer.Write(lines[i].pathPoints[j].y);
                    writer.Write(lines[i].pathPoints[j].z);
                }
                writer.Write(lines[i].lineWidth);
                writer.Write(lines[i].lineColor.r);
                writer.Write(lines[i].lineColor.g);
                writer.Write(lines[i].lineColor.b);
                writer.Write(lines[i].lineColor.a);
            }
        }

        public CircuitLineNetMessage(List<CircuitLineData> lines)
        {
            this.lines = lines;
            this.lineCount = lines.Count;
        }
    }
}
