using UnityEngine;

public static class ObjectUtil
{
     /// <summary>
     /// Comprueba si el objeto es nulo, usando la comparación de Unity para Component, GameObject y Material.
     /// </summary>
     /// <param name="obj"></param>
     /// <returns></returns>
    public static bool IsNull(this object obj)
    {
        // These casts select Unity's overloaded ==, which also reports destroyed objects as null.
        // A plain object comparison only sees real null references.
        if (obj is Component c)
        {
            return c == null;
        }

        if (obj is GameObject go)
        {
            return go == null;
        }

        if (obj is Material ma)
        {
            return ma == null;
        }

        return obj == null;
    }

    public static bool IsNotNull(this object obj)
    {
        return !obj.IsNull();
    }
}
