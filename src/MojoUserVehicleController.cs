/*
 * Binds the shared script panel to the exercise's user vehicle scripts through parameterless
 * methods.
 */
using MojoSharp.IO;
using MojoSharp.Parseator.Report;
using TellaDor.Services;
using TMPro;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MojoUserVehicleController : MojoPanelController
{
	public void SaveScripts()
	{
		SaveScripts(this.tmGlobalService.Exercise.TrainingManagerExercise.UserVehicleScripts);
	}

	public void Restore()
	{
		ReadScripts(this.tmGlobalService.TMUserVehicleScriptsManager.GetItems());
	}

	/// <summary>
	/// Validate checks both runtime and user vehicle scripts on disk, not only those of this panel.
	/// </summary>
	public void Validate()
	{
		ValidateScriptsInDisk();
	}

	public void OpenWithNotepad()
	{
		OpenWithNotepad(this.gameObject.name);
	}

    public void Refresh()
	{
		Refresh(this.gameObject.name);
	}
}
