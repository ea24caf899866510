using UnityEngine;

public static class BooleanUtils
{
    /// <summary>
    /// True when both are true or both are false.
    /// </summary>
    public static bool XNOR(bool a, bool b)
    {
        return a == b;
    }
}
