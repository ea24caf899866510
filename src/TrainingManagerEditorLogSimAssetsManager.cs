/*
 * Edits the LogSim asset list of the exercise held by the ExerciseTemplate given to Init, which
 * must be called first. AddOrModify builds a new asset with a random id and a name suffixed to be
 * unique among LogSim assets, then SetItem either modifies the stored asset with that id or adds
 * the item. GameObjects registered through AddObject form a separate list used only to check and
 * save scripts. Validate returns 0 when all names are unique and all scripts pass, 10 for a
 * duplicate name and 22 for failing scripts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MojoSharp.Validation;
using MojoSharp.Parseator.Validation;
using MojoSharp.Parseator;
using TrainingManager;
using MojoSharp.Parseator.Report;
using MojoSharp.IO;
using MojoSharp;

public class TrainingManagerEditorLogSimAssetsManager : ITrainingManagerEditorAssetsManager<TMLogSimAsset, int >, ITrainingManagerEditorItemsManager<TMLogSimAsset, int>, IAssetManagerContainer {

    private TellaDor.ExerciseTemplate _exerciseTemplate;

    private List<GameObject> objectList = new List<GameObject>();

    public void Init(TellaDor.ExerciseTemplate et) {
        _exerciseTemplate = et;
    }

    public void SetItem(TMLogSimAsset item) {
        // Looks the id up once to get the asset to modify; a non-null result sends the item to
        // ModifyLogSimAsset together with that stored asset, otherwise the item is added.
        TMLogSimAsset asset = _exerciseTemplate.TrainingManagerExercise.GetLogSimAsset(item.Id);

        if (ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.GetLogSimAsset(item.Id))) 
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyLogSimAsset(item, asset);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddLogSimAsset(item);
        }
    }

    public int AddOrModify(string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale,
        bool enabled) 
    {
        TMLogSimAsset item = new TMLogSimAsset();
        InitializeLogSimAsset(item, name, guid, position, rotation, scale, enabled);
        SetItem(item);
        return item.Id;
    }
    
    private void InitializeLogSimAsset(TMLogSimAsset tmLogSimAsset, string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale,
        bool enabled) {
        // A random id from a fresh Guid's hash; if it equals an existing LogSim asset's id,
        // SetItem modifies that asset instead of adding.
        tmLogSimAsset.Id = Guid.NewGuid().GetHashCode();
        tmLogSimAsset.Name = GenerateName(name);
        // Prefab receives the unsuffixed name, and only Name is made unique.
        tmLogSimAsset.Prefab = name;
        tmLogSimAsset.Guid = guid;
        tmLogSimAsset.Position = position;
        tmLogSimAsset.Angle = rotation;
        tmLogSimAsset.Size = scale;
        tmLogSimAsset.Enabled = enabled;
    }

    private string GenerateName(String baseName)
    {
        // Counts suffixes upward from 0 up to the LogSim asset count; for example, with names
        // truck_0 and truck_2 stored, truck_0 is taken and truck_1 is returned.
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.LogSimAssets.Count; i++) 
        {
            String nameAux = baseName + "_" + i;
            if (CanUseName(nameAux)) 
            {
                return nameAux;
            }
        }

        return baseName;
    }

    private bool CanUseName(string name) 
    {
        // Exact, case-sensitive name comparison over every stored LogSim asset.
        foreach (var tmAsset in _exerciseTemplate.TrainingManagerExercise.LogSimAssets) 
        {
            if (tmAsset.Name.Equals(name)) 
            {
                return false;
            }
        }

        return true;
    }

    public int AddOrModify(TMLogSimAsset item)
    {
        SetItem(item);
        return item.Id;
    }

    public TMLogSimAsset GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetLogSimAsset(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveLogSimAsset(id);
    }

    /// <summary>
    /// Name uniqueness is checked before scripts, so a duplicate name returns 10 even when some
    /// scripts would also fail with 22.
    /// </summary>
    public int Validate()
    {
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.LogSimAssets) {
            if (!Unique(item.Name)) {
                return 10;
            }
        }

        if (!IsScriptsCodeOK()) {
            return 22;
        }
        return 0;
    }

    /// <summary>
    /// Every registered object must carry an ItemController on itself or a child, or
    /// GetComponentInChildren returns null and the call throws.
    /// </summary>
    private bool IsScriptsCodeOK()
    {
        foreach (var item in objectList) {
            ItemController ac = item.GetComponentInChildren<ItemController>();
            if (!ac.IsScriptsCodeOK()) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Reports by LogSimAssetController, returning the first failing asset's name or an empty
    /// string when none fail.
    /// </summary>
    public string FirstWrongItem() {
        foreach (var item in objectList) {
            LogSimAssetController ac = item.GetComponentInChildren<LogSimAssetController>();
            if (!ac.IsScriptsCodeOK()) {
                return ac.LogSimAsset.Name;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Requires exactly one match, so zero matches return false just as duplicates do.
    /// </summary>
    public bool Unique(string name)
    {
        int count = 0;
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.LogSimAssets) {
            if (item.Name.Equals(name)) {
                count++;
            }
        }

        if (count != 1) {
            return false;
        }

        return true;
    }


    /// <summary>
    /// Registering an object leaves the exercise data unchanged; the object list and the LogSim
    /// asset list are kept in step only by the callers.
    /// </summary>
    public void AddObject(GameObject gameObject) 
    {
        objectList.Add(gameObject);
    }

    public void RemoveObject(GameObject gameObject) 
    {
        objectList.Remove(gameObject);
    }

    public void ClearObjectList() 
    {
        objectList.Clear();
    }

    /// <summary>
    /// Saves scripts through the ItemController found on or under each registered object, in
    /// registration order.
    /// </summary>
    public void SaveScripts() {
        foreach (var item in objectList) 
        {
            item.GetComponentInChildren<ItemController>().SaveScripts();
        }
    }
}
