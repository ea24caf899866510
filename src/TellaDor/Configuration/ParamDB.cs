using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;


namespace TellaDor.Configuration
{

	/// <summary>
	/// ExerciseParam database representation, serializable;
	/// </summary>
	[System.Serializable]
	[XmlRoot ("ExerciseParamDB")]
	public class ParamDB
	{
		private List<ExerciseParam> _parameters;

		private List<ParamCategory> _categories;

		private Dictionary<string, ExerciseParam> _parametersDictionary;

		/// <summary>
		/// Retrieve the exercise parameters.
		/// </summary>
		[SerializeField]
		[XmlArrayItem]
		public ExerciseParam[] Parameters {
			get { return _parameters.ToArray (); }
			set
			{
				// The lookup table is rebuilt on every assignment, which is how XmlSerializer
				// fills it on load; keys first, then aliases.
				_parameters = value.ToList ();
				if (_parametersDictionary == null)
					_parametersDictionary = new Dictionary<string, ExerciseParam>();
                _parametersDictionary.Clear();
				foreach (var item in _parameters)
				{
					// A repeated key keeps the first parameter with that key.
					if (!_parametersDictionary.ContainsKey(item.key))
						_parametersDictionary.Add(item.key, item);

					// An alias overwrites any entry already under that name, so an alias can
					// shadow another parameter's key.
					if (!string.IsNullOrEmpty(item.Alias))
                    {
						if (_parametersDictionary.ContainsKey(item.Alias))
							_parametersDictionary[item.Alias] = item;
						else
							_parametersDictionary.Add(item.Alias, item);
					}
				}
			}
		}

		[SerializeField]
		[XmlArrayItem]
		public List<ParamCategory> Categories {
			get { return _categories; }
			set { _categories = value.ToList (); }
		}

		[XmlIgnore]
		public string[] StringCategories {
			get{ return _categories.Select(x => x.Title).ToArray(); }
		}

		public ParamDB()
		{
			_parameters = new List<ExerciseParam> ();
			_categories = new List<ParamCategory> ();
			_parametersDictionary = new Dictionary<string, ExerciseParam>();
		}

		/// <summary>
		/// Retrieve a parameter by id.
		/// </summary>
		/// <param name="id">Identifier.</param>
		public ExerciseParam GetParamByID(string id)
		{
			// The table is created by the constructor and rebuilt whenever the parameters change.
			if (_parametersDictionary.ContainsKey (id))
				return _parametersDictionary [id];
			else
				return null;
		}

		/// <summary>
		/// Returns a cloned parameter based on an id.
		/// </summary>
		/// <returns>The cloned parameter.</returns>
		/// <param name="id">Identifier.</param>
		public ExerciseParam GetClonedParamByID(string id)
		{
			if (_parametersDictionary.ContainsKey (id)) {
				// The copy takes ClonedValues, so editing the returned parameter's values leaves
				// the stored one untouched.
				return new ExerciseParam (_parametersDictionary [id].key, 
					_parametersDictionary [id].value, 
					_parametersDictionary [id].Title, 
					_parametersDictionary [id].Description) {

					Category = _parametersDictionary [id].Category,
					Alias = _parametersDictionary [id].Alias,
					Values = _parametersDictionary [id].ClonedValues
				};
			}
			return null;
		}

		/// <summary>
		/// Add a parameter.
		/// </summary>
		/// <param name="p">P.</param>
		public void AddParameter(ExerciseParam p)
		{
			// Added or removed parameters are entered into the lookup table by reassigning Parameters.
			_parameters.Add (p);
			Parameters = _parameters.ToArray ();
		}

		/// <summary>
		/// Remove a parameter.
		/// </summary>
		/// <param name="p">P.</param>
		public void RemoveParameter(ExerciseParam p)
		{
			_parameters.Remove (p);
			Parameters = _parameters.ToArray ();
		}

        public void AddCategory(ParamCategory category)
        {
            if (!_categories.Contains(category))
                _categories.Add(category);
        }

        public void RemoveCategory(ParamCategory category)
        {
            _categories.Remove(category);
        }

		/// <summary>
		/// Load a configFile
		/// </summary>
		/// <returns>The config file.</returns>
		/// <param name="configFilePath">Config file path.</param>
		public static ParamDB LoadConfigFile(string configFilePath)
		{
			// In the editor the file is read as plain XML; in a build it must already be
			// encrypted.
			if (Application.isEditor) {
				var _stream = new FileStream (configFilePath, FileMode.Open);
				XmlSerializer _serializer = new XmlSerializer (typeof(ParamDB));
				ParamDB _result = (ParamDB)_serializer.Deserialize (_stream);
				_stream.Close ();
				return _result;
			} else {
				StringReader _stream = new StringReader (Encryption.ReadEncryptedFile_ToString (configFilePath));
				XmlSerializer _serializer = new XmlSerializer (typeof(ParamDB));
				ParamDB _result = (ParamDB)_serializer.Deserialize (_stream);
				_stream.Close ();
				return _result;
			}
		}

		/// <summary>
		/// Save a configFile
		/// </summary>
		/// <param name="db">Db.</param>
		/// <param name="configFilePath">Config file path.</param>
		public static void SaveConfigFile(ParamDB db, string configFilePath)
		{
			var _stream = new FileStream (configFilePath, FileMode.Create);
			XmlSerializer _serializer = new XmlSerializer (typeof(ParamDB));
			_serializer.Serialize (_stream, db);
			_stream.Flush ();
			_stream.Close ();

			// In a build the plain XML is written first and then encrypted in place over the same
			// path, matching what LoadConfigFile expects.
			if(!Application.isEditor)
				Encryption.CreateEncryptedFile (configFilePath, configFilePath);
		}

	}

}
