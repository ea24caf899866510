/*
 * Edits the pallet list of the exercise held by the ExerciseTemplate given to Init, which must be
 * called before use. AddOrModify creates a pallet with a random id, a suffixed unique name and
 * optional type, weight, shader and physics settings, then SetItem either modifies the stored
 * pallet with the same id or adds it. Registered scene GameObjects are kept in a separate list
 * whose only job here is saving their scripts.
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

public class TrainingManagerEditorPalletsManager : ITrainingManagerEditorItemsManager<TMPallet, int> {
    
    private TellaDor.ExerciseTemplate _exerciseTemplate;

    private List<GameObject> objectList = new List<GameObject>();

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    /// <summary>
    /// The pallet found by id is both the switch and the target: if present, ModifyPallet receives
    /// it as the stored pallet, otherwise the item is added.
    /// </summary>
    public void SetItem(TMPallet item) {

        TMPallet pallet = _exerciseTemplate.TrainingManagerExercise.GetPallet(item.Id);

        if (ObjectUtil.IsNotNull(pallet))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyPallet(item, pallet);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddPallet(item);
        }
    }

    public int AddOrModify(TMPallet item)
    {
        SetItem(item);
        return item.Id;
    }

    /// <summary>
    /// Omitted optional arguments give an enabled pallet with type 0, weight 0, shader type 0 and
    /// physics on.
    /// </summary>
    public int AddOrModify(string name, Vector3 position, Vector3 rotation, bool enabled = true, int type = 0, float weight = 0, int shaderType = 0, bool physics = true) {
        TMPallet item = new TMPallet();
        // The id is a Guid hash; if it equals a stored pallet's id, SetItem modifies that pallet
        // instead of adding a new one.
        item.Id = Guid.NewGuid().GetHashCode();
        item.Name = GenerateName(name);
        item.Position = position;
        item.Angle = rotation;
        item.Enabled = enabled;
        item.Type = type;
        item.Weight = weight;
        item.ShaderType = shaderType;
        item.Physics = physics;

        SetItem(item);
        return item.Id;
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemovePallet(id);
    }

    public TMPallet GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetPallet(id);
    }

    /// <summary>
    /// True only when exactly one pallet has this exact name; zero matches also give false.
    /// </summary>
    public bool Unique(string name) {
        int count = 0;
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.Pallets) {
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
    /// Tries name_0 up to name_Count; for example, with one pallet called box_0, box_0 is taken and
    /// box_1 is returned.
    /// </summary>
    private string GenerateName(String baseName) {
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Pallets.Count; i++) {
            String nameAux = baseName + "_" + i;
            if (CanUseName(nameAux)) {
                return nameAux;
            }
        }

        return baseName;
    }

    private bool CanUseName(string name) {
        foreach (var tmAsset in _exerciseTemplate.TrainingManagerExercise.Pallets) {
            if (tmAsset.Name.Equals(name)) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// The object list is kept apart from the pallet data; DeleteItem does not remove the matching
    /// GameObject.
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
    /// Uses GetComponent, so the ItemController must sit on the registered object itself, not on a
    /// child, or the call throws.
    /// </summary>
    public void SaveScripts() {
        foreach (var item in objectList) {
            item.GetComponent<ItemController>().SaveScripts();
        }
    }
}
