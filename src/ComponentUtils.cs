using System.Linq;
using UnityEngine;

public static class ComponentUtils
{
    /// <summary>
    /// With includeInactive, the search goes depth first: the component's own GameObject, then each
    /// child subtree in order. Without it, Unity's own search is used, which skips inactive
    /// objects.
    /// </summary>
    public static TType GetComponentInChildren<TType>(this Component component, bool includeInactive)
        where TType : Component
    {
        if (!includeInactive)
        {
            return component.GetComponentInChildren<TType>();
        }

        TType ret = component.GetComponent<TType>();

        if (null == ret)
        {
            var t = component.transform;

            for (int i = 0, count = t.childCount; i < count; i++)
            {
                ret = t.GetChild(i).GetComponentInChildren<TType>(true);

                if (ret != null)
                {
                    break;
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Gets all the components of the given type (usually an interface)
    /// that are present on the child objects of this component.
    /// Useful to filter stuff on MonoBehaviours
    /// </summary>
    public static TType[] GetInterfacesInChildren<TType>(this Component component)
    where TType: class
    {
        // Inactive children are always included. Any component type can match, so interfaces work
        // here where a Component-constrained search would not.
        return component.GetComponentsInChildren<Component>(true).
            Where(c => c is TType).
            Cast<TType>().
            ToArray();
    }

    public static TType[] GetComponents<TType>(this Component component, bool includeDisabled)
        where TType : Behaviour
    {
        // Filters on Behaviour.enabled only. A behaviour on an inactive GameObject with enabled
        // set still passes.
        if (includeDisabled) { return component.GetComponents<TType>(); }

        var components = component.GetComponents<TType>();

        return components.Where(c => { return c.enabled; }).ToArray();
    }
}
