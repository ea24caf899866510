using System;
using TellaDor;
using TellaDor.Services;
using System.Collections.Generic;
using TellaDor.Configuration;
using System.Linq;
using TellaDor.Exceptions;
using TellaDor.ZMS;
using TellaDor.HUD;
using System.Diagnostics;
using TellaDor.Services.Replay;
using TellaDor.Factories;
using TellaDor.Services.Registry;
using TellaDor.Services.WorkFlow;
using TellaDor.Services.Locutions;
using System.Collections;
using TellaDor.Services.RemoteFile;
using TellaDor.Services.TrainingManager;
using TellaDor.SimulatorModes;

using UnityEngine;
using Zenject;

/// <summary>
/// Global installer that execute all services necessary in the excecution of the TellaDor (Library/FAPS_NBS)
/// </summary>
public class GlobalInstaller : JALTALORMonoInstaller{

    /// <summary>
    /// Maintain the relation between the parameters (like Backlights) with the Hud or 3d Models.
    /// </summary>
    private Dictionary<string, string> DescriptorToComponent;

    /// <summary>
    /// List that contains all parameters such as backlight button. 
    /// For this example the sit will use instead of the real parameter, the specified parameter that have the real parameter assigned
    /// </summary>
    private List<Param> TypeHudPrefabMap;

    public SessionTimeManager SessionTimeManager;

    public LocalizationDataSetting LocalizationDataSetting;

    /// <summary>
    /// Zenject method to initialize clases and inject objects
    /// </summary>
    public override void InstallBindings()
    {
        this.InitializeLog();

        //Cerramos el programa de babel que ahora no lo usamos

        var proc = System.Diagnostics.Process.GetProcessesByName("BabelCalibration");
        // Any running calibration process is asked to close its main window before the simulator
        // installs its own input.
        if (proc.Length != 0)
        {
            foreach (Process p in proc)
            {
                p.CloseMainWindow();
            }
        }

        Container.Bind<IExerciseConfiguration>().To<ExerciseConfiguration>().AsTransient();

        var configuration = new TellaDor.Configuration.Configuration();
        configuration.Initialize();

        

        // The static Configuration must be set before GetCurrentMode and the parsers below, which
        // read from it.
        Configuration = configuration;
        
        Container.BindInstance<TellaDor.Configuration.IConfiguration>(configuration);
        Container.BindInstance<TellaDor.Configuration.IConfigurationWritable>(configuration).WhenInjectedInto<IConfigurationSettingsWritter>();

        SimMode = new SimulatorModes();
        // InstallationMode is fixed at startup while Mode starts with the same value.
        SimMode.InstallationMode = SimMode.Mode = GetCurrentMode();

        Container.BindInstance<ISimulatorModes>(SimMode);

        //Init Workflow
        Container.BindInterfacesTo<WorkflowService>().AsSingle();

        //Load Descriptors To Component
        ParseDescriptorToComponentHandler(Application.dataPath + "/configuration/hud/Resources/DescriptorsToHandler.xml");

        //Load default parameters
        ParseTypeHudElement (Application.dataPath + "/configuration/hud/Resources/DefaultParameters.xml");

        // Defaults to single-instance checking; only an explicit "0" disables it.
        string isSingleInstance = "1";

        try
        {
            Configuration.TryGetValue("Configuration_ForceSingleInstance", out isSingleInstance);
        }
        catch (JALTALORException)
        {
            //No se ha encontrado la clave no hacemos nada
        }

        if (!isSingleInstance.Equals("0"))
        {
            var processList = System.Diagnostics.Process.GetProcesses();
            var aux = new System.Collections.ArrayList();
            // Names are read one by one inside try because reading a process name can throw for
            // processes that have exited or are inaccessible; those are skipped.
            for (int i = 0; i < processList.Length; i++)
            {
                try
                {
                    aux.Add(processList[i].ProcessName);
                }
                catch
                {

                }
            }
            // The name snapshot is stored before CheckNumInstancesByProject, which reads it.
            Configuration.validProcesses = aux.ToArray(typeof(string)) as string[];

            CheckNumInstancesByProject();
        }

        //Localization
        Container.BindInterfacesTo<LocalizationService>().AsSingle();
        Container.BindInstance(LocalizationDataSetting).WhenInjectedInto<LocalizationService>();

        //Event Hub
        Container.Bind<IEventHUB>().To<EventHUB>().AsSingle();

        //Student
        Container.Bind<IStudent>().To<BaseStudent>().AsSingle();

        //Instructor
        Container.Bind<IInstructor>().To<BaseInstructor>().AsSingle();

        if (SimMode.IsTrainingManagerMode())
        {
            //GUI
            //GUI - installer
            Container.BindInterfacesTo<PseudoSimescarGUIService>()
                .FromComponentInNewPrefabResource("TMGUIManager").AsSingle();
        }
        else
        {
            //GUI
            //GUI - installer
            Container.BindInterfacesTo<PseudoSimescarGUIService>()
                .FromComponentInNewPrefabResource("ObrirexCarGUIManager").AsSingle();
        }

        

        Container.BindInstance(DescriptorToComponent).WithId("descriptorsToComponents");
        // The HUD element list is visible only to IGUIService implementations.
        Container.BindInstance(TypeHudPrefabMap).WithId("typeHudElements").WhenInjectedInto<IGUIService>();

        Container.Bind<IPOFactory>().To<POFactory>().AsCached();

        // AsCached on both bindings shares a single POFactory between IPOFactory and IDisposable
        // so the same instance is disposed.
        Container.Bind<IDisposable>().To<POFactory>().AsCached();

        Container.Bind<FsmFactory>().AsSingle();

        Container.Bind<SessionTimeManager>()
            .FromComponentInNewPrefab(SessionTimeManager).AsSingle().NonLazy();

        //NET
        this.InstallNet();

        //RemoteFile
        this.InstallRemoteFile();

        this.InstallRegistry();

        this.InstallSignals();

        Container.Bind<GlobalOrchestratorFromList>().AsSingle();

        this.InstallTrainingManager();

        this.InstallLocutions();
    }

    /// <summary>
    /// Return the different modes of the simulator
    /// </summary>
    /// <returns></returns>
    private static Mode GetCurrentMode()
    {
        string productRoot;
        Configuration.TryGetValue("Product_Root", out productRoot);

        // "TM" is matched case-insensitively; the "PI" check is case-sensitive and matches
        // anywhere in the value, so TM takes precedence.
        if (productRoot.Equals("TM", StringComparison.OrdinalIgnoreCase))
        {
            return Mode.TrainingManager;
        }
        if (productRoot.Contains("PI"))
        {
            return Mode.Instructor;
        }

        return Mode.Simulation;
    }

    private void InstallTrainingManager()
    {
        if (SimMode.InstallationMode == TellaDor.SimulatorModes.Mode.TrainingManager)
        {
            //Init TM Editor Global Service
            Container.BindInterfacesAndSelfTo<TrainingManagerEditorGlobalService>().AsSingle();
            Container.BindInterfacesAndSelfTo<TMRuntimeDialog>().FromComponentInNewPrefabResource("TMRuntimeDialog").AsSingle();
        }
        else
        {
            //Initiialize TM Global Service
            Container.BindInterfacesTo<TrainingManagerGlobalService>().AsSingle();
        }
    }

    /// <summary>
    /// Initialize the Locution Services
    /// </summary>
    private void InstallLocutions()
    {
        Container.BindInterfacesTo<GlobalLocutionService>().FromComponentInNewPrefabResource("GlobalLocutionService").AsSingle();
    }

    /// <summary>
    /// Initialize all Signals for the simulator
    /// </summary>
    private void InstallSignals()
    {
        // SignalBusInstaller must run before any DeclareSignal call.
        SignalBusInstaller.Install(Container);

        //Invocado en caso de ser necesario volver al menu principal o cerrar el programa
        Container.DeclareSignal<ExitGUIControlSignal>();

        //Invocado en caso de ser necesario mostrar un mensaje de error
        Container.DeclareSignal<ErrorGUIControlSignal>();

        // Replay pause and play signals are declared only in instructor mode; firing them in other
        // modes fails since they are undeclared.
        if (SimMode.InstallationMode == Mode.Instructor)
        {
            //Invocado cuando se quiere pausar la repeticion
            Container.DeclareSignal<PauseReplaySignal>();

            //Invocado cuando se quiere continuar una repeticion
            Container.DeclareSignal<PlayReplaySignal>();
        }


        Container.DeclareSignal<StartSpawnSignal>();
        Container.DeclareSignal<EndSpawnSignal>();
        Container.DeclareSignal<VehicleEnterInZone>();
    }

    /// <summary>
    /// Initialize all app related services
    /// </summary>
    private void InstallNet()
    {
        Container.BindInterfacesTo<SimNetworkManager>()
            .FromComponentInNewPrefabResource("NetworkManager").AsSingle();

        Container.BindInterfacesTo<NetworkMessageService>()
            .FromComponentInNewPrefabResource("NetworkMessages").AsSingle();
    }

    /// <summary>
    /// Initialize all remotefile related services
    /// </summary>
    private void InstallRemoteFile()
    {
        Container.Bind<ReplayFileManager>().To<ReplayFileManager>().AsSingle();

        //RemoteFileManager
        Container.Bind<RemoteFileManager>().To<RemoteFileManager>().AsSingle().NonLazy();

        //RemoteFileService
        Container.BindInterfacesTo<RemoteFileService>().AsSingle();
    }

    /// <summary>
    /// Install registry service
    /// </summary>
    private void InstallRegistry()
    {
        Container.BindInterfacesTo<RegistryService>()
            .FromComponentInNewPrefabResource("RegistryService").AsSingle();
    }

    #region Start

    /// <summary>
    /// Update Log to Debug with simulator version and timestamp
    /// </summary>
    private void InitializeLog()
    {
        string logTag = typeof(GlobalInstaller).ToString();

        // The session log takes every line from here on (one a run); CloseLogAction hands it on at the end.
        if (!(UnityEngine.Debug.unityLogger.logHandler is TellaDor.Log.FileLogHandler))
        {
            new TellaDor.Log.FileLogHandler();
        }
        Container.BindInstance((TellaDor.Log.FileLogHandler)UnityEngine.Debug.unityLogger.logHandler);

        // The hh specifier gives a 12-hour clock with no AM/PM marker.
        UnityEngine.Debug.Log(String.Format("{0} ---- Starting Simulator at {1:yyyy/MM/dd hh:mm:ss}", logTag, DateTime.Now));
        UnityEngine.Debug.Log (logTag + " Initializing Installer ");
    }

    #endregion

    #region Parser

    protected void ParseDescriptorToComponentHandler(string file)
    {
        DescriptorsToHandler descriptorsToHandler = XMLUtils.ParseMessageFromEncryptedFile<DescriptorsToHandler>(file);
        DescriptorToComponent = new Dictionary<string, string>();

        foreach (var desc in descriptorsToHandler.Common)
        {
            // Dictionary.Add throws on a duplicate key, so a key repeated across Common and the
            // mode section stops installation.
            DescriptorToComponent.Add(desc.key, desc.value);
        }

        // TrainingManager mode gets only the Common descriptors.
        if (SimMode.InstallationMode == Mode.Simulation)
        {
            foreach (var desc in descriptorsToHandler.Simulation)
            {
                DescriptorToComponent.Add(desc.key, desc.value);
            }

            return;
        }

        if (SimMode.InstallationMode == Mode.Instructor)
        {
            foreach (var desc in descriptorsToHandler.Pi)
            {
                DescriptorToComponent.Add(desc.key, desc.value);
            }

            return;
        }
    }

    protected void ParseTypeHudElement(string file)
    {
        // Keys of the parsed map are dropped; only the Param values are kept, in dictionary
        // enumeration order.
        Dictionary<string, Param> parameters = ParamUtils.LoadParamFile(file, "map");

        TypeHudPrefabMap = parameters.Values.ToList();
    }

    #endregion

    /// <summary>
    /// Count the instances  of this project
    /// </summary>
    private void CheckNumInstancesByProject()
    {
        // More than one process with this product name means this copy is not the only one
        // running.
        if (System.Diagnostics.Process.GetProcessesByName(Application.productName).Length > 1)
        {
            Configuration.IsOtherSimulatorInstanceRunning = true;
            return;
        }

        // Reset to false before scanning so a previous value cannot persist.
        Configuration.IsOtherSimulatorInstanceRunning = false;

        // Assuring that there is not other instances of the simulator software running.
        foreach (var executable in ConfigurationExternalExecutables.EXECUTABLE_NAMES)
        {
            // Exact, case-sensitive match against the process names captured during install.
            if (Configuration.validProcesses.Contains(executable))
            {
                Configuration.IsOtherSimulatorInstanceRunning = true;
                return;
            }
        }
    }
}
