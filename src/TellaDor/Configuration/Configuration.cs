/*
 * Loads the simulator's configuration once, during Initialize, and then answers key lookups for
 * the rest of the program. Values come from four sources: command-line arguments, an optional
 * SimFleet file, the Application XML file, and a product model picked by a key in those sources.
 * All four are also loaded into a SimulationConfig, which answers every TryGetValue and GetValue.
 * Initialize must run before any lookup, since it builds that SimulationConfig, the exercise
 * templates and the settings manager. The product lists derived from the templates are computed on
 * first read and cached. Which parameter, result and camera databases are loaded depends on
 * whether the product root names a PI product.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using TellaDor.Exceptions;
using UnityEngine;
using System.Linq;
using Zenject;
using UnityEngine.Assertions;
using System.Globalization;
using TellaDor.Services;
using Leap.Unity;

namespace TellaDor.Configuration
{
	public class Configuration : IGlobalService, IConfiguration, IConfigurationWritable
	{
		/// <summary>
		/// Optional injected overrides. InitializeGameObjectValues copies them by key, and a later
		/// entry with the same key replaces an earlier one.
		/// </summary>
		[InjectOptional(Id = "overrideParams")] private List<Param> m_overrideParams;
		public const string ROOT_XML_TAG = "Configuration";
		public const string SERVICE_NAME = "Configuration";
		public const string SIM_CONFIG_PATH = "MainConfigPath";
		public const string SIM_PRODUCT_PATH = "ProductConfigPath";

		/// <summary>
		/// Read through GetFloatValue, so a missing key throws from GetStrValue instead of giving
		/// zero.
		/// </summary>
		public virtual float ClosePopupDefaultTimeout { get { return GetFloatValue("Configuration_ClosePopupDefaultTimeout"); } }
		protected Dictionary<string, Param> _gameobjectsValuesOfKeys;
		protected Dictionary<string, Param> _applicationValuesOfKeys;
		protected Dictionary<string, Param> _simfleetValuesOfKeys;
		protected Dictionary<string, Param> _commandLineValuesOfKeys;
		/// <summary>
		/// Caches filled on the first read of the matching Product* property. Until then they are
		/// null.
		/// </summary>
		private List<string> _productVehicles;
		private List<string> _productScenes;
		private List<string> _productExercises;
		private List<string> _productWeathers;
		/// <summary>
		/// Filled by LoadExercise and keyed by exercise name. ProductVehicles, ProductScenes and
		/// ProductWeathers build their lists from these templates.
		/// </summary>
		private Dictionary<string, ExerciseTemplate> _exerciseTemplates;
		private ConfigurableSettingsManager _configurableSettingsManager;

		readonly string _logTag = StringUtils.RemoveNamespaceFromClassName(typeof(IConfiguration).ToString());	
		
		protected ConfigurationParamDB _configParamDB;
		protected ResultDB _resultDB;
		protected FoscamConfigDB _foscamDB;
		protected IConfigInstructor _configInstructor;
		protected float _ClosePopupDefaultTimeout;
		protected IProductModel _ProductModel;
		/// <summary>
		/// Lookup store behind every TryGetValue overload. It is null until Initialize creates it.
		/// </summary>
		private ISimulationConfig _simulationConfig;

        public virtual IProductModel ProductModel
        {
            get { return _ProductModel; }
            private set { _ProductModel = value; }
        }
		public Dictionary<string, ExerciseTemplate> ExerciseTemplatesDB => _exerciseTemplates;

		#region public data-members

		/// <summary>
		/// Id of Service
		/// </summary>
		public string ServiceName { get { return SERVICE_NAME; } }

		public FoscamConfigDB FoscamConfigurationDB { get { return _foscamDB; } }

		public WebcamConfigDB WebcamConfigurationDB { get; private set; }

		/// <summary>
		/// Base datos de los parametros de Ejercicio, los parametros por defecto cargados en el Editor
		/// </summary>
		public ParamDB OriginalSimParametersDB { get; private set; }
		/// <summary>
		/// Base datos de los parametros de configuraciones. Los parametros que son configurables.
		/// </summary>
		public ConfigurationParamDB ConfigurationParametersDB { get { return _configParamDB; } }

		/// <summary>
		/// Data base for the result parameters of last loaded exercise
		/// </summary>
		public ResultDB ResultsParametersDB { get { return _resultDB; } }
		/// <summary>
		/// Configuration for the instructor on simulator
		/// </summary>
		public IConfigInstructor ConfigurationInstructor { get { return _configInstructor; } }
		public bool IsOtherSimulatorInstanceRunning { get; set; }

		public string[] validProcesses { get; set; }


		#endregion

		public event ServiceReady OnServiceReady;

		public event ServiceInitializationFailed OnServiceFailed;
		public bool IsServiceReady { get; private set; }
		public string Version { get; private set; }

		#region public methods

		/// <summary>
		/// Only raises OnServiceReady. It neither loads anything nor sets IsServiceReady, which
		/// Initialize does.
		/// </summary>
		public void GlobalInitialization()
		{
			OnServiceReady?.Invoke(this);
		}
		public void Initialize()
		{
			// The path is relative, so the folder is created under the process working directory.
			if (!Directory.Exists("Temp"))
				Directory.CreateDirectory("Temp");

			_exerciseTemplates = new Dictionary<string, ExerciseTemplate>();

			// The command-line, SimFleet and Application sources are read first because the
			// GetStrValue calls below, for the country and product model, search only those
			// dictionaries and ProductModel, which is still null at that point.
			InitializeCommandLineArgs();

			InitializeSimFleetValues();
			InitializeApplicationValues();
			InitializeGameObjectValues();

			var country = GetStrValue("Configuration_Country");
			InitializeProductConfigValues(country);

			// Sources are loaded in this order: application, product, SimFleet, then command line
			// through the restricted loader. How later loads combine with earlier ones is decided
			// by SimulationConfig. Every TryGetValue call, including the one in IsPi below, needs
			// this object to exist.
			_simulationConfig = new SimulationConfig();
			_simulationConfig.LoadConfigurationParameters(_applicationValuesOfKeys);
			_simulationConfig.LoadConfigurationParameters(ProductModel.ProductConfigParameters);
			_simulationConfig.LoadConfigurationParameters(_simfleetValuesOfKeys);
			_simulationConfig.LoadConfigurationRestringedParameters(_commandLineValuesOfKeys);

			ReadVersion();

			// PI products get the instructor vehicle config and the camera databases;
			// FoscamConfigurationDB stays null when FoscamConfig.xml is absent. Other products get
			// the results database, whose original values are saved right after loading.
			if (IsPi())
			{
				_configInstructor = new ConfigInstructor(GetValue("Product_InstructorVehicle"),
						GetValue("Product_InstVehicle_Transmission"),
						GetValue("Product_InstVehicle_Billboard"));

				_foscamDB = FoscamConfigDB.LoadConfigFile(Application.dataPath + "/../FoscamConfig.xml");
				WebcamConfigurationDB = WebcamConfigDB.LoadConfigFile(Application.dataPath + "/../WebcamConfig.xml");
			}
			else
			{
				_resultDB = ResultDB.LoadConfigFile(Application.dataPath + "/configuration/data/ResultsParameters.xml");
				_resultDB.SaveOriginalValues();
			}

			LoadParamDB();

			// Must run before LoadExercise. For a TM product with no exercise list, it supplies
			// Product_AvailableExercises from the base product, which ProductExercises then reads.
			InitializeLoadTrainingManagerExercises(country);

			LoadExercise();

			// Created last, so Write and GetSetting work only after Initialize has finished.
			_configurableSettingsManager = new ConfigurableSettingsManager();
			IsServiceReady = true;
		}

		/// <summary>
		/// A root equal to "TM" in any case gives false first, so "tm" is not PI. Otherwise the
		/// root must contain "PI" with exact case: "PI_CAR" gives true and "pi_car" gives false.
		/// </summary>
		private bool IsPi()
		{
			string rootProduct;
			TryGetValue("Product_Root", out rootProduct);
			if (rootProduct.Equals("TM", StringComparison.OrdinalIgnoreCase))
			{
				return false;
			}

			if (!rootProduct.Contains("PI"))
			{
				return false;
			}

			return true;
		}

		private void InitializeGameObjectValues()
		{
			Debug.Log(_logTag + " Overriding parameters from gameobject");
			_gameobjectsValuesOfKeys = new Dictionary<string, Param>();
			if (m_overrideParams != null)
			{
				foreach (Param overrideParam in m_overrideParams)
				{
					Debug.Log(String.Format("{0} Set new value [{1}] = [{2}] - [{3}]", _logTag, overrideParam.key,
						overrideParam.value, overrideParam.values));
					_gameobjectsValuesOfKeys[overrideParam.key] = overrideParam;
				}
			}
		}

		/// <summary>
		/// In the editor, Application.Local.xml is preferred when it exists; builds always read
		/// Application.xml.
		/// </summary>
		public void InitializeApplicationValues()
		{
			string path = Application.dataPath + "/configuration/Application.xml";
			string localPath = Application.dataPath + "/configuration/Application.Local.xml";
			if (File.Exists(localPath) && Application.isEditor)
			{
				path = localPath;
			}
			LoadConfigFile(path, out _applicationValuesOfKeys);
			Debug.Log(_logTag + " Loaded default values from " + path);
		}
		private void InitializeProductConfigValues(string country)
		{
			var modelName = GetStrValue("Configuration_ProductModel");
			ProductModel = ProductModelFromFile.Load(modelName, country);
		}
		/// <summary>
		/// Any failure while loading, such as a missing file, is logged and replaced by an empty
		/// dictionary, so the later ContainsKey checks and the SimulationConfig load still work.
		/// </summary>
		private void InitializeSimFleetValues()
		{
			try
			{
				LoadConfigFile(Application.dataPath + "/configuration/products/SimFleetConfig.xml", out _simfleetValuesOfKeys);
				Debug.Log(_logTag + " Loaded SimFleet values from SimFleetConfig.xml file");
			}
			catch (Exception ex)
			{
				Debug.LogException(ex);
				Debug.LogWarning(_logTag + " SimFleetConfig.xml doesn't exists");
				_simfleetValuesOfKeys = new Dictionary<string, Param>(1);
			}
		}

		/// <summary>
		/// Each argument starting with "-" becomes a key, and the plain arguments after it become
		/// its values. For "app.exe -Country ES -Scenes A B", "app.exe" is skipped because no key
		/// is set yet; Country gets value "ES" with values ["ES"]; Scenes gets value "A" with
		/// values ["A","B"]. A key with no following argument gets no entry, and a repeated key
		/// starts a fresh entry.
		/// </summary>
		private void InitializeCommandLineArgs()
		{
			Debug.Log(_logTag + " Overriding parameters from command line");
			_commandLineValuesOfKeys = new Dictionary<string, Param>();
			string[] args = Environment.GetCommandLineArgs();
			Debug.Log(string.Format("{0} Parsing {1} args ", ServiceName, args.Length));

			string key = null;
			bool isFirstValue = false;

			foreach (string rawArg in args)
			{
				var arg = rawArg.Trim();
				if (arg.StartsWith("-"))
				{
					Debug.Log("Arg stored" + arg);
					key = arg.Substring(1);
					isFirstValue = true;
				}
				else if (key != null)
				{
					Debug.Log(ServiceName + " Set value " + key + " to " + arg);
					if (isFirstValue)
					{
						_commandLineValuesOfKeys[key] = new Param(key, arg, new[] {arg});
						isFirstValue = false;
					}
					else
					{
						// The array is rebuilt through a list because arrays cannot grow. The
						// entry's value stays the first argument.
						var arrayValuesFromKey = new List<string>(_commandLineValuesOfKeys[key].values) {arg};
						_commandLineValuesOfKeys[key].values = arrayValuesFromKey.ToArray();
					}
				}
			}
		}

		/// <summary>
		/// Runs only for a root of exactly "TM", compared case-sensitively here, unlike IsPi. When
		/// the product lists no exercises, it loads the product named by
		/// Configuration_TMBaseProduct and feeds only its exercise list and compatible bundle
		/// products into SimulationConfig.
		/// </summary>
		private void InitializeLoadTrainingManagerExercises(string country)
		{
			if (!GetValue("Product_Root").Equals("TM")) // No Is TM
			{
				return;
			}

			string[] arrayString;
			if (!TryGetValue("Product_AvailableExercises", out arrayString) || arrayString.Length < 1)
			{
				string productModel;
				TryGetValue("Configuration_TMBaseProduct", out productModel);
				IProductModel productModelFromFile =  ProductModelFromFile.Load(productModel, country);
				
				Dictionary<string, Param> tmConfigParams = new Dictionary<string,Param>();
				tmConfigParams.Add("Product_AvailableExercises", productModelFromFile.ProductConfigParameters["Product_AvailableExercises"]);
				tmConfigParams.Add("Configuration_Compatible_Bundle_Products", productModelFromFile.ProductConfigParameters["Configuration_Compatible_Bundle_Products"]);
				_simulationConfig.LoadConfigurationParameters(tmConfigParams);
			}
		}
		/// <summary>
		/// Loads one template file per exercise named by ProductExercises and keys it by that name.
		/// A name listed twice makes Dictionary.Add throw.
		/// </summary>
		private void LoadExercise()
		{
			foreach (string exercise in ProductExercises)
			{
				var templatesDB = ExerciseTemplateDB.LoadExerciseTemplateFile(
					Application.dataPath + "/configuration/data/ExercisesTemplates/" + exercise + ".xml", false);
				_exerciseTemplates.Add(exercise, templatesDB.GetTemplate(exercise));
			}
		}

		private void LoadParamDB()
		{
			OriginalSimParametersDB = ParamDB.LoadConfigFile(Application.dataPath + "/configuration/data/ExerciseParameters.xml");
			_configParamDB = ConfigurationParamDB.LoadConfigFile(Application.dataPath + "/configuration/data/ConfigurationParameters.xml");
		}

		/// <summary>
		/// Pushes extra parameters into SimulationConfig after Initialize. GetStrValue and
		/// GetStrDomain do not see them, since they search their own dictionaries.
		/// </summary>
		public void LoadConfigurationParams(Dictionary<string, Param> configParams)
		{
			_simulationConfig.LoadConfigurationParameters(configParams);
		}

		public string GetValue(string key)
		{
			string value;
			TryGetValue(key, out value);
			return value;
		}

		public bool TryGetValue(string key, out string value)
		{
			if (_simulationConfig.TryGetValue(key, out value))
			{
				return true;
			}
			return false;
		}
		
		public bool TryGetValue(string key, out int value)
		{
			if (_simulationConfig.TryGetValue(key, out value))
			{
				return true;
			}
			return false;
		}
		
		public bool TryGetValue(string key, out bool value)
		{
			if (_simulationConfig.TryGetValue(key, out value))
			{
				return true;
			}
			return false;
		}
		
		public bool TryGetValue(string key, out float value)
		{
			if (_simulationConfig.TryGetValue(key, out value))
			{
				return true;
			}
			return false;
		}
		
		public bool TryGetValue(string key, out string[] value)
		{
			if (_simulationConfig.TryGetValue(key, out value))
			{
				return true;
			}
			return false;
		}

		#region Get values
		/// <summary>
		/// Searches command line, SimFleet, product model and Application in that order, and takes
		/// the first source that has the key. If none has it, it throws SMKException.
		/// </summary>
		public string GetStrValue(string key)
		{		
			string tempValue;
			// Las keys deben de ser configuradas en el orden inverso, primero los ficheros personalizados y por último los que usa la mayoría
			if (_commandLineValuesOfKeys.ContainsKey(key))
			{
				tempValue = _commandLineValuesOfKeys[key].value;
			}
			else if (_simfleetValuesOfKeys.ContainsKey(key))
			{
				tempValue = _simfleetValuesOfKeys[key].value;
			}
			else if(ProductModel != null && ProductModel.ProductConfigParameters.ContainsKey(key))
			{
                tempValue = ProductModel.ProductConfigParameters[key].value;
            }
			else if (_applicationValuesOfKeys.ContainsKey(key))
			{
				tempValue = _applicationValuesOfKeys[key].value;
			}
			else
			{
				throw new SMKException(0, 1, "No existe valor para la clave " + key);
			}

            // GetStrDomain searches the same sources in the same order, so the domain comes from
            // the same entry. If that entry has a non-empty values array, its first element
            // replaces value: with value "A" and values ["B","C"], the result is "B".
            string[] strDomain = GetStrDomain(key);
            if (strDomain != null && strDomain.Length != 0)
            {
                tempValue = strDomain[0];
            }

			return tempValue;
		}

		public string[] GetStrDomain(string key)
		{
			if (_commandLineValuesOfKeys.ContainsKey(key))
			{
				return _commandLineValuesOfKeys[key].values;
			}
			if (_simfleetValuesOfKeys.ContainsKey(key))
			{
				return _simfleetValuesOfKeys[key].values;
			}
            if (ProductModel != null && ProductModel.ProductConfigParameters.ContainsKey(key))
            {
                return ProductModel.ProductConfigParameters[key].values;
            }
            if (_applicationValuesOfKeys.ContainsKey(key))
			{
				return _applicationValuesOfKeys[key].values;
			}

			throw new SMKException(0, 1, "No existe dominio para la clave " + key);
		}

		/// <summary>
		/// Parsed with the invariant culture, so "1.5" reads the same on any machine locale.
		/// AllowParentheses makes "(2)" read as -2.
		/// </summary>
		public float GetFloatValue(string key)
		{
			return float.Parse(GetStrValue(key), NumberStyles.Float | NumberStyles.AllowParentheses, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Uses the current culture's default integer parsing, unlike GetFloatValue. A non-numeric
		/// value throws FormatException.
		/// </summary>
		public int GetIntValue(string key)
		{
			return Int32.Parse(GetStrValue(key));
		}
		#endregion

		/// <summary>
		/// Built once from the WEATHER_TYPE values of the first template in _exerciseTemplates
		/// only. Duplicates are dropped and first-seen order is kept, and each call returns a new
		/// array copied from the cache.
		/// </summary>
		public string[] ProductWeathers
		{
			get
			{
				if (ObjectUtil.IsNull(_productWeathers))
				{
					_productWeathers = new List<string>();
					var wParams = _exerciseTemplates.Values.ToList()[0].Parameters.ToList();
					var firstParams = wParams.Find(x => x.key.Equals("WEATHER_TYPE")).values;
					foreach (string weathervalue in firstParams)
					{
						if (!_productWeathers.Contains(weathervalue))
						{
							_productWeathers.Add(weathervalue);
						}
					}
				}
				return _productWeathers.ToArray();
			}

		}

		/// <summary>
		/// Unlike weathers, gathers VEHICLE_TYPE values across every loaded template: templates
		/// with [car, truck] and [truck, bus] give [car, truck, bus]. The result is cached after
		/// the first read.
		/// </summary>
		public string[] ProductVehicles
		{
			get
			{
				if (ObjectUtil.IsNull(_productVehicles))
				{
					_productVehicles = new List<string>();
					foreach (ExerciseTemplate exercise in _exerciseTemplates.Values)
					{
						var parameter = exercise.Parameters.ToList().Find(x => x.key.Equals("VEHICLE_TYPE"));
						foreach (string vehiclevalue in parameter.values)
						{
							if (!_productVehicles.Contains(vehiclevalue))
							{
								_productVehicles.Add(vehiclevalue);
							}
						}
					}
				}
				return _productVehicles.ToArray();
			}

		}

		/// <summary>
		/// Works like ProductVehicles, but collects SCENARIO values.
		/// </summary>
		public string[] ProductScenes
		{
			get
			{
				if (ObjectUtil.IsNull(_productScenes))
				{
					_productScenes = new List<string>();
					foreach (ExerciseTemplate exercise in _exerciseTemplates.Values)
					{
						var parameter = exercise.Parameters.ToList().Find(x => x.key.Equals("SCENARIO"));
						foreach (string scenarioId in parameter.values)
						{
							if (!_productScenes.Contains(scenarioId))
							{
								_productScenes.Add(scenarioId);
							}
						}
					}
				}
				return _productScenes.ToArray();
			}
		}

		/// <summary>
		/// Cached from the Product_AvailableExercises array on first read. LoadExercise reads it
		/// during Initialize, so it keeps the list present at that moment.
		/// </summary>
		public string[] ProductExercises
		{
			get
			{
				if (ObjectUtil.IsNull(_productExercises))
				{
					string[] productExercisesArr;
					TryGetValue("Product_AvailableExercises", out productExercisesArr);
					_productExercises = productExercisesArr.ToList();
				}
				return _productExercises.ToArray();
			}
		}

		/// <summary>
		/// Parsing is delegated to ParamUtils, which receives the service name along with the path.
		/// </summary>
		private void LoadConfigFile(string configFilePath, out Dictionary<string, Param> to)
		{
			to = ParamUtils.LoadParamFile(configFilePath, SERVICE_NAME);
		}

		/// <summary>
		/// Writes the Application values as a Param array under a root element named
		/// "Configuration", overwriting any existing file.
		/// </summary>
		private void SaveConfigFile(string configFilePath)
		{
			FileStream fs = new FileStream(configFilePath, FileMode.Create);
			XmlSerializer serializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute { ElementName = "Configuration" });
			serializer.Serialize(fs, _applicationValuesOfKeys.Select(obj => obj.Value).ToArray());
			fs.Flush();
			fs.Close();
		}

		public void Write(IService service, IConfigurationSettings settings)
		{
			_configurableSettingsManager.Write(service, settings);
		}

		public T GetSetting<T>() where T : ConfigurableSetting
		{
			return _configurableSettingsManager.GetSetting<T>();
		}
		
		/// <summary>
		/// An empty version string is replaced by a fixed placeholder text.
		/// </summary>
		private void ReadVersion()
		{
			string version = VersionReader.GetPublicVersion();
			Version = (version != String.Empty) ? version : "NOT VERSION FOUND";
		}

		#endregion
	}	
}
