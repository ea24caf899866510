/*
 * Edits the trigger list of the exercise held by the ExerciseTemplate given to Init. New triggers
 * get a random id, a suffixed unique name, visibility and halo type 0, then SetItem either
 * modifies the stored trigger with that id or adds it. Scene GameObjects are tracked in a public
 * ObjectList that other code can read, and adding or removing one raises TriggerAdded or
 * TriggerRemoved. Validate returns 9 for a duplicate name, 20 for failing scripts and 0 otherwise.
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

public class TrainingManagerEditorTriggersManager : ITrainingManagerEditorItemsManager<TMTrigger, int> {
    
    private TellaDor.ExerciseTemplate _exerciseTemplate;

    /// <summary>
    /// Public so other code can read the registered trigger objects; the private setter keeps this
    /// one instance, though its contents can still be changed from outside.
    /// </summary>
    public List<GameObject> ObjectList { get; private set; } = new List<GameObject>();

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMTrigger item) {

        // The trigger found by id doubles as the target of ModifyTrigger; a null result means the
        // item is added.
        TMTrigger trigger = _exerciseTemplate.TrainingManagerExercise.GetTrigger(item.Id);
        
        if (ObjectUtil.IsNotNull(trigger))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifyTrigger(item, trigger);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddTrigger(item);
        }
    }
    
    public int AddOrModify(string name, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled, bool visible)
    {
        TMTrigger item = new TMTrigger();
        // The id is a Guid hash; a clash with a stored id turns the add into a modification of
        // that trigger.
        item.Id = Guid.NewGuid().GetHashCode();
        item.Name = GenerateName(name);
        item.Position = position;
        item.Angle = rotation;
        item.Size = scale;
        item.Enabled = enabled;
        item.Visible = visible;
        item.HaloType = 0;

        SetItem(item);
        return item.Id;
    }

    private string GenerateName(String baseName)
    {
        // Tries suffixes 0 through the trigger count; with triggers zone_0 and zone_1 stored,
        // zone_2 is returned.
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.Triggers.Count; i++) 
        {
            String nameAux = baseName + "_" + i;
            if (CanUseName(nameAux)) {
                return nameAux;
            }
        }

        return baseName;
    }

    private bool CanUseName(string name) 
    {
        foreach (var tmAsset in _exerciseTemplate.TrainingManagerExercise.Triggers) 
        {
            if (tmAsset.Name.Equals(name)) 
            {
                return false;
            }
        }

        return true;
    }

    public int AddOrModify(TMTrigger item)
    {
        SetItem(item);
        return item.Id;
    }

    public TMTrigger GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetTrigger(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveTrigger(id);
    }

    /// <summary>
    /// All names are checked before any scripts, so a duplicate name returns 9 even when scripts
    /// would also fail.
    /// </summary>
    public int Validate()
    {
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.Triggers)
        {
            if (!Unique(item.Name)) 
            {
                return 9;
            }
        }

        if (!IsScriptsCodeOK()) {
            return 20;
        }

        return 0;
    }

    /// <summary>
    /// Needs an ItemController on each object or one of its children; a missing one makes
    /// GetComponentInChildren return null and the call throw.
    /// </summary>
    private bool IsScriptsCodeOK() {
        foreach (var item in ObjectList) {
            ItemController tr = item.GetComponentInChildren<ItemController>();
            if (!tr.IsScriptsCodeOK()) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Looks up TriggerController and returns the first failing trigger's name, or an empty string
    /// when all pass.
    /// </summary>
    public string FirstWrongItem() {
        foreach (var item in ObjectList) {
            TriggerController tr = item.GetComponentInChildren<TriggerController>();
            if (!tr.IsScriptsCodeOK()) {
                return tr.Trigger.Name;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// True only for exactly one exact match; a name that no trigger has returns false.
    /// </summary>
    public bool Unique(string name)
    {
        int count = 0;
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.Triggers) {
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
    /// Both events carry no arguments, so a handler must read ObjectList to see what changed.
    /// </summary>
    public event Action TriggerAdded;
    public event Action TriggerRemoved;

    public void AddObject(GameObject gameObject)
    {
        ObjectList.Add(gameObject);
        // Listeners are notified only when at least one handler is attached.
        TriggerAdded?.Invoke();
    }

    public void RemoveObject(GameObject gameObject)
    {
        ObjectList.Remove(gameObject);
        // Raised even when the object was not in the list.
        TriggerRemoved?.Invoke();
    }

    /// <summary>
    /// Clearing raises no event, unlike AddObject and RemoveObject, so listeners are not told the
    /// list emptied.
    /// </summary>
    public void ClearObjectList()
    {
        ObjectList.Clear();
    }
    
    /// <summary>
    /// Uses GetComponent, so the ItemController must be on the registered object itself rather than
    /// on a child.
    /// </summary>
    public void SaveScripts()
    {
        foreach (var item in ObjectList)
        {
            item.GetComponent<ItemController>().SaveScripts();
        }
    }
}
