using UnityEngine;
using System;

/// <summary>
/// A class for running the session batch from Unity. 
/// </summary>
public class SMKsessionBatch
{
	/// <summary>
	/// Log category of this system.
	/// </summary>
	const string LOG_CAT = "SMKsessionBatch";

	/// <summary>
	/// Opens up a background access process to run the session batch.
	/// </summary>
	public static void RunSessionBatch()
	{
		// Skipped in the editor, so the batch only runs from a built player.
		if (Application.isEditor)
			return;

		try
		{
			System.Diagnostics.Process process = new System.Diagnostics.Process();

			// set up process to run SMKsessionBatch
			process.StartInfo.WorkingDirectory = FileNamesPaths.GetApplicationPath();
			Debug.Log("SMKsessionBatchRun batch WorkingDirectory " + process.StartInfo.WorkingDirectory);
			process.StartInfo.FileName = Application.dataPath + "/Managed/" + "SMKsessionBatch.exe";
			// Shell execute must be off for CreateNoWindow to hide the console.
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.CreateNoWindow = true;
			process.EnableRaisingEvents = false;
			// Start returns without waiting for the batch. A failure is only logged, so the caller
			// carries on.
			process.Start(); // run process
		}
		catch (Exception ex)
		{
			Debug.LogError("SMKsessionBatch Error running SMKSessionBatch " + ex.Message);
		}
	}

	/// <summary>
	/// Runs the final batch file.
	/// </summary>
	public static void RunFinalBatch()
	{
		if (Application.isEditor)
			return;

		try
		{
			// set up process to run system
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
			{
				// hide batch window
				WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
				WorkingDirectory = FileNamesPaths.GetApplicationPath().Replace("//", "/").Replace("/", "\\"),
				Arguments = "",
				FileName = "FinalBatch.bat" // run file
			});
		}
		catch (Exception ex)
		{
			Debug.LogError("SMKsessionBatch Error running FinalBatch" + ex.Message);
		}
	}
}
