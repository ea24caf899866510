using UnityEngine;

public static class BitwiseUtils
{    
    /// <summary>
    /// Returns if the value has the bit flag
    /// </summary>
    /// <param name="value">Int value that can contain multiple bit flags</param>
    /// <param name="valueToCheck">Bit flag value to check if value contains it</param>
    /// <returns></returns>
    public static bool ContainsBit(int value, int valueToCheck)
    {
        return (value & valueToCheck) == valueToCheck;
    }
    
    public static int AddBit(int value, int valueToAdd)
    {
        return value | valueToAdd;
    }

    /// <summary>
    /// Clears only when every bit of valueToRemove is set; partial overlap leaves value unchanged,
    /// e.g. RemoveBit(0b0101, 0b0011) returns 0b0101.
    /// </summary>
    public static int RemoveBit(int value, int valueToRemove)
    {
        if((value & valueToRemove) == valueToRemove) 
        {
            return value ^ valueToRemove;
        }
        return value;
    }
}
