/*
 * Binds the shared script panel to the exercise's runtime scripts through parameterless methods.
 */
using MojoSharp.IO;
using MojoSharp.Parseator.Report;
using TellaDor.Services;
using TMPro;
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MojoRuntimeController : MojoPanelController
{
	public void SaveScripts()
	{
		SaveScripts(this.tmGlobalService.Exercise.TrainingManagerExercise.RuntimeScripts);
	}

	/// <summary>
	/// Restore reads the list held by the runtime scripts manager, not the exercise list that
	/// SaveScripts writes to.
	/// </summary>
	public void Restore()
	{
		ReadScripts(this.tmGlobalService.TMRuntimeScriptsManager.GetItems());
	}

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
