/*
 * Extension helpers for GameObjects: finding the topmost ancestor, toggling membership in the
 * replay registry, and getting, adding or removing components.
 */
using UnityEngine;

using TellaDor.Services.Registry;

public static class GameObjectUtils
{
    public static GameObject FindRootParent(this GameObject gameObject)
    {
        // An object with no parent returns null rather than itself; otherwise the recursion climbs
        // parent by parent until it reaches the object whose parent is null.
        if (ObjectUtil.IsNull(gameObject.transform.parent))
        {
            return null;
        }
        
        return FindRootParentRecursive(gameObject);
    }

    private static GameObject FindRootParentRecursive(GameObject gameObject)
    {
        if (!ObjectUtil.IsNull(gameObject.transform.parent))
        {
            return FindRootParentRecursive(gameObject.transform.parent.gameObject);
        }

        return gameObject;
    }

    public static bool IsReplayObject(this GameObject value)
    {
        if (value == null)
        {
            return false;
        }

        RegistrableIdentity registrableIdentity = value.GetComponent<RegistrableIdentity>();

        if (!ObjectUtil.IsNotNull(registrableIdentity))
        {
            return false;
        }

        return registrableIdentity.IsRegistredOnType(RegistryType.Replay);
    }

    public static void ToReplayGameObject(this GameObject value)
    {
        // Adding only when the object is not already a replay object keeps the registry from
        // getting a second entry for it.
        if (IsReplayObject(value))
        {
            return;
        }
        
        RegistryService.GetRegistry().Add(value, RegistryType.Replay);
    }

    public static void ToNotReplayGameObject(this GameObject value)
    {
        // Removes only when the object is currently registered as replay; null or untracked
        // objects are left alone.
        if (!IsReplayObject(value))
        {
            return;
        }

        RegistryService.GetRegistry().Remove(value, RegistryType.Replay);
    }

    public static T GetOrAddComponent<T>(this GameObject value) where T : Component
    {
        T component = value.GetComponent<T>();
        
        if (ObjectUtil.IsNull(component))
        {
            component = value.AddComponent<T>();
        }

        return component;
    }
    
    public static bool HasComponent<T>(this GameObject value) where T : Component
    {
        Component component = value.GetComponent<T>();
        
        return ObjectUtil.IsNotNull(component);
    }

    public static void RemoveComponent<T>(this GameObject value) where T : Component
    {
        if (HasComponent<T>(value))
        {
            // Destroys only the first T found, immediately, and allowDestroyingAssets set to true
            // lets it remove components from prefab assets too.
            Object.DestroyImmediate(value.GetComponent<T>(), true);
        }
    }

}
