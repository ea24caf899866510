/*
 * Sends a surface id, a pixel count and a float texture array. The wire layout is three 32-bit
 * ints (id, pixelsLength, length) followed by length floats. pixelsLength is passed through
 * unchanged and is not used to size anything here.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class DefSurfInitialStatusMessage : BaseNetMessage
    {
        public int id;
        public int pixelsLength;
        public int length; //Array length
        public float[] texture;

        public DefSurfInitialStatusMessage()
        {
        }

        public DefSurfInitialStatusMessage(int id, int pixelsLength, int length, float[] texture)
        {
            this.id = id;
            this.pixelsLength = pixelsLength;
            this.length = length;
            this.texture = texture;
        }

        public override void Deserialize(NetworkReader reader)
        {
            id = reader.ReadInt32();
            pixelsLength = reader.ReadInt32();
            length = reader.ReadInt32();
            // Each float needs four bytes, so the count is checked against the bytes left before
            // allocating. Example: with 40 bytes remaining, any length above 10, or any negative
            // length, throws.
            if (length < 0 || length > (reader.Length - reader.Position) / sizeof(float))
                throw new System.IndexOutOfRangeException("Texture length exceeds the message size");
            var localArray = new float[length];
            for (int i = 0; i < length; i++)
            {
                localArray[i] = reader.ReadSingle();
            }
            texture = localArray;
        }

        public override void Serialize(NetworkWriter writer)
        {
            writer.Write(id);
            writer.Write(pixelsLength);
            // Serialize writes length values from texture, so texture must hold at least that many
            // elements.
            writer.Write(length);
            for (int i = 0; i < length; i++)
            {
                writer.Write(texture[i]);
            }
        }
    }
}
