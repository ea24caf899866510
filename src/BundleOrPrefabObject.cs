/*
 * Holds one Unity object, taken either from the serialized prefab field or, for other sources,
 * from the bundle service by asset name and extension. Init must run first, and Get returns
 * whatever has been loaded so far.
 */
using System;

using Sirenix.OdinInspector;

using TellaDor.Services;

using Object = UnityEngine.Object;

[Serializable]
public class BundleOrPrefabObject
{
    public LoadFromSource getFrom = LoadFromSource.Prefab;

    public Object prefab;
    
    public string assetName;
    public string extension;

    private Object loadedObject;
    
    private IBundleService bundleService;


    public void Init(IBundleService bundleService)
    {
        this.bundleService = bundleService;
        Load();
    }

    public bool IsAvailable()
    {
        return this.loadedObject != null;
    }

    public T Get<T>() where T : Object
    {
        // This is a direct cast, so a wrong T throws InvalidCastException; before anything is
        // loaded it returns null.
        return (T)loadedObject;
    }

    private void Load()
    {
       if (getFrom == LoadFromSource.Prefab)
       {
           Load(prefab);
           return;
       }
       
       LoadFromBundles();
    }

    private void Load(Object item)
    {
        loadedObject = item;
    }

    private void LoadFromBundles()
    {
        bundleService.LoadAsset(StringUtils.ToBundleStringWithExtension(assetName, extension), Load);
    }
}
