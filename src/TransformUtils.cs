/*
 * Transform extensions for reparenting, creating and finding children, copying and resetting world
 * or local poses, and removing all children. Searches by name go through the transform itself and
 * its active descendants. Removal works in both play mode and edit mode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class TransformUtils
{
    public static void AddTransformTo(this Transform tranformToAdd, string nameGameObjectParent)
    {
        // GameObject.Find only finds active objects. When none matches, a new group object is made
        // under the transform's old parent, so the transform keeps its place in the hierarchy, one
        // level deeper.
        var putTransformTo = GameObject.Find(nameGameObjectParent);
        if (putTransformTo.IsNotNull())
        {
            tranformToAdd.parent = putTransformTo.transform;
            return;
        }

        putTransformTo = new GameObject(nameGameObjectParent);
        putTransformTo.transform.parent = tranformToAdd.parent;
        tranformToAdd.parent = putTransformTo.transform;
    }


    public static void AddChild(this Transform parent, Transform child)
    {
        child.parent = parent;
    }

    public static void AddChildAndResetItsLocalRotation(this Transform parent, Transform child)
    {
        parent.AddChild(child);
        child.localRotation = Quaternion.identity;
    }

    public static void AddChildAndResetItsLocalPositionAndRotation(this Transform parent, Transform child)
    {
        parent.AddChild(child);
        child.localPosition = Vector3.zero;
        child.localRotation = Quaternion.identity;
    }

    public static Transform CreateChild(this Transform parent, string name)
    {
        var newTransform = new GameObject(name).transform;
        // SetParent keeps the world pose by default, so the local pose is zeroed afterwards to put
        // the child at its parent's origin.
        newTransform.SetParent(parent);
        newTransform.localPosition = Vector3.zero;
        newTransform.localRotation = Quaternion.identity;
        return newTransform;
    }

    public static void CopyTransform(this Transform me, Transform source)
    {
        me.position = source.position;
        me.rotation = source.rotation;
    }

    public static void CopyLocalTransform(this Transform me, Transform source)
    {
        me.localPosition = source.localPosition;
        me.localRotation = source.localRotation;
    }

    public static Transform FindChildByName(this Transform value, string name)
    {
        // Transform.Find checks direct children, or a "/" path. Only if that fails does the deep
        // search run.
        Transform result = value.Find(name);
        if (result.IsNotNull())
        {
            return result;
        }

        // The array includes the transform itself, so a root with a matching name is returned.
        // Inactive children are left out.
        var allChildTransform = value.GetComponentsInChildren<Transform>();
        foreach(var childTransform in allChildTransform)
        {
            if(childTransform.name == name)
            {
                return childTransform;
            }
        }

        return null;
    }

    public static List<Transform> FindAllChildsByPartialName(this Transform value, string name)
    {
        return value.GetComponentsInChildren<Transform>().Where(childTransform => childTransform.name.Contains(name)).ToList();
    }

    public static void ResetTransform(this Transform value)
    {
        value.position = Vector3.zero;
        value.rotation = Quaternion.identity;
    }

    public static void ResetLocalTransform(this Transform value)
    {
        value.localPosition = Vector3.zero;
        value.localRotation = Quaternion.identity;
    }

    public static void DestroyAllChildrens (this Transform t)
    {
        bool inPlayMode = Application.isPlaying;
        // The loop always takes child 0 and only ends when childCount reaches zero.
        while (t.childCount != 0)
        {
            Transform child = t.GetChild(0);
            if (inPlayMode)
            {
                // Destroy only takes effect at the end of the frame, so the child is unparented
                // first. That lowers childCount at once and lets the loop go on; DestroyImmediate
                // removes it right away.
                child.SetParent (null, false);
                Object.Destroy (child.gameObject);
            }
            else
                Object.DestroyImmediate (child.gameObject);
        }
    }
}
