/*
 * Extension methods that read and write Vector3 and Color as consecutive 32-bit floats in a fixed
 * order (x, y, z and r, g, b, a), so every read must mirror the write order.
 */
using System.IO;
using UnityEngine;

public static class BinaryStreamUtils
{
    #region Read
    public static float ReadFloat(this BinaryReader reader)
    {
        return reader.ReadSingle();
    }

    public static Vector3 ReadVector3(this BinaryReader reader)
    {
        float x = reader.ReadSingle();
        float y = reader.ReadSingle();
        float z = reader.ReadSingle();

        return new Vector3(x, y, z);
    }

    public static Color ReadColor(this BinaryReader reader)
    {
        float r = reader.ReadSingle();
        float g = reader.ReadSingle();
        float b = reader.ReadSingle();
        float a = reader.ReadSingle();

        return new Color(r, g, b, a);
    }
    #endregion

    #region Write
    public static void Write(this BinaryWriter writer, Vector3 v3)
    {
        writer.Write(v3.x);
        writer.Write(v3.y);
        writer.Write(v3.z);
    }

    public static void Write(this BinaryWriter writer, Transform t)
    {
        // Writes 24 bytes, local position then local Euler angles, which two ReadVector3 calls
        // read back in that order.
        writer.Write(t.localPosition);
        writer.Write(t.localEulerAngles);
    }

    // https://stackoverflow.com/a/9800441
    public static void Write(this BinaryWriter writer, Color color)
    {
        // Writes 16 bytes, in the order ReadColor expects.
        writer.Write(color.r);
        writer.Write(color.g);
        writer.Write(color.b);
        writer.Write(color.a);
    }
    #endregion
}
