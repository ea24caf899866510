/*
 * Edits the spawn points of the exercise held by the ExerciseTemplate given to Init, including
 * which one is the initial point. New points get a random id and a suffixed unique name, and
 * SetItem either modifies the stored point with that id or adds it. SwapLastToFirstAndSetAsInitial
 * reorders the list and moves the initial flag. Registered scene GameObjects form a separate list
 * used to check and save scripts. Validate requires at least one point, exactly one initial point,
 * unique names and passing scripts.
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
using TellaDor.Services;
using Zenject;

public class TrainingManagerEditorSpawnPointsManager : ITrainingManagerEditorItemsManager<TMSpawnPoint, int> {
    
    private TellaDor.ExerciseTemplate _exerciseTemplate;
    [Inject] private IGameObjectCreationService _gameObjectCreationService;

    private List<GameObject> objectList = new List<GameObject>();


    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMSpawnPoint item) {
        // The point found by id is reused as the target of ModifySpawnPoint; when none is found,
        // the item is added instead.
        TMSpawnPoint spawnPoint = _exerciseTemplate.TrainingManagerExercise.GetSpawnPoint(item.Id);

        if (ObjectUtil.IsNotNull(spawnPoint))
        {
            _exerciseTemplate.TrainingManagerExercise.ModifySpawnPoint(item, spawnPoint);
        }
        else
        {
            _exerciseTemplate.TrainingManagerExercise.AddSpawnPoint(item);
        }
    }

    public int AddOrModify(string name, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled) {
        TMSpawnPoint item = new TMSpawnPoint();
        // A Guid hash gives a random int id; if it equals a stored id, SetItem modifies that point
        // instead of adding one.
        item.Id = Guid.NewGuid().GetHashCode();
        item.Name = GenerateName(name);
        item.Position = position;
        item.Angle = rotation;
        item.Enabled = enabled;
        // The new point is marked initial only when GetInitialSpawnPoint returns null; for
        // example, the first point added to an empty list becomes initial and the next ones do
        // not.
        item.InitialSpawnPoint = _exerciseTemplate.TrainingManagerExercise.GetInitialSpawnPoint() == null;

        SetItem(item);
        return item.Id;
    }

    private string GenerateName(String baseName) 
    {
        // Tries suffixes 0 to Count; with points start_0 and start_1 and Count 2, start_2 is
        // returned.
        for (int i = 0; i <= _exerciseTemplate.TrainingManagerExercise.SpawnPoints.Count; i++) 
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
        // Case-sensitive exact comparison against every stored spawn point name.
        foreach (var tmAsset in _exerciseTemplate.TrainingManagerExercise.SpawnPoints) 
        {
            if (tmAsset.Name.Equals(name)) 
            {
                return false;
            }
        }

        return true;
    }

    public int AddOrModify(TMSpawnPoint item)
    {
        SetItem(item);
        return item.Id;
    }

    public TMSpawnPoint GetItem(int id)
    {
        return _exerciseTemplate.TrainingManagerExercise.GetSpawnPoint(id);
    }

    public void DeleteItem(int id)
    {
        _exerciseTemplate.TrainingManagerExercise.RemoveSpawnPoint(id);
    }

    /// <summary>
    /// Moves the last spawn point to index 0 and marks it initial; it throws on an empty list, and
    /// any other point already marked initial loses its flag.
    /// </summary>
    public void SwapLastToFirstAndSetAsInitial(Vector3 eulerAngles) {
        List<TMSpawnPoint> sps = _exerciseTemplate.TrainingManagerExercise.SpawnPoints;
        foreach (var sp in sps) { sp.InitialSpawnPoint = false; }
        int lastIndex = sps.Count-1;
        TMSpawnPoint spawnPointAux = sps[lastIndex];
        spawnPointAux.InitialSpawnPoint = true;
        spawnPointAux.Angle = eulerAngles;
        
        // Removing before inserting keeps the count the same; for points A, B, C the list becomes
        // C, A, B with C marked initial.
        sps.RemoveAt(lastIndex);
        sps.Insert(0, spawnPointAux);
    }
    
    public int Validate() {
         // Checks run in a fixed order: an empty list gives 6, a second initial point gives 5 at
         // once, a non-unique name gives 8, no initial point gives 7, and failing scripts give 19.
         // Because the loop returns early, a duplicate name on a point after the second initial
         // one is reported as 5, not 8.
         if (_exerciseTemplate.TrainingManagerExercise.SpawnPoints.Count == 0) {
             return 6;
         }
 
         var initialSpawnPoints = 0;
         foreach (var item in _exerciseTemplate.TrainingManagerExercise.SpawnPoints) {
             if (item.InitialSpawnPoint) {
                 initialSpawnPoints++;

                 if (initialSpawnPoints > 1) {
                     return 5;
                 }
             }
             
             if (!Unique(item.Name)) {
                 return 8;
             }
         }

         if (initialSpawnPoints == 0) {
             return 7;
         }
         
         if (!IsScriptsCodeOK())
         {
             return 19;
         }
         
         return 0;
    }

    /// <summary>
    /// Requires exactly one match, so a name that no point has also fails.
    /// </summary>
    public bool Unique(string name) {
        int count = 0;
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.SpawnPoints) 
        {
            if (item.Name.Equals(name)) 
            {
                count++;
            }
        }

        if (count != 1) 
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Each registered object must carry an ItemController on itself or a child, or
    /// GetComponentInChildren returns null and the call throws.
    /// </summary>
    private bool IsScriptsCodeOK()
    {
        foreach (var item in objectList) {
            ItemController spnp = item.GetComponentInChildren<ItemController>();
            if (!spnp.IsScriptsCodeOK()) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Looks up SpawnPointController and returns the name of the first point whose scripts fail, or
    /// an empty string when all pass.
    /// </summary>
    public string FirstWrongItem() {
        foreach (var item in objectList) {
            SpawnPointController spnp = item.GetComponentInChildren<SpawnPointController>();
            if (!spnp.IsScriptsCodeOK()) {
                return spnp.SpawnPoint.Name;
            }
        }

        return string.Empty;
    }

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
    /// GetComponent looks only at the object itself, unlike the checks above, which also search
    /// children.
    /// </summary>
    public void SaveScripts() {
        foreach (var item in objectList) {
            item.GetComponent<ItemController>().SaveScripts();
        }
    }
}
