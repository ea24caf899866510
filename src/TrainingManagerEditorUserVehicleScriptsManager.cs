/*
 * Exposes the exercise's user-vehicle script list to the editor: scripts are added with
 * AddWithCheck and read through GetItems, which returns the exercise's own list. Validate reads
 * each script from its folder and file name, parses it, and returns 18 at the first with any
 * error.
 */
using System.Collections.Generic;
using MojoSharp.Parseator.Report;
using MojoSharp.IO;
using MojoSharp.Parseator;
using MojoSharp.Validation;
using MojoSharp.Parseator.Validation;
using TrainingManager;

public class TrainingManagerEditorUserVehicleScriptsManager : ITrainingManagerEditorItemsManager<TMScript, string> {

    private TellaDor.ExerciseTemplate _exerciseTemplate;

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMScript item) {

    }

    /// <summary>
    /// Adds through the exercise's list and returns the file name as the script's key.
    /// </summary>
    public string AddOrModify(TMScript item)
    {
        _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts.AddWithCheck<TMScript>(item);
        return item.FileName;
    }

    public TMScript GetItem(string filename)
    {
        return null;
    }

    public List<TMScript> GetItems()
    {
        return _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts;
    }

    public void DeleteItem(string filename)
    {

    }

    /// <summary>
    /// Reads and parses every script on each call, stopping at the first error; an empty list
    /// returns 0.
    /// </summary>
    public int Validate() {
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.UserVehicleScripts) {
            if (ParseReporter.Report(FileIO.ReadScript(item.Folder,item.FileName)).GetAllErrors().Count > 0)
            {
                return 18;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Always true, because no name check is done for these scripts.
    /// </summary>
    public bool Unique(string name) {
        return true;
    }
}
