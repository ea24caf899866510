/*
 * Shuts the application down from a coroutine started on the given ICoroutineService. Every public
 * entry point starts the same private iterator. When Babel is active, the iterator first closes
 * Babel input and 3DOF and waits CloseDelay seconds. It then either runs
 * SMKsessionBatch.RunFinalBatch (for RestartApp) or launches the requested external program, and
 * finally calls Application.Quit.
 */
using System;
using System.Collections.Generic;
using System.IO;

using TellaDor.Services;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

using Debug = UnityEngine.Debug;

public static class AppQuit
{
    private const float CloseDelay = 5.0f;
    
    //ASYNC Close App
    public static void CloseApp(ICoroutineService coroutineService)
    {
        // No program path is passed, so LaunchExternalApp gets empty strings and returns at once,
        // and the app simply quits.
        coroutineService.StartCoroutine(new object(), CloseApp(false));
    }
    
    //ASYNC Close App
    public static void CloseApp(ICoroutineService coroutineService, string appRoot, string fileName, string arguments="")
    {
        coroutineService.StartCoroutine(new object(), CloseApp(false, appRoot, fileName, arguments));
    }

    public static void RestartApp(ICoroutineService coroutineService)
    {
        coroutineService.StartCoroutine(new object(), CloseApp(true));
    }
    
    static IEnumerator<float> CloseApp(bool runFinalBatch=false, string appRoot="", string fileName="", string arguments="")
    {
        if (BabelInput.Exists() && BabelInput.IsActive())
        {
            //Stop babel
            BabelInput.CloseBabel();
            SMK3DOFHandler.Close3DOF();

            yield return CoroutineUtils.WaitForSeconds(CloseDelay);
        }

        yield return CoroutineUtils.WaitForSeconds(0f);

        if (runFinalBatch)
        {
            SMKsessionBatch.RunFinalBatch();
        }
        else
        {
            LaunchExternalApp(appRoot, fileName, arguments);
        }

        Application.Quit();
    }

    public static void LaunchExternalApp(string appRoot, string fileName, string arguments)
    {
        // If either value is empty, nothing is launched; the coroutine still goes on to
        // Application.Quit.
        if (string.IsNullOrEmpty(appRoot) || string.IsNullOrEmpty(fileName))
        {
            return;
        }
        
        System.Diagnostics.Process process = new System.Diagnostics.Process();

        System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
        processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized;
        processStartInfo.WorkingDirectory = appRoot;
        processStartInfo.FileName = fileName;
        processStartInfo.Arguments = arguments;
        process.StartInfo = processStartInfo;
        process.Start();
    }

    public static string AppRoot()
    {
        // The parent of Application.dataPath is the folder that holds the data folder; forward
        // slashes become backslashes to give a Windows-style path.
        DirectoryInfo parent = (new DirectoryInfo(Application.dataPath)).Parent;
        return parent.FullName.Replace("/", "\\");
    }
}
