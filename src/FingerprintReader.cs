/*
 * Gives a static facade over one scene-surviving instance that drives the external
 * NitgenProgram.exe fingerprint program. IsWorking and ReadFingerprint start the program with file
 * names as arguments. When it exits, the Exited handler only sets a flag, and the next Update uses
 * the reading flag to choose between checking for the reader.ok token and loading the three
 * fingerprint files. Each answer goes out through one of the two static events as a single bool,
 * and read data stays in the static properties.
 */
using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class FingerprintReader : MonoBehaviour
{
    public static event Action<bool> IsWorkingAnswerReceived;

    public static event Action<bool> ReadFingerprintDone;

    public static string SocratesFingerprint { get; private set; }

    public static string ProSimuladorFingerprint { get; private set; }

    public static string WSQFingerprint { get; private set; }

    private const string missingMsg = "FingerprintReader missing.";

    /// <summary>
    /// Set by the first Awake; IsWorking and ReadFingerprint answer false at once while no instance
    /// exists.
    /// </summary>
    private static FingerprintReader instance;

    private Process NitgenProcess;

    private bool reading;

    private bool processExited;

    public static void IsWorking()
    {
        if (instance)
        {
            instance.InstanceIsWorking();
        }
        else
        {
            IsWorkingAnswerReceived(false);
        }
    }

    public static void ReadFingerprint()
    {
        if (instance)
        {
            instance.InstanceReadFingerprint();
        }
        else
        {
            ReadFingerprintDone(false);
        }
    }

    /// <summary>
    /// Only unsubscribes the exit handler, so the running program is not stopped and no answer
    /// event is raised for that run.
    /// </summary>
    public static void CancelRead()
    {
        if (instance)
        {
            instance.NitgenProcess.Exited -= instance.OnProcessExit;
        }
    }

    private void Awake()
    {
        // The first instance is kept across scene loads, and any later copy destroys its own
        // GameObject.
        if (!instance)
        {
            instance = this;
            UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
        }
        else
        {
            UnityEngine.Object.Destroy(base.gameObject);
        }
    }

    /// <summary>
    /// Exited fires off Unity's main thread, so the result is handled here on the next frame
    /// instead of in the handler.
    /// </summary>
    private void Update()
    {
        if (processExited)
        {
            processExited = false;

            if (reading)
            {
                reading = false;
                GetFingerprintFiles();
            }
            else
            {
                GetTokenFile();
            }
        }
    }

    private void InstanceIsWorking()
    {
        try
        {
            // reading must be set before launching, because Update reads it once the process
            // exits.
            reading = false;
            LaunchProcess();
        }
        catch (Exception)
        {
            IsWorkingAnswerReceived(false);
        }
    }

    private void InstanceReadFingerprint()
    {
        try
        {
            reading = true;
            LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
        }
        catch (Exception)
        {
            ReadFingerprintDone(false);
        }
    }

    private void LaunchProcess()
    {
        // The check run passes reader.ok as its only file name; whether that file exists after
        // exit is the answer.
        LaunchProcess("reader.ok", string.Empty, string.Empty);
    }

    private void LaunchProcess(string textFile, string imageFile, string wsqFile)
    {
        NitgenProcess = new Process();
        string applicationPath = FileNames.GetApplicationPath() + "Data/Fingerprint/";
        NitgenProcess.StartInfo.WorkingDirectory = applicationPath;
        NitgenProcess.StartInfo.FileName = applicationPath + "NitgenProgram.exe";
        // File names are joined with single spaces, so a name containing spaces would split into
        // more arguments.
        NitgenProcess.StartInfo.Arguments = textFile + " " + imageFile + " " + wsqFile;
        NitgenProcess.StartInfo.UseShellExecute = false;
        NitgenProcess.StartInfo.CreateNoWindow = true;
        NitgenProcess.EnableRaisingEvents = true;
        NitgenProcess.Exited += OnProcessExit;
        NitgenProcess.Start();
    }

    private void OnProcessExit(object sender, EventArgs e)
    {
        processExited = true;
    }

    private void GetTokenFile()
    {
        try
        {
            string path = FileNames.GetApplicationPath() + "Data/Fingerprint/reader.ok";
            // The token is deleted once seen, so a later check cannot pass on a stale file.
            bool num = File.Exists(path);
            if (num)
            {
                File.Delete(path);
            }
            IsWorkingAnswerReceived(num);
        }
        catch (Exception)
        {
            IsWorkingAnswerReceived(false);
        }
    }

    private void GetFingerprintFiles()
    {
        try
        {
            string applicationPath = FileNames.GetApplicationPath() + "Data/Fingerprint/";
            // All three files must be read and deleted before success is reported; a failure at
            // any step reports false, though properties read before it keep their new values.
            SocratesFingerprint = File.ReadAllText(applicationPath + "fingerText.txt");
            ProSimuladorFingerprint = File.ReadAllText(applicationPath + "fingerImage.txt");
            WSQFingerprint = File.ReadAllText(applicationPath + "fingerWSQ.txt");
            File.Delete(applicationPath + "fingerText.txt");
            File.Delete(applicationPath + "fingerImage.txt");
            File.Delete(applicationPath + "fingerWSQ.txt");
            ReadFingerprintDone(true);
        }
        catch (Exception)
        {
            ReadFingerprintDone(false);
        }
    }
}
