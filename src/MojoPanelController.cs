/*
 * Edits one item's scripts in a set of tabs, each tab button mapped to an input field, and moves
 * that text to and from script files in the exercise folder. SaveScripts writes each non-empty tab
 * and registers it in the given list, and ReadScripts fills the tabs back from such a list; both
 * match tabs to scripts by button name. Validation parses either the files on disk or the unsaved
 * tab text and reports through the popup controller. Construct must have run first, since the
 * save, read, validate and editor methods use the injected services.
 */
using System.Collections.Generic;
using System.IO;
using Leap.Unity;
using MojoSharp.IO;
using MojoSharp.Parseator.Report;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MojoPanelController : MonoBehaviour
{
	[System.Serializable]
	public class ButtonTabDictionary : SerializableDictionary<Button, TMP_InputField>
	{
	}

	[SerializeField]
	private ButtonTabDictionary tabs;

	[SerializeField]
	private TrainingManager.UI.InfoPopupController popupController;

	protected TrainingManagerEditorGlobalService tmGlobalService;

	private TMRuntimeDialog tmRuntimeDialog;
	private ITrainingManagerEditorSceneService tmSceneService;

	private const string unsavedScriptTitle = "The file does not exist";
	private const string unsavedScriptDescription = "The file you are trying to open with an external text editor does not exist. To create it, please add some content to the script and save the exercise.";	

	public ButtonTabDictionary getTabs
	{
		get
		{
			return tabs;
		}
	}

	[Inject]
	void Construct(ITrainingManagerEditorGlobalService tmGlobalService,
		TMRuntimeDialog tmRuntimeDialog, ITrainingManagerEditorSceneService tmSceneService)
	{
		// The as cast leaves this field null if the injected service is not the concrete
		// TrainingManagerEditorGlobalService, and every later use of it would then throw.
		this.tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;

		this.tmRuntimeDialog = tmRuntimeDialog;
		this.tmSceneService = tmSceneService;
	}


	/// <summary>
	/// Enables every other tab button and hides its field, then disables the chosen button and
	/// shows its field, so one tab is shown; the button must be a key of tabs.
	/// </summary>
	public void SwitchTab(Button newTabButton)
	{
		foreach (var keyValuePair in tabs)
		{
			if (keyValuePair.Key != newTabButton)
			{
				keyValuePair.Key.interactable = true;
				keyValuePair.Value.gameObject.SetActive(false);
			}
		}

		newTabButton.interactable = false;
		tabs[newTabButton].gameObject.SetActive(true);
	}

	public void SaveScripts(List<TMScript> tmScriptList, string itemName = null)
	{
		foreach (KeyValuePair<Button, TMP_InputField> keyValuePair in tabs)
		{
			string text = keyValuePair.Value.text;

			// The name of the file will be the game object name (item-who-is-creating-this) plus the button name
			string buttonName = keyValuePair.Key.name;
			// For item Car1 and a tab button named OnStart the file is Car1_OnStart.
			string fileName = ObjectUtil.IsNull(itemName) ? this.gameObject.name + "_" + buttonName : itemName + "_" + buttonName;

			// Only the last folder of the exercise path is kept, so a path ending in Exercises/Ex1
			// yields Ex1.
			string folder = Path.GetFileName(this.tmGlobalService.ExercisePath);

			TMScript script = new TMScript
			{
				MethodName = buttonName,
				FileName = fileName,
				Folder = folder
			};

			// An empty tab removes its script from the list and queues the file for deletion
			// instead of writing an empty file.
			if (text != string.Empty)
			{
				tmScriptList.AddWithCheck(script);

				FileIO.WriteScript(text, folder, fileName);
			}

			else
			{
				tmScriptList.RemoveWithCheck(script);

				this.tmGlobalService.AddScriptToRemove(fileName);
			}
		}
	}

	public void ReadScripts(List<TMScript> tmScriptList)
	{
		foreach (TMScript script in tmScriptList)
		{
			string scriptContent = FileIO.ReadScript(Path.GetFileName(tmGlobalService.ExercisePath), script.FileName);

			// Add script content to each widget
			foreach (var keyValuePair in tabs)
			{
				// Scripts whose MethodName matches no tab button are read but not shown.
				if (keyValuePair.Key.name == script.MethodName)
				{
					keyValuePair.Value.text = scriptContent;
				}
			}
		}
	}

	public void Validate(List<TMScript> scriptList)
	{
		string errorList = string.Empty;

		foreach (TMScript script in scriptList)
		{
			// Reads each script from disk by its stored folder and file name, so unsaved tab edits
			// are not checked here.
			List<ParseError> parseErrors = ParseReporter.Report(FileIO.ReadScript(script.Folder, script.FileName)).GetAllErrors();

			if (parseErrors.Count > 0)
			{
				errorList += "\n" + script.FileName + ":\n";

				foreach (ParseError parseError in parseErrors)
				{
					errorList += "\n" + parseError.ToString();
				}

				errorList += "\n";
			}
		}

		ShowValidationPanel(errorList != string.Empty, errorList);
	}

	public void ValidateScriptsInDisk()
	{
		List<TMScript> tmScriptList = new List<TMScript>();

		tmScriptList.AddRange(this.tmGlobalService.Exercise.TrainingManagerExercise.RuntimeScripts);
		tmScriptList.AddRange(this.tmGlobalService.Exercise.TrainingManagerExercise.UserVehicleScripts);

		Validate(tmScriptList);
	}

	void ShowValidationPanel(bool errorsFound, string errorList = "")
	{

		// A success popup closes itself after one second through the coroutine, while an error
		// popup stays open.
		if (errorsFound)
		{
			string errorTitle = this.tmGlobalService.Localization.Get(this.tmRuntimeDialog.ErrorTitleText);
			popupController.ShowPopup(errorTitle, errorList, "",this.tmRuntimeDialog.ErrorColor,this.tmRuntimeDialog.ErrorSprite);
		}
		else
		{
			string okTitle = this.tmGlobalService.Localization.Get(this.tmRuntimeDialog.OkTitleText);
			popupController.ShowPopup(okTitle, "", "",this.tmRuntimeDialog.OkColor, this.tmRuntimeDialog.OkSprite);

			// Se cierra el popup de la validaci칩n en 1 segundo, pues se ha enchufado a la normalidad.
			StartCoroutine(ClosePopUpInSeconds(1));

		}

	}

	System.Collections.IEnumerator ClosePopUpInSeconds(int sec)
	{
		yield return new WaitForSeconds(sec);
		this.popupController.ClosePopup();
	}
	/// <summary>
	/// Parses the text still in the tabs, skipping empty ones, and labels each error block with the
	/// tab button name.
	/// </summary>
	public void ValidateScriptsInTabs()
	{
		string errorList = string.Empty;

		foreach (KeyValuePair<Button, TMP_InputField> keyValuePair in tabs)
		{
			string text = keyValuePair.Value.text;

			if (text != string.Empty)
			{
				List<ParseError> parseErrors = ParseReporter.Report(text).GetAllErrors();

				if (parseErrors.Count > 0)
				{
					errorList += "\n" + keyValuePair.Key.name + ":\n";

					foreach (ParseError parseError in parseErrors)
					{
						errorList += "\n" + parseError.ToString();
					}

					errorList += "\n";
				}
			}
		}

		ShowValidationPanel(errorList != string.Empty, errorList);
	}

	/// <summary>
	/// Stops at the first tab whose text has parse errors; empty tabs count as correct.
	/// </summary>
	public bool IsScriptsCodeOk()
	{
		foreach (KeyValuePair<Button, TMP_InputField> keyValuePair in tabs)
		{
			string code = keyValuePair.Value.text;

			if (code != string.Empty)
			{
				List<ParseError> parseErrors = ParseReporter.Report(code).GetAllErrors();

				if (parseErrors.Count > 0)
				{
					return false;
				}
			}
		}

		return true;
	}

	public void OpenWithNotepad(string itemName)
	{
		// Script name is the same as the name of the item
		string scriptsFolder = this.tmGlobalService.ExercisePath + "/scripts";

		foreach (KeyValuePair<Button, TMP_InputField> keyValuePair in tabs)
		{
			// Only the tab whose field is active is opened; its file is
			// ExercisePath/scripts/item_button.ms.
			if (keyValuePair.Value.gameObject.activeSelf)
			{
				string buttonName = keyValuePair.Key.name;

				string fileName = scriptsFolder + @"/" + itemName + "_" + buttonName + ".ms";

				if (!File.Exists(fileName))
				{
					popupController.ShowPopup(MojoPanelController.unsavedScriptTitle, MojoPanelController.unsavedScriptDescription, "",this.tmRuntimeDialog.ErrorColor,this.tmRuntimeDialog.ErrorSprite);
				}
				else
				{
					this.tmSceneService.StartCheckingHash(fileName, keyValuePair.Value);

					// Quoting keeps a path with spaces a single argument to the editor.
					fileName = "\"" + fileName + "\"";
					try
					{
						System.Diagnostics.Process.Start("notepad++.exe", fileName);
					}
					catch (System.ComponentModel.Win32Exception)
					{
						System.Diagnostics.Process.Start("notepad.exe", fileName);
					}
				}
			}
		}
	}

    public void Refresh(string itemName)
	{
		foreach (KeyValuePair<Button, TMP_InputField> keyValuePair in tabs)
		{
			if (keyValuePair.Value.gameObject.activeSelf)
			{
				string scriptsFolder = this.tmGlobalService.ExercisePath + "/scripts";

				string buttonName = keyValuePair.Key.name;

				string fileName = scriptsFolder + @"/" + itemName + "_" + buttonName + ".ms";

				keyValuePair.Value.text = FileIO.ReadScript(fileName);

				// Stops after the first active tab, so at most one field is reloaded.
				break;
			}
		}
	}
}
