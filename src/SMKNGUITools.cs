/*
 * Instantiates a prefab through the injected IInstantiator and places it under a parent, resetting
 * local position, rotation and scale and copying the parent's layer. With a null parent, the
 * object is returned without reparenting or reset.
 */
using UnityEngine;
using Zenject;

/// <summary>
/// Creates objects in UnityGUI from Unity Prefabs
/// </summary>
public class SMKNGUITools
{
    public static GameObject AddChild(IInstantiator gameObjectCreator, GameObject parent, GameObject prefab)
    {
        GameObject go = gameObjectCreator.InstantiatePrefab(prefab);

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;


    }

}
