/*
 * Holds a list of inactive optional objects and switches them on when a stored condition passes.
 * The condition defaults to always true. The one given to Apply(Func) replaces it for every later
 * call. Subclasses can also switch all the objects off, or leave just one on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionalGameObjectsDescriptor : BaseVehicleDescriptor
{
    public List<GameObject> optionalGameObjects;

    protected Func<bool> condition = () => { return true; };

    public void Apply(Func<bool> condition)
    {
        this.condition = condition;
        Apply();
    }

    public virtual void Apply()
    {
        if (condition.Invoke())
        {
            ActiveAll();
        }
    }

    protected void ActiveAll()
    {
        optionalGameObjects.ForEach((go) => go.SetActive(true));
    }

    protected void DeactiveAll()
    {
        optionalGameObjects.ForEach((go) => go.SetActive(false));
    }

    /// <summary>
    /// The index must be within the list's range, and every other entry ends up inactive.
    /// </summary>
    protected void ActiveOnly(int index)
    {
        DeactiveAll();
        optionalGameObjects[index].SetActive(true);
    }

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(optionalGameObjects) || optionalGameObjects.Count == 0)
        {
            ValidateMsg = "Optional Game Object List can not be 0";
            return false;
        }
        for (int i = 0; i < optionalGameObjects.Count; i++)
        {
            GameObject go = optionalGameObjects[i];
            if (go == null)
            {
                ValidateMsg = "Element: " + i + " can not be null";
                return false;
            }
            // This runs only in edit mode. activeInHierarchy is also false when a parent is
            // inactive, so such an entry passes.
            if (!Application.isPlaying)
            {
                if (go.activeInHierarchy)
                {
                    ValidateMsg = "Element: " + i + ". Name: " + go.name + " is active. Disable the GameObject";
                    return false;
                }
            }
        }
        return base.ValidateDescriptor();
    }
}
