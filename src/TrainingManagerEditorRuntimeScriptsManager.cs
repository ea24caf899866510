/*
 * Exposes the exercise's runtime script list to the editor: scripts are added with AddWithCheck
 * and read back through GetItems, which returns the exercise's own list, so changes to it change
 * the exercise. Validate reads each script from its folder and file name, parses it, and returns
 * 17 at the first script that reports any error.
 */
using System.Collections.Generic;
using MojoSharp.Parseator.Report;
using MojoSharp.IO;
using MojoSharp.Parseator;
using MojoSharp.Validation;
using MojoSharp.Parseator.Validation;
using TrainingManager;

public class TrainingManagerEditorRuntimeScriptsManager : ITrainingManagerEditorItemsManager<TMScript, string> {

    private TellaDor.ExerciseTemplate _exerciseTemplate;

    public void Init(TellaDor.ExerciseTemplate et)
    {
        _exerciseTemplate = et;
    }

    public void SetItem(TMScript item) {

    }

    /// <summary>
    /// Goes straight to the exercise's list; the file name returned is the key callers use for this
    /// script.
    /// </summary>
    public string AddOrModify(TMScript item)
    {
        _exerciseTemplate.TrainingManagerExercise.RuntimeScripts.AddWithCheck<TMScript>(item);
        return item.FileName;
    }

    public TMScript GetItem(string filename)
    {
        return null;
    }

    public List<TMScript> GetItems()
    {
        return _exerciseTemplate.TrainingManagerExercise.RuntimeScripts;
    }

    public void DeleteItem(string filename)
    {

    }

    /// <summary>
    /// Reads and parses every script on each call, stopping at the first failing one, and returns 0
    /// when the list is empty.
    /// </summary>
    public int Validate() {
        foreach (var item in _exerciseTemplate.TrainingManagerExercise.RuntimeScripts)
        {
            if (ParseReporter.Report(FileIO.ReadScript(item.Folder, item.FileName)).GetAllErrors().Count > 0)
            {
                return 17;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Always true, because this manager does no name check.
    /// </summary>
    public bool Unique(string name) {
        return true;
    }
}
