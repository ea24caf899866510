/*
 * Writes telemetry lines to a timestamped text file. Zenject calls Initialize after injection. It
 * reads the telemetry folder from the injected configuration, opens the file for appending and
 * raises OnServiceReady, or logs the exception and reports it through OnServiceFailed. WriteTrace
 * appends one line per call, and Dispose flushes and closes the writer. The service must therefore
 * be initialized before any trace is written.
 */
using System;
using System.IO;
using Zenject;
using UnityEngine;
using TellaDor.Configuration;

namespace TellaDor.Services
{
public class BasicPersistentService : IPersistentService
{
    public const string SERVICE_NAME = "BasicPersistentService";

    [Inject] private IConfiguration configuration;

    public event ServiceReady           OnServiceReady;
    public event ServiceInitializationFailed   OnServiceFailed;

    private string m_ServiceName = SERVICE_NAME;
    private bool m_IsServiceReady = false;

    /// <summary>
    /// Created only by a successful Initialize. It stays null if opening failed, which is why
    /// Dispose checks it.
    /// </summary>
    StreamWriter file;

    public string ServiceName
    {
        get
        {
            // Falls back to the runtime type name when the stored name is null or empty.
            if (string.IsNullOrEmpty(m_ServiceName))
                m_ServiceName = this.GetType().ToString();
            return m_ServiceName;
        }
    }

    public bool IsServiceReady
    {
        get
        {
            return m_IsServiceReady;
        }
    }
    public void WriteTrace(IPersistent data)
    {
        UnityEngine.Debug.Log("writting line: " + data.PersistentRepresentation);

        // StreamWriter buffers its output, so a line reaches disk only when the buffer fills or
        // Dispose flushes it.
        file.WriteLine(data.PersistentRepresentation);
    }

    public void Dispose()
    {
        Debug.Log("Dispose " + ServiceName);
        if (file != null)
        {
            file.Flush();
            file.Close();
        }
    }

    [Inject]
    public void Initialize()
    {
        Debug.Log("Initialize " + ServiceName);
        try
	    {
            // Once the service is ready, repeated calls do nothing. After a failure the flag stays
            // false, so a later call tries again.
            if (false == m_IsServiceReady)
            {
                DateTime date = DateTime.Now;

                string telemetryPath;
                configuration.TryGetValue("Configuration_TelemetryPath", out telemetryPath);

                // The timestamp runs from the year down to ten-thousandths of a second. Each run
                // therefore gets its own file unless two runs start within the same tenth of a
                // millisecond.
                string persistentPath = telemetryPath + "/Telemetry_" + string.Format("{0:yyyyMMddHHmmssffff}",
                    date) + ".txt";

                Debug.Log("Try to open persistent file in " + persistentPath);
                file = new StreamWriter(persistentPath, true);

                Debug.Log("Service Ready: " + ServiceName);
                m_IsServiceReady = true;
                if (OnServiceReady != null)
                {
                    OnServiceReady(this);
                }
            }            
	    }
	    catch (Exception e)
	    {
	        Debug.LogException(e);
		    Debug.LogError("Error initializing service " + ServiceName);
		    OnServiceFailed?.Invoke(this, ErrorCodes.GROUP_SERVICES, ServiceHelper.INITIALIZATION_ERROR, e.Message);
	    }
    }

    #region ISceneService implementation

    public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        
    }

    public void OnExerciseEndInScene()
    {
        
    }

    public void FinalizeInScene()
    {
        
    }

    #endregion
}
}
