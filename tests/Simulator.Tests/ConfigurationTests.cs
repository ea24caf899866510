/*
 * Checks the configuration (its layers, product root, version and file installer), the simulator
 * modes, the exercise context and its parameter checks, the bundle variants and map, and the
 * scenery loader. Most tests take one of two routes. ProjectContainer builds the project context
 * from the player's own data folder. StationData copies that folder to a temporary station, writes
 * configuration files over the copy, and then Initialized reads a configuration from it directly.
 * Dispose runs after each test, at the start of ProjectContainer, and between the two stations of
 * one test, so no project context, command line, data path or temporary folder carries over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ResourceSystem.AssetBundleSystem;
using ResourceSystem.AssetBundleSystem.Tellador;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Orchestrator.Plugins;
using TellaDor.Services.WorkFlow;
using TellaDor.SimulatorModes;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The configuration (its layers, templates and parameter databases), the simulator mode, the context that holds
    /// the exercise's parameters and the bundle variants that the configuration names.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        /// <summary>
        /// Root of the temporary station folder from the latest StationData call, or null when
        /// there is none. Each call overwrites it, so a test that makes two stations calls Dispose
        /// in between to delete the first one.
        /// </summary>
        private string tempRoot;

        /// <summary>
        /// Runs after each test and also serves as the reset step of ProjectContainer. Each check
        /// lets it run when there is no project context or no temporary folder.
        /// </summary>
        public void Dispose()
        {
            if (ProjectContext.HasInstance)
            {
                // DestroyImmediate, not Destroy, so the old project context is gone before
                // ProjectContainer asks for a new Instance without any frame in between.
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.gameObject);
            }
            // Gives PlayerWorld a null command line, replacing arguments that a test passed to
            // StartedWith for its command-line layer.
            PlayerWorld.StartedWith(null);
            // StationData moved the data path to a temporary copy; later tests read the player's
            // own folder again.
            Application.dataPath = Player.Program.FindDataPath();
            // tempRoot is null when no StationData ran. The recursive delete removes the copied
            // data, the Bundles folder and any files a test wrote there.
            if (tempRoot != null && Directory.Exists(tempRoot))
            {
                Directory.Delete(tempRoot, true);
            }
        }

        /// <summary>
        /// The project container as the player fills it (see ServiceJobsTests).
        /// </summary>
        private DiContainer ProjectContainer()
        {
            // Clears whatever an earlier call or test left, so Instance below always builds a new
            // project context.
            Dispose();
            FrameLoop.Reset();
            // The data path and editor flag are set before the context exists, because its
            // installers read the configuration while the context is built.
            Application.dataPath = Player.Program.FindDataPath();
            Application.isEditor = true;
            // The build's scenes first, so that a scene a test registers never takes their build indices.
            Player.Scenes.Register();
            // Prefabs are registered after the scenes, still before the project context is
            // created.
            Player.Prefabs.Register();
            // Reading Instance creates the project context on first access and runs its
            // installers, so the configuration and services are bound here.
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// A copy of the player's data/ in a station folder of its own, with the given configuration files (paths under
        /// data/configuration) written over it; Application.dataPath points at it.
        /// </summary>
        private string StationData(params (string file, string xml)[] files)
        {
            // A new GUID-named folder each call, so stations never share files. Data sits at
            // tempRoot/station/data. Two levels up from data is tempRoot, which the bundle-map
            // test uses for its Bundles folder.
            tempRoot = Path.Combine(Path.GetTempPath(), "config-tests-" + Guid.NewGuid().ToString("N"));
            string data = Path.Combine(tempRoot, "station", "data");
            string source = Player.Program.FindDataPath();
            // Copies every file of the player's data folder under the same relative path. The
            // target tree is new, so File.Copy without overwrite meets no existing file.
            foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(data, Path.GetRelativePath(source, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // The given files are written after the copy, so each one replaces the player's file
            // at that path or adds a new one with its folders. With no files the station is an
            // exact copy.
            foreach ((string file, string xml) in files)
            {
                string target = Path.Combine(data, "configuration", file);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.WriteAllText(target, xml);
            }
            // The data path moves only once the files exist, so a configuration made after this
            // call reads this station.
            FrameLoop.Reset();
            Application.dataPath = data;
            Application.isEditor = true;
            return data;
        }

        /// <summary>
        /// A parameter file: "key=value" pairs, or "key=[a,b]" for a list of values.
        /// </summary>
        private static string Params(string root, params string[] pairs)
        {
            // Each pair is split at its first '=' only, so a value may itself contain '='. A pair
            // with no '=' makes IndexOf return -1, and Substring throws.
            IEnumerable<string> lines = pairs.Select(pair =>
            {
                string key = pair.Substring(0, pair.IndexOf('='));
                string value = pair.Substring(pair.IndexOf('=') + 1);
                // A bracketed value becomes a list. For example,
                // "Product_AvailableExercises=[FREE_PRACTICE]" gives <Param
                // key="Product_AvailableExercises"><value>FREE_PRACTICE</value></Param>, and
                // "[a,b]" gives two value elements. Values are copied without XML escaping.
                if (value.StartsWith("["))
                {
                    string values = string.Concat(value.Trim('[', ']').Split(',').Select(v => "<value>" + v + "</value>"));
                    return "<Param key=\"" + key + "\">" + values + "</Param>";
                }
                // A plain value becomes an attribute. For example, "Configuration_Country=PT"
                // gives <Param key="Configuration_Country" value="PT" />.
                return "<Param key=\"" + key + "\" value=\"" + value + "\" />";
            });
            // The root name comes from the caller: the tests pass Configuration for
            // Application.xml and the fleet file, and product for product files.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?><" + root + ">" + string.Concat(lines) + "</" + root + ">";
        }

        /// <summary>
        /// The configuration as GlobalInstaller creates it.
        /// </summary>
        private static TellaDor.Configuration.Configuration Initialized()
        {
            // The configuration reads the station that Application.dataPath names, so tests call
            // StationData or ProjectContainer before this.
            TellaDor.Configuration.Configuration configuration = new TellaDor.Configuration.Configuration();
            configuration.Initialize();
            return configuration;
        }

        /// <summary>
        /// Runs on the player's own data folder. The expected values are those of its files:
        /// product SIM, two exercises, two vehicles, one scenery and a popup timeout of 5.
        /// </summary>
        [Fact]
        public void ProjectConfigurationServesTheStationsSettingsProductAndExercises()
        {
            IConfiguration configuration = ProjectContainer().Resolve<IConfiguration>();

            Assert.Equal("SIM", configuration.GetValue("Product_Key"));
            Assert.Equal("1", configuration.GetValue("Configuration_AvailableMonitors"));
            Assert.Equal("OneScreenHudSimulatorConfiguration", configuration.GetValue("Product_Hud_Position_Configuration"));
            Assert.Equal(new[] { "FREE_PRACTICE", "BUS_PRACTICE" }, configuration.ProductExercises);
            Assert.Equal("Testland", configuration.ExerciseTemplatesDB["FREE_PRACTICE"].Scenery);
            Assert.Equal(new[] { "TRUCK_R440", "ARTICULATED_URBAN_BUS" }, configuration.ProductVehicles);
            Assert.Equal(new[] { "Testland" }, configuration.ProductScenes);
            Assert.NotNull(configuration.OriginalSimParametersDB.GetParamByID("SESSION_TIME"));
            Assert.NotNull(configuration.ResultsParametersDB.GetParamByID("RESULTS_SECURITY_ERROR"));
            Assert.Equal(5f, configuration.ClosePopupDefaultTimeout);
        }

        [Fact]
        public void LaterLayersWinTheModelOverTheFileTheCountryOverTheModelTheFleetOverBothThenThePublicCommandLine()
        {
            // Traced by key. Configuration_FPS_MenuRate is 30 in Application.xml, 45 in the CAR
            // file and 90 on the command line, so 90. Configuration_FPS_IngameRate is 30, then 50
            // from the CAR_PT country file, then 55 from the fleet file, so 55.
            // Product_Screen_Number is 2 from CAR, then 4 from CAR_PT.
            StationData(
                ("Application.xml", Params("Configuration", "Configuration_ProductModel=CAR", "Configuration_Country=PT",
                    "Configuration_SpeedDisplay=0", "Configuration_FPS_MenuRate=30", "Configuration_FPS_IngameRate=30",
                    "Configuration_OverheatingTime=100")),
                ("products/product_config_CAR.xml", Params("product", "Product_Root=SIM", "Product_Key=CAR",
                    "Product_Screen_Number=2", "Configuration_SpeedDisplay=1", "Configuration_FPS_MenuRate=45")),
                ("products/byproductsByCountry/product_config_CAR_PT.xml", Params("product", "Product_Screen_Number=4",
                    "Configuration_FPS_IngameRate=50")),
                ("products/SimFleetConfig.xml", Params("Configuration", "Configuration_FPS_IngameRate=55")));
            // "-frames 10" is an argument that names no tested key.
            // "-Configuration_OverheatingTime" is followed by two values, which TryGetValue
            // returns as the list 7, 8. "-Product_Key XX" is expected to have no effect.
            PlayerWorld.StartedWith("-frames", "10", "-Configuration_FPS_MenuRate", "90", "-Product_Key", "XX", "-Configuration_OverheatingTime", "7", "8");

            TellaDor.Configuration.Configuration configuration = Initialized();

            // CAR is based on SIM (its Product_Root): SIM's values hold where CAR sets none.
            Assert.Equal("SIM", configuration.GetValue("Product_Root"));
            // The CAR file lists no exercises, so SIM's list is expected.
            Assert.Equal(new[] { "FREE_PRACTICE", "BUS_PRACTICE" }, configuration.ProductExercises);
            // SpeedDisplay is 0 in Application.xml and 1 in the CAR product file, and the product
            // value is expected.
            Assert.Equal("1", configuration.GetValue("Configuration_SpeedDisplay"));
            Assert.Equal("4", configuration.GetValue("Product_Screen_Number"));
            Assert.Equal("55", configuration.GetValue("Configuration_FPS_IngameRate"));
            Assert.Equal("90", configuration.GetValue("Configuration_FPS_MenuRate"));
            Assert.True(configuration.TryGetValue("Configuration_OverheatingTime", out string[] overheating));
            Assert.Equal(new[] { "7", "8" }, overheating);
            // A private key is not the command line's to change.
            Assert.Equal("CAR", configuration.GetValue("Product_Key"));
        }

        /// <summary>
        /// Tests FileInstaller with an extra product file that holds one
        /// interface-to-implementation binding.
        /// </summary>
        [Fact]
        public void FileInstallerBindsTheInterfaceThatTheProductFileNamesToItsImplementation()
        {
            // The bindings file is not one of the station's product files. The fleet file's
            // ProductConfigPath gives its full path.
            string data = StationData();
            string product = Path.Combine(data, "configuration", "products", "bindings.xml");
            File.WriteAllText(product, "<product><bindings><InterfaceToSingleBindingDefinition " +
                "interfaceType=\"TellaDor.SimulatorModes.ISimulatorModes\" " +
                "implementationType=\"TellaDor.SimulatorModes.SimulatorModes\" /></bindings></product>");
            File.WriteAllText(Path.Combine(data, "configuration", "products", "SimFleetConfig.xml"),
                Params("Configuration", "ProductConfigPath=" + product));
            // A bare container with only the configuration bound, so a binding for ISimulatorModes
            // can only come from FileInstaller.
            DiContainer container = new DiContainer();
            container.Bind<IConfiguration>().FromInstance(Initialized());

            // Instantiate injects the installer's dependencies, including the configuration,
            // before InstallBindings runs.
            container.Instantiate<FileInstaller>().InstallBindings();

            Assert.IsType<SimulatorModes>(container.Resolve<ISimulatorModes>());
        }

        [Fact]
        public void VersionIsThePublicPartOfTheStationsVersionFileOrSaysNoneWasFound()
        {
            // VersionReader keeps its file path and both version strings in static fields. They
            // are saved and cleared so that nothing cached earlier answers here, and the finally
            // block restores them even when an assertion fails.
            string data = StationData();
            string saved = VersionReader.VersionFile;
            VersionReader.VersionFile = Path.Combine(data, "SMKVersion.txt");
            VersionReader.publicversion = VersionReader.internalversion = string.Empty;
            try
            {
                // Read while the version file does not exist yet, so the not-found text is
                // expected.
                string none = Initialized().Version;
                // The test expects Version to be the first line's text before the underscore and
                // GetInternalVersion to be the text after it. The notes line is part of neither.
                File.WriteAllText(VersionReader.VersionFile, "2.7.1_20260412\r\nnotes\r\n");

                Assert.Equal("NOT VERSION FOUND", none);
                Assert.Equal("2.7.1", Initialized().Version);
                Assert.Equal("20260412", VersionReader.GetInternalVersion());
            }
            finally
            {
                VersionReader.VersionFile = saved;
                VersionReader.publicversion = VersionReader.internalversion = string.Empty;
            }
        }

        [Fact]
        public void ProductRootTakesTheInstructorBranchOrTheTrainingManagersBaseProduct()
        {
            // The instructor station: product CARPI is its own root and has one exercise, a manual
            // transmission and an ST billboard.
            string instructorData = StationData(
                ("Application.xml", Params("Configuration", "Configuration_ProductModel=CARPI", "Configuration_Country=ES")),
                ("products/product_config_CARPI.xml", Params("product", "Product_Root=CARPI", "Product_AvailableExercises=[FREE_PRACTICE]",
                    "Product_InstVehicle_Transmission=MANUAL", "Product_InstVehicle_Billboard=ST")));
            // An instructor station that the fleet has pushed nothing to: no fleet file at all.
            File.Delete(Path.Combine(instructorData, "configuration", "products", "SimFleetConfig.xml"));
            // Read before Dispose, which deletes this station's folder.
            IConfiguration instructor = Initialized();
            // Deletes the instructor station and restores the data path, so the second StationData
            // starts from a fresh copy.
            Dispose();
            // The training-manager station: model TM with SIM named as its base product.
            StationData(
                ("Application.xml", Params("Configuration", "Configuration_ProductModel=TM", "Configuration_TMBaseProduct=SIM", "Configuration_Country=ES")),
                ("products/product_config_TM.xml", Params("product", "Product_Root=TM", "Product_Key=TM")));
            IConfiguration trainingManager = Initialized();

            // Only the instructor station is expected to have an instructor configuration and to
            // lack a results database. The training manager is expected to take SIM's exercises
            // and templates and to list SIM as its compatible bundle product.
            Assert.Equal("MICROBUS", instructor.ConfigurationInstructor.ProductInstructorVehicle);
            Assert.Equal(TransmissionType.MANUAL, instructor.ConfigurationInstructor.ProductInstVehicleTransmission);
            Assert.Null(instructor.ResultsParametersDB);
            Assert.Null(trainingManager.ConfigurationInstructor);
            Assert.Equal(new[] { "FREE_PRACTICE", "BUS_PRACTICE" }, trainingManager.ProductExercises);
            Assert.True(trainingManager.TryGetValue("Configuration_Compatible_Bundle_Products", out string[] bundles) && bundles.SequenceEqual(new[] { "SIM" }));
            Assert.NotNull(trainingManager.ExerciseTemplatesDB["FREE_PRACTICE"]);
        }

        [Fact]
        public void ProjectInstallerSetsTheModeOfProductRootAndTheModeActionChangesOnlyTheCurrentMode()
        {
            DiContainer project = ProjectContainer();
            ISimulatorModes modes = project.Resolve<ISimulatorModes>();
            // Captured before the action runs, because afterwards IsSimulationMode is false.
            bool installedAsSimulation = modes.IsSimulationMode() && modes.InstallationMode == Mode.Simulation;
            // The mode is chosen before injection. Inject then fills the action's members from the
            // project container, so the action works on the same modes service resolved above.
            SetSimulatorModeAction action = new SetSimulatorModeAction { modeSelected = Mode.Replay };
            project.Inject(action);

            action.OnEnter();

            Assert.True(installedAsSimulation);
            Assert.True(modes.IsReplayMode());
            Assert.False(modes.IsSimulationMode());
            Assert.Equal(Mode.Simulation, modes.InstallationMode);
            // Finished is expected true right after OnEnter, with no frame stepped.
            Assert.True(action.Finished);
        }

        [Fact]
        public void SimExerciseConfigurationValidatesTheParametersTheContextHolds()
        {
            DiContainer project = ProjectContainer();
            IContextService context = project.Resolve<IContextService>();
            IConfiguration configuration = project.Resolve<IConfiguration>();
            ExerciseTemplate template = configuration.ExerciseTemplatesDB["FREE_PRACTICE"];
            // The plugin is created only after the context holds the exercise configuration and
            // the template's original parameters.
            context.CurrentExerciseConfiguration = new ExerciseConfiguration(template);
            foreach (Param parameter in template.Parameters)
            {
                context.OriginalExerciseParameteres[parameter.key] = parameter.value;
            }
            SimExerciseConfigurationPlugin plugin = project.Instantiate<SimExerciseConfigurationPlugin>();
            int validated = 0;
            // Counts validations; exactly one is expected, raised during Initialize.
            context.OnExerciseParametersValidated += () => validated++;
            bool initialized = false;
            plugin.OnPluginInitialized += p => initialized = true;

            // Initialize gets null message data. The initialized event and the validation are
            // expected synchronously, without running frames.
            plugin.Initialize(null);

            Assert.True(initialized);
            Assert.Equal(1, validated);
            Assert.True(context.ExerciseParametersAreValid());
            // The template's VEHICLE_TYPE and title show through the plugin's parameters and
            // configuration.
            Assert.Equal("TRUCK_R440", plugin.ExerciseParams["VEHICLE_TYPE"]);
            Assert.Equal("Free practice", plugin.ExerciseConfiguration.Title);
        }

        [Fact]
        public void ContextKeepsItsVariablesOverALoginButDropsTheHardwareSignalsAndClearEndsTheExercise()
        {
            DiContainer project = ProjectContainer();
            IContextService context = project.Resolve<IContextService>();
            IWorkflowService workflow = project.Resolve<IWorkflowService>();
            // The context is initialized first. The one-parameter validation then makes the
            // parameters valid, and SessionID is set together with a Babel signal.
            context.GlobalInitialization();
            context.ValidateParameters(new Dictionary<string, string> { { "SCENARIO", "Testland" } });
            context.SetVariableValue("SessionID", "42", BabelSignal.CreateSignal("SESSION"));
            context.SetVariableValue("Belt", true);
            bool emptySetValidated = false;
            // Subscribed after the first validation, so the flag sees only the empty-set call
            // below.
            context.OnExerciseParametersValidated += () => emptySetValidated = true;

            workflow.SetFlowStatus(WorkflowStatus.Login);
            // Once the flow is in Login, an empty set is expected to raise no validation, to drop
            // every signal to Babel and to keep SessionID at 42.
            context.ValidateParameters(new Dictionary<string, string>());
            int signalsAfterLogin = context.VariablesToBabel.Count;
            string sessionAfterLogin = context.GetVariableValue<string>("SessionID");
            // Clear is expected to make the parameters invalid, to empty the original and modified
            // parameters, and to set Belt back to false.
            context.Clear();

            Assert.False(emptySetValidated);
            Assert.Equal(0, signalsAfterLogin);
            Assert.Equal("42", sessionAfterLogin);
            Assert.False(context.ExerciseParametersAreValid());
            Assert.Empty(context.OriginalExerciseParameteres);
            Assert.Empty(context.ModifiedExerciseParameteres);
            Assert.False(context.GetVariableValue<bool>("Belt"));
        }

        [Fact]
        public void BundleVariantsRankTheProductWithCountryThenTheProductThenTheCountryThenTheCommonOne()
        {
            // Runs on the player's configuration, whose country and product appear as es and sim.
            // Each variant is three parts joined by '_', the first part the country and the last
            // the product, with xx where a part is left out.
            IConfiguration configuration = ProjectContainer().Resolve<IConfiguration>();
            VariantParser parser = new VariantParser(configuration);

            parser.Parse();

            Assert.Equal(new[] { "es_xx_sim", "xx_xx_sim", "es_xx_xx", "xx_xx_xx" }, parser.Variants);
        }

        [Fact]
        public void BundleMapKeepsThePreferredVariantOfEachBundleAndFindsItsAssetsAndScenesByName()
        {
            // The station is SIM in ES, and the manifest path is the list [Bundles]. The test
            // expects BundlePath to resolve it to tempRoot/Bundles, two folders above data.
            string data = StationData(("Application.xml", Params("Configuration", "Configuration_ProductModel=SIM", "Configuration_Country=ES",
                "Configuration_BundleManifest_Path=[Bundles]")));
            string bundles = Path.GetFullPath(Path.Combine(data, "..", "..", "Bundles"));
            Directory.CreateDirectory(bundles);
            // The manifest bundle is named after its folder and lists four bundles: two variants
            // of vehicles, a signs bundle only in the fr variant, and the testland scene bundle.
            AssetBundle.Register(Path.Combine(bundles, "Bundles"), new AssetBundle().AddAsset("AssetBundleManifest", new AssetBundleManifest()
                .AddBundle("vehicles.xx_xx_xx").AddBundle("vehicles.es_xx_sim").AddBundle("signs.fr_xx_xx").AddBundle("testland")));
            AssetBundle.Register(Path.Combine(bundles, "vehicles.xx_xx_xx"), new AssetBundle().AddAsset("assets/vehicles/truck.prefab", new GameObject("truck")));
            AssetBundle.Register(Path.Combine(bundles, "vehicles.es_xx_sim"), new AssetBundle().AddAsset("assets/vehicles/truck.prefab", new GameObject("truck")));
            AssetBundle.Register(Path.Combine(bundles, "signs.fr_xx_xx"), new AssetBundle().AddAsset("assets/signs/stop.prefab", new GameObject("stop")));
            AssetBundle.Register(Path.Combine(bundles, "testland"), new AssetBundle().AddScene("assets/scenes/testland.unity"));
            DiContainer container = new DiContainer();
            container.BindInstance<IConfiguration>(Initialized());
            GameObject system = new GameObject("AssetBundleSystem");
            // Each manager is bound to its interfaces and its own type as that instance. The
            // translator is not bound; InjectGameObject below injects it along with the others.
            foreach (Component manager in new Component[] { system.AddComponent<AssetBundleLoaderRaw>(), system.AddComponent<ManifestManager>(),
                system.AddComponent<VariantManager>(), system.AddComponent<AssetBundleMap>() })
            {
                container.BindInterfacesAndSelfTo(manager.GetType()).FromInstance(manager);
            }
            TelladorAssetBundleTranslator translator = system.AddComponent<TelladorAssetBundleTranslator>();
            container.InjectGameObject(system);
            VariantManager variants = system.GetComponent<VariantManager>();
            AssetBundleMap map = system.GetComponent<AssetBundleMap>();

            // Each Init is called by hand, in this order, because no frames run in this bare
            // container.
            translator.Configure();
            system.GetComponent<ManifestManager>().Init();
            variants.Init();
            map.Init();

            Assert.Equal(bundles, system.GetComponent<AssetBundleLoaderRaw>().BundlePath);
            // Assets are found by file name regardless of case, and by full path. vehicles
            // resolves to es_xx_sim, the better-ranked of its two variants.
            Assert.Equal("vehicles.es_xx_sim", map.GetBundleContainingAsset("Truck.prefab"));
            Assert.Equal("vehicles.es_xx_sim", map.GetBundleContainingAsset("assets/vehicles/truck.prefab"));
            // fr_xx_xx is not among the station's variants, so the stop asset is not found and the
            // empty string is returned. RemapVariantName still returns that only name, and
            // HasVariantAvailable reports false.
            Assert.Equal(string.Empty, map.GetBundleContainingAsset("stop"));
            Assert.Equal("testland", map.GetBundleContainingScene("testland"));
            Assert.Equal("vehicles.es_xx_sim", variants.RemapVariantName("vehicles"));
            Assert.Equal("signs.fr_xx_xx", variants.RemapVariantName("signs"));
            Assert.False(variants.HasVariantAvailable("signs.fr_xx_xx"));
            // The map is expected to be written as assetBundleMap.json in the bundle folder.
            Assert.True(File.Exists(Path.Combine(bundles, "assetBundleMap.json")));
        }

        [Fact]
        public void SceneryLoaderTakesTheExercisesScenarioOverTheTemplateLoadsItsLightingLastAndSkipsOcclusion()
        {
            DiContainer project = ProjectContainer();
            List<string> loaded = new List<string>();
            foreach (string name in new[] { "Mineland", "Mineland_oc", "Mineland_lighting" })
            {
                // Each registered scene records its name when it is built. Mineland_oc is
                // registered too, so the test can show it is never loaded.
                UnityEngine.SceneManagement.SceneManager.RegisterScene(name, built => loaded.Add(built.name));
            }
            IContextService context = project.Resolve<IContextService>();
            context.CurrentExerciseConfiguration = new ExerciseConfiguration(project.Resolve<IConfiguration>().ExerciseTemplatesDB["FREE_PRACTICE"]);
            // The exercise's SCENARIO is Mineland while the template's scenery is Testland, so the
            // scenes loaded show which one wins.
            context.OriginalExerciseParameteres["SCENARIO"] = "Mineland";
            // The scene context of SimulationScene, with the bindings of SimulationSceneInstaller that the loader uses.
            SceneContext.ExtraBindingsInstallMethod = container =>
            {
                container.BindInterfacesTo<GlobalSceneryService>().FromComponentInNewPrefabResource("SceneryService").AsSingle();
                container.BindInterfacesTo<SimExerciseConfigurationPlugin>().AsSingle();
                container.BindInterfacesTo<ScenesLoaderPlugin>().AsSingle();
            };
            // Run builds the scene container, including the extra bindings set just above.
            SceneContext sceneContext = new GameObject("SceneContext").AddComponent<SceneContext>();
            sceneContext.Run();
            DiContainer scene = sceneContext.Container;
            scene.Resolve<IExerciseConfigurationPlugin>().Initialize(new TellaDor.Simulator.Flow.BasicMessageData());
            IScenesLoaderPlugin loader = scene.Resolve<IScenesLoaderPlugin>();
            bool initialized = false;
            loader.OnPluginInitialized += p => initialized = true;

            loader.Initialize(new TellaDor.Simulator.Flow.BasicMessageData());
            // Loading takes frames. RunUntil steps at most 300, and the assertion below fails if
            // the event never comes.
            FrameLoop.RunUntil(() => initialized, 300);

            Assert.True(initialized);
            // The base scene loads, then its lighting; the occlusion scene is not loaded.
            Assert.Equal(new[] { "Mineland", "Mineland_lighting" }, loaded);

            // A scenery that has no scenes loads nothing, and the step still ends.
            loader.Dispose();
            // The flag is reset so that the second wait needs a new initialized event.
            initialized = false;
            context.OriginalExerciseParameteres["SCENARIO"] = "Nowhere";
            loader.Initialize(new TellaDor.Simulator.Flow.BasicMessageData());
            FrameLoop.RunUntil(() => initialized, 300);

            Assert.True(initialized);
            // Nowhere has no registered scenes, so the list stays as the first load left it.
            Assert.Equal(new[] { "Mineland", "Mineland_lighting" }, loaded);
        }
    }
}
