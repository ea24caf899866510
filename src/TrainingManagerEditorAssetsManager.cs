/*
 * Edits the asset list of the exercise held by the ExerciseTemplate given to Init, which must run
 * before any member that reads the exercise. New assets get a random integer id and a name made
 * unique by a numeric suffix, then pass through SetItem, which either modifies the stored asset
 * with that id or adds the item. Separately, scene GameObjects registered with AddObject are
 * walked to check and save each one's scripts. Validate returns 0 when every name is unique and
 * every script passes, or an error code otherwise.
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

public class TrainingManagerEditorAssetsManager : ITrainingManagerEditorAssetsManager<TMAsset, int >, ITrainingManagerEditorItemsManager<TMAsset, int>, IAssetManagerContainer {

    private TellaDor.ExerciseTemplate _exerciseTemplate;

    private List<GameObject> objectList = new List<GameObject>();

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMAsset item)
    {
        // The id lookup decides the path: when an asset with this id exists it is passed as the
        // second argument to ModifyAsset, otherwise the item is added as new.
        TMAsset asset = _exerciseTemplate.TrainingManagerExercise.GetAsset(item.Id);

        if (ObjectUtil.IsNotNull(_exerciseTemplate.TrainingManagerExercise.GetAsset(item.Id))) 
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyAsset(item, asset);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddAsset(item);
        }
    }

    public int AddOrModify(string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale,
        bool enabled) {
        TMAsset item = new TMAsset();
        InitializeAsset(item, name, guid, position, rotation, scale, enabled);
        SetItem(item);
        return item.Id;
    }
    
    private void InitializeAsset(TMAsset tmAsset, string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale,
        bool enabled) {
        // The hash of a fresh Guid gives a random 32-bit id; if it matches a stored id, SetItem
        // modifies that asset instead of adding one.
        tmAsset.Id = Guid.NewGuid().GetHashCode();
        tmAsset.Name = GenerateName(name);
        // Prefab keeps the name as passed in, while Name carries the generated suffix.
        tmAsset.Prefab = name;
        tmAsset.Guid = guid;
        tmAsset.Position = position;
        tmAsset.Angle = rotation;
        tmAsset.Size = scale;
        tmAsset.Enabled = enabled;
    }

    private string GenerateName(String baseName) {
        // Tries suffixes 0 through Count in turn; for example, with Count 2 and assets named
        // crate_0 and crate_1, both are taken and crate_2 is returned.
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Assets.Count; i++) {
            String nameAux = baseName + "_" + i;
            if (CanUseName(nameAux)) {
                return nameAux;
            }
        }

        return baseName;
    }

    /// <summary>
    /// Uses an exact, case-sensitive match against every stored asset name.
    /// </summary>
    private bool CanUseName(string name) {
        foreach (var tmAsset in _exerciseTemplate.TrainingManagerExercise.Assets) {
            if (tmAsset.Name.Equals(name)) {
                return false;
            }
        }

        return true;
    }

    public int AddOrModify(TMAsset item)
    {
        SetItem(item);
        return item.Id;
    }

    public TMAsset GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetAsset(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveAsset(id);
    }

    /// <summary>
    /// Returns 10 at the first asset whose name is not unique, then 21 if any registered object's
    /// scripts fail; since names are checked first, a duplicate name hides a script error.
    /// </summary>
    public int Validate()
    {
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.Assets) {
            if (!Unique(item.Name)) {
                return 10;
            }
        }
        
        if (!IsScriptsCodeOK()) {
            return 21;
        }

        return 0;
    }

    /// <summary>
    /// Each registered object needs an ItemController on itself or a child; otherwise
    /// GetComponentInChildren returns null and the next call throws.
    /// </summary>
    private bool IsScriptsCodeOK() {
        foreach (var item in objectList) {
            ItemController ac = item.GetComponentInChildren<ItemController>();
            if (!ac.IsScriptsCodeOK()) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Looks up AssetController and returns the name of the first asset whose scripts fail, or an
    /// empty string when all of them pass.
    /// </summary>
    public string FirstWrongItem() {
        foreach (var item in objectList) {
            AssetController ac = item.GetComponentInChildren<AssetController>();
            if (!ac.IsScriptsCodeOK()) {
                return ac.Asset.Name;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// True only when exactly one stored asset has this name, so a name that no asset uses also
    /// returns false.
    /// </summary>
    public bool Unique(string name)
    {
        int count = 0;
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.Assets) {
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
    /// The object list is kept apart from the exercise data: DeleteItem leaves it unchanged, and
    /// RemoveObject leaves the stored assets unchanged.
    /// </summary>
    public void AddObject(GameObject gameObject) {
        objectList.Add(gameObject);
    }

    public void RemoveObject(GameObject gameObject) {
        objectList.Remove(gameObject);
    }

    public void ClearObjectList() {
        objectList.Clear();
    }

    /// <summary>
    /// Asks the ItemController found on or under each registered object to save its scripts, in
    /// list order.
    /// </summary>
    public void SaveScripts() {
        foreach (var item in objectList) {
            item.GetComponentInChildren<ItemController>().SaveScripts();
        }
    }
}
