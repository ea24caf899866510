/*
 * Runs the external NitgenProgram.exe fingerprint program as a dependency-injected global service
 * that Zenject ticks each frame. CheckIsWorking and ReadFingerPrint start the program from the
 * Fingerprint folder under the application data path, passing file names as arguments. The
 * process's Exited handler only sets a flag; Tick then checks for the reader.ok token or loads the
 * three fingerprint files, choosing by the _reading flag set at launch. Each answer goes out
 * through one of the two instance events as a single bool, and read data stays in the three
 * properties.
 */
using System;
using System.Diagnostics;
using System.IO;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

public class NitgenFingerprintService : IFingerprintService, IGlobalService, IService, ITickable
{
    public string SocratesFingerprint { get; private set; }

    public string ProSimuladorFingerprint { get; private set; }

    public string WSQFingerprint { get; private set; }

    public string ServiceName { get { return "NitgenFingerprintService"; } }
    public bool IsServiceReady { get; private set; }

    public event Action<bool> IsWorkingAnswerReceived;

    public event Action<bool> ReadFingerprintDone;

    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;

    private const string MISSING_MSG = "FingerprintReader missing.";

    private Process _nitgenProcess;

    private bool _reading;

    private bool _processExited;

    /// <summary>
    /// The service needs no setup, so it is marked ready and announces that at once.
    /// </summary>
    public void GlobalInitialization()
    {
        IsServiceReady = true;
        if (OnServiceReady != null)
        {
            OnServiceReady.Invoke(this);
        }
    }

    public void CancelRead()
    {
    }

    public void CheckIsWorking()
    {
        try
        {
            // _reading is set before launching because Tick reads it once the process exits; false
            // selects the token check.
            _reading = false;
            LaunchProcess();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            if (this.IsWorkingAnswerReceived != null)
            {
                this.IsWorkingAnswerReceived(false);
            }
        }
    }

    public void ReadFingerPrint()
    {
        try
        {
            _reading = true;
            LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            ReadFingerprintDone(false);
        }
    }

    public void Tick()
    {
        // Exited is raised off the main thread, so the handler only sets this flag and the result
        // is handled here on the next tick.
        if (!_processExited) return;

        _processExited = false;
        if (_reading)
        {
            _reading = false;
            GetFingerprintFiles();
        }
        else
        {
            GetTokenFile();
        }
    }

    private void InstanceIsWorking()
    {
        try
        {
            _reading = false;
            LaunchProcess();
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            IsWorkingAnswerReceived(false);
        }
    }

    private void InstanceReadFingerprint()
    {
        try
        {
            _reading = true;
            LaunchProcess("fingerText.txt", "fingerImage.txt", "fingerWSQ.txt");
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            ReadFingerprintDone(false);
        }
    }

    private void LaunchProcess()
    {
        // The check run passes reader.ok and two empty names; the reader counts as working if that
        // file exists after the program exits.
        LaunchProcess("reader.ok", string.Empty, string.Empty);
    }

    private void LaunchProcess(string textFile, string imageFile, string wsqFile)
    {
        _nitgenProcess = new Process();
        string applicationPath = FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/";
        _nitgenProcess.StartInfo.WorkingDirectory = applicationPath;
        _nitgenProcess.StartInfo.FileName = applicationPath + "NitgenProgram.exe";
        _nitgenProcess.StartInfo.Arguments = textFile + " " + imageFile + " " + wsqFile;
        _nitgenProcess.StartInfo.UseShellExecute = false;
        _nitgenProcess.StartInfo.CreateNoWindow = true;
        _nitgenProcess.EnableRaisingEvents = true;
        // Each launch creates a new Process and handler, so _nitgenProcess holds only the latest
        // process.
        _nitgenProcess.Exited += OnProcessExit;
        _nitgenProcess.Start();
    }

    private void OnProcessExit(object sender, EventArgs e)
    {
        _processExited = true;
    }

    private void GetTokenFile()
    {
        try
        {
            string path = FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/reader.ok";
            // The token is deleted once seen, so a later check cannot pass on a stale file.
            bool readerWorking = File.Exists(path);
            if (readerWorking)
            {
                File.Delete(path);
            }
            if (this.IsWorkingAnswerReceived != null)
            {
                this.IsWorkingAnswerReceived(readerWorking);
            }
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());
            if (this.IsWorkingAnswerReceived != null)
            {
                this.IsWorkingAnswerReceived(false);
            }
        }
    }

    private void GetFingerprintFiles()
    {
        try
        {
            string applicationPath = FileNamesPaths.GetApplicationDataPath() + "/Fingerprint/";
            // A read or delete failure reports false, though properties read before the failure
            // already hold new values.
            this.SocratesFingerprint = File.ReadAllText(applicationPath + "fingerText.txt");
            this.ProSimuladorFingerprint = File.ReadAllText(applicationPath + "fingerImage.txt");
            this.WSQFingerprint = File.ReadAllText(applicationPath + "fingerWSQ.txt");
            File.Delete(applicationPath + "fingerText.txt");
            File.Delete(applicationPath + "fingerImage.txt");
            File.Delete(applicationPath + "fingerWSQ.txt");
        }
        catch (Exception ex)
        {
            Debug.LogError(ex.ToString());

            if (this.ReadFingerprintDone != null)
            {
                this.ReadFingerprintDone(false);
            }
            return;
        }

        // Success is raised outside the try, so an exception from a subscriber is not caught and
        // turned into a false answer.
        if (ReadFingerprintDone != null)
        {
            this.ReadFingerprintDone(true);
        }
    }
}
