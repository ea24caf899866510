/*
 * Extension methods that frame bool and string arrays for Unity networking messages: the length as
 * a decimal string, then each element in order. A null array is written as "0", and any length of
 * zero or below reads back as null, so empty arrays also return as null. Before allocating, the
 * readers compare the claimed length with the bytes left in the reader.
 */
using UnityEngine.Networking;

public static class NetMessageUtils
{
    public static void ReadArray(this NetworkReader reader, out bool[] array)
    {
        array = null;
        // int.Parse throws if the length string is not a number.
        var length = int.Parse(reader.ReadString());

        if (length > 0)
        {
            // Cada bool ocupa al menos un byte en el mensaje.
            CheckLength(reader, length, 1);
            array = new bool[length];

            for (var a = 0; a < length; a++)
            {
                array[a] = reader.ReadBoolean();
            }
        }
    }

    public static void WriteArray(this NetworkWriter writer, bool[] array)
    {
        if (array == null)
        {
            writer.Write("0");
            return;
        }
        writer.Write(array.Length.ToString());

        for (var a = 0; a < array.Length; a++)
        {
            writer.Write(array[a]);
        }
    }

    public static void ReadArray(this NetworkReader reader, out string[] array)
    {
        array = null;
        var length = int.Parse(reader.ReadString());

        if (length > 0)
        {
            // Cada string ocupa al menos los dos bytes de su longitud.
            CheckLength(reader, length, 2);
            array = new string[length];

            for (var a = 0; a < length; a++)
            {
                array[a] = reader.ReadString();
            }
        }
    }

    private static void CheckLength(NetworkReader reader, int length, int minBytesPerElement)
    {
        long remaining = reader.Length - reader.Position;
        // The product is computed as long so a huge claimed length cannot overflow int; for
        // example, 1,000 strings need at least 2,000 bytes left.
        if (remaining < 0 || (long)length * minBytesPerElement > remaining)
        {
            throw new System.IndexOutOfRangeException("NetworkReader: array length " + length + " out of range");
        }
    }

    public static void WriteArray(this NetworkWriter writer, string[] array)
    {
        if (array == null)
        {
            writer.Write("0");
            return;
        }
        writer.Write(array.Length.ToString());

        for (var a = 0; a < array.Length; a++)
        {
            writer.Write(array[a]);
        }
    }
}
