using System;
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using TellaDor.Services;

namespace TellaDor.Configuration
{
	/// <summary>
	/// ExerciseParam database representation, serializable;
	/// </summary>
	[System.Serializable]
	[XmlRoot ("ResultsParamDB")]
	public class ResultDB
	{
		private List<ResultsParam> _parameters;

		private Dictionary<string, ResultsParam> _parametersDictionary;

		/// <summary>
		/// Retrieve the exercise parameters.
		/// </summary>
		[SerializeField]
		[XmlArrayItem]
		public List<ResultsParam> Parameters {
			get { return _parameters; }
			set 
			{ 
				// The list is kept by reference, not copied; items added to it later need Refresh
				// before GetParamByID can find them.
				_parameters = value;
				Refresh();
			}
		}

        public ResultDB()
		{
			_parameters = new List<ResultsParam> ();
		}

		/// <summary>
		/// Retrieve a parameter by id.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public ResultsParam GetParamByID(string id)
		{
			if (_parametersDictionary == null)
				Refresh();
			if (_parametersDictionary.ContainsKey (id))
				return _parametersDictionary [id];
			else
				return null;
		}

        /// <summary>
        /// Save the original values so that later on we can retrieve it
        /// </summary>
        public void SaveOriginalValues()
        {
            foreach (ResultsParam param in _parameters)
            {
                // Clone copies only the array, so both arrays share the same ResultsParamValue
                // objects.
                param.OriginalValues = (ResultsParamValue[])param.Values.Clone();
            }
        }

		/// <summary>
		/// The localization argument is not used. Duplicate value IDs across parameters make Add
		/// throw.
		/// </summary>
		public void GetAllLocalizedResultsParamValues(out Dictionary<string, ResultsParamValue> allParamValues, ILocalizationService localization)
		{
			allParamValues =  new Dictionary<string, ResultsParamValue>();

			foreach (var _itemParamDB in _parametersDictionary) 
			{
				var _paramValues = _itemParamDB.Value.Values;
				
				for (int i = 0; i < _paramValues.Length; i++)
				{
					allParamValues.Add(_paramValues[i].ID,_paramValues[i]);
				}
			}
		}

		/// <summary>
		/// Duplicate keys make Add throw, unlike ParamDB, which keeps the first one.
		/// </summary>
		public void Refresh()
		{
			if (_parametersDictionary == null)
				_parametersDictionary = new Dictionary<string, ResultsParam>();
			_parametersDictionary.Clear();
			foreach (var item in _parameters)
				_parametersDictionary.Add(item.key, item);
		}

		/// <summary>
		/// Add a parameter.
		/// </summary>
		/// <param name="p">P.</param>
		public void AddParameter(ResultsParam p)
		{
			_parameters.Add (p);
		}

		/// <summary>
		/// Remove a parameter.
		/// </summary>
		/// <param name="p">P.</param>
		public void RemoveParameter(ResultsParam p)
		{
			_parameters.Remove (p);
		}

		/// <summary>
		/// Load a configFile
		/// </summary>
		/// <returns>The config file.</returns>
		/// <param name="configFilePath">Config file path.</param>
		public static ResultDB LoadConfigFile(string configFilePath)
		{
			if (Application.isEditor) {
				var _stream = new FileStream (configFilePath, FileMode.Open);
				XmlSerializer _serializer = new XmlSerializer (typeof(ResultDB));
				ResultDB _result = (ResultDB)_serializer.Deserialize (_stream);
                // Refresh is called again explicitly after the load, on top of the call made in
                // the setter.
                _result.Refresh();
				_stream.Close ();
				return _result;
			} else {
				StringReader _stream = new StringReader (Encryption.ReadEncryptedFile_ToString (configFilePath));
				XmlSerializer _serializer = new XmlSerializer (typeof(ResultDB));
				ResultDB _result = (ResultDB)_serializer.Deserialize (_stream);
                _result.Refresh();
				_stream.Close ();
				return _result;
			}
		}

		/// <summary>
		/// Save a configFile
		/// </summary>
		/// <param name="db">Db.</param>
		/// <param name="configFilePath">Config file path.</param>
		public static void SaveConfigFile(ResultDB db, string configFilePath)
		{
			var _stream = new FileStream (configFilePath, FileMode.Create);
			XmlSerializer _serializer = new XmlSerializer (typeof(ResultDB));
			_serializer.Serialize (_stream, db);
			_stream.Flush ();
			_stream.Close ();

			// As with ParamDB, a build encrypts the written file in place so LoadConfigFile can
			// decrypt it.
			if(!Application.isEditor)
				Encryption.CreateEncryptedFile (configFilePath, configFilePath);
		}

	}

}
