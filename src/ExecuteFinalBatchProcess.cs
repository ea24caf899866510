/*
 * Starts FinalBatch.bat from the application folder in a hidden window and returns without waiting
 * for it; a start failure is logged, not rethrown.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ExecuteFinalBatchProcess : MonoBehaviour
{
    public static void Run()
    {
        try
        {
            // The file name is built by plain concatenation, so GetApplicationPath must end with a
            // path separator.
            ProcessStartInfo startInfo = new ProcessStartInfo
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                WorkingDirectory = FileNames.GetApplicationPath(),
                FileName = FileNames.GetApplicationPath() + "FinalBatch.bat",
                Arguments = ""
            };
            Process.Start(startInfo);
            Debug.Log(">>Proceso final batch");
        }
        catch (Exception e )
        {
            Debug.LogException(e);
            Debug.LogError("ExecuteFinalBatchProcess ERROR: Proceso finalBatch no ejecutado\n");
        }
    }
}
