/*
 * Records vehicle telemetry while a session is recorded: it loads the signal lists, opens a
 * per-session file, and on the record service's start event launches two coroutines plus network
 * sending. One coroutine pushes the Babel signal values to the output service every
 * BabelTelemetrydeltaTime seconds. The other writes a semicolon-separated header, then one line
 * every deltaTime seconds to the file. Both loops run while _canWrite is true, so FinalizeInScene
 * ends them by clearing it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Zenject;
using UnityEngine;
using TellaDor.Services.Network;
using VehicleDynamics;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryService : MonoService,
                                    ITelemetryService,
        ISceneService
    {
        [Inject]
        IContextService context;
        [Inject]
        IDataBusService busService;
        [Inject]
        INetworkService netService;
        [Inject]
        IOrchestrator orchestrator;
        [Inject]
        IOutputService outputService;
        [Inject]
        IVehicleService vehicleService;
        [Inject]
        ICoroutineService coroutineService;
        [Inject]
        INetworkMessageService netMesssageService;
        [Inject]
        IGlobalTelemetryService _globalTelemetryService;
        [Inject]
        IRecordService recordService;
        /// <summary>
        /// Seconds between file lines, and the step added to each line's timestamp.
        /// </summary>
        public float deltaTime = 1;
        /// <summary>
        /// Seconds between pushes of Babel signal values to the output service.
        /// </summary>
        public float BabelTelemetrydeltaTime = 0.1f;

        /// <summary>
        /// Both sequences come from TelemetryConfig.GetConfig in LoadData; telemetryData is null
        /// before that and after FinalizeInScene.
        /// </summary>
        IEnumerable<TelemetryData> telemetryData;
        IEnumerable<TelemetryData> babelTelemetryData;
        NetTelemetryManager netTelemetry;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        StreamWriter 	_writer;
        /// <summary>
        /// True from the record start until FinalizeInScene; it gates both coroutine loops and
        /// tells FinalizeInScene whether WriteInfo already owns the writer.
        /// </summary>
        bool			_canWrite;
        TelemetryToBabel telemetryToBabelData;

        bool hasTelemetryFile;


        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance reports failure and returns before subscribing or opening any
            // file.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                {
                    OnServiceFailed(this, ServiceStartTypes.SERVICE_START_REACTIVATED, ServiceFailedTypes.SERVICE_FAIL_ALREADY_INSTANCED, string.Format("Service {0} has been instanced twice", ServiceName));
                }
                return;
            }

            _globalTelemetryService.SubscribeTelemetryService(this);

            LoadData();
            // The file is opened here, before recording starts, so it exists even if recording
            // never begins; only WriteInfo writes to it, and FinalizeInScene closes it if
            // recording never began.
            OpenReplayFile();
            netTelemetry = new NetTelemetryManager();

            //RecordService event
            recordService.OnStartRecord += OnStartRecord;

            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        void OpenReplayFile()
        {
            if (!Directory.Exists("Temp"))
            {
                Directory.CreateDirectory("Temp");
            }
            string fileName = BuildFileName();
            _writer = new StreamWriter(fileName);
            _writer.AutoFlush = true;
        }

        void OnStartRecord()
        {
            // Detaching first makes this run once even if the record service raises the event
            // again.
            recordService.OnStartRecord -= OnStartRecord;


            _canWrite = true;
            StartCoroutine(TelemetryToBabel());
            StartCoroutine(WriteInfo(telemetryData));
            netTelemetry.InitSendMode(netService, netMesssageService, coroutineService, telemetryData);
        }


        public void FinalizeInScene()
        {
            _globalTelemetryService.UnsubscribeTelemetryService();
            if (!_canWrite && ObjectUtil.IsNotNull(_writer))
            {
                // The handler is detached here too, because OnStartRecord never ran to detach
                // itself.
                recordService.OnStartRecord -= OnStartRecord;
                _writer.Close();
            }
            // Clearing the flag lets each coroutine loop exit at its next wake-up; WriteInfo's
            // using block then disposes the writer.
            _canWrite = false;
            if (ObjectUtil.IsNotNull(netTelemetry))
            {
                netTelemetry.Close();
            }
            telemetryData = null;
            IsServiceReady = false;
        }


        public void OnExerciseEndInScene()
        {

        }


        public float GetValue(TelemetryId id)
        {
            return TelemetryConfig.GetDataForId(id).ToValueFloat();
        }


        public bool TryGetValue(TelemetryId id, out float value)
        {
            value = TelemetryConfig.GetDataForId(id).ToValueFloat();
            // A reading of exactly -1 is treated as absent, so a genuine -1 value also returns
            // false.
            return value != -1;
        }


        public bool ContainsId(TelemetryId id)
        {
            // Requires LoadData to have run; LINQ Contains throws when telemetryData is null.
            return telemetryData.Contains(TelemetryConfig.GetDataForId(id));
        }


        void LoadData()
        {
            // A missing TelemetryToBabel asset logs an error and raises OnServiceFailed, but
            // loading still continues into GetConfig.
            telemetryToBabelData = vehicleService.StaticInfo.TelemetryToBabel;
            if (ObjectUtil.IsNull(telemetryToBabelData))
            {
                Debug.LogError("TelemetryService Default Babel Telemetry File not found.");

                if (ObjectUtil.IsNotNull(OnServiceFailed))
                {
                    OnServiceFailed(this, ServiceStartTypes.SERVICE_START_CHECK, (ServiceFailedTypes)VehicleService.SERVICE_FAIL_BABEL_NOT_FOUND, "Default Babel Telemetry File not found.");
                }
            }

            TelemetryConfig.GetConfig(busService,vehicleService.StaticInfo.TelemetryFilter, telemetryToBabelData, out telemetryData, out babelTelemetryData);
        }

        IEnumerator WriteInfo(IEnumerable<TelemetryData> dataToWrite)
        {
            float elapsedTime = 0;
            // The wait length is fixed when the coroutine starts, while each timestamp step reads
            // deltaTime afresh.
            WaitForSeconds wait = new WaitForSeconds(deltaTime);
            using (_writer)
            {
                _writer.WriteLine(BuildHeaderLine(dataToWrite));
                // One fixed-update wait separates the header from the first data line.
                yield return new WaitForFixedUpdate();
                while (_canWrite)
                {
                    // Reads the telemetryData field, the same sequence OnStartRecord passes in;
                    // timestamps are nominal, e.g. 0, 1, 2 with deltaTime 1, not measured time.
                    _writer.WriteLine(BuildTelemetryLine(telemetryData, elapsedTime));
                    elapsedTime += deltaTime;
                    yield return wait;
                }
            }
            _writer.Close();
        }

        IEnumerator TelemetryToBabel()
        {
            WaitForSeconds wait = new WaitForSeconds(BabelTelemetrydeltaTime);
            while (_canWrite)
            {
                TelemetryLineForBabel(babelTelemetryData);
                yield return wait;
            }
        }

        string BuildHeaderLine(IEnumerable<TelemetryData> data)
        {
            // Example with two signals: "Timestamp;h1;h2;Replay", matching the column order
            // BuildTelemetryLine writes.
            string valuesLine = "Timestamp";
            foreach (var item in data)
            {
                valuesLine += ";" + item.ToHeaderString();
            }
            valuesLine += ";Replay";

            return valuesLine;
        }

        void TelemetryLineForBabel(IEnumerable<TelemetryData> data)
        {
            foreach (var item in data)
            {
                outputService.WriteValue(item.ToBabelSignal(), item.ToValueFloat());
            }
        }

        string BuildTelemetryLine(IEnumerable<TelemetryData> data, float elapsedTime)
        {
            StringBuilder valuesLine = new StringBuilder();
            // Produces "elapsed;v1;...;vn;index", with the record service's current index under
            // the Replay column.
            valuesLine.Append(elapsedTime.ToString());
            foreach (var item in data)
            {
                valuesLine.Append(";");
                valuesLine.Append(item.ToValueString());
            }
            valuesLine.Append(";");
            valuesLine.Append(recordService.CurrentIndex);
            return valuesLine.ToString();
        }

        string BuildFileName()
        {
            // A relative path, so it resolves under the process's working directory, where
            // OpenReplayFile creates Temp.
            return "Temp/telemetry_" + context.GetVariableValue<string>("SessionID").AddExtension("smkt");
        }

        public bool ExistsTelemetryInfo()
        {
            return true;
        }
    }
}
