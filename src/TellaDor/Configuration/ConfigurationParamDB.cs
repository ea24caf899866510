using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using TellaDor;
using UnityEngine;

namespace TellaDor.Configuration
{

	/// <summary>
	/// Loads XML data file that contains the configuration parameters
	/// </summary>
	[Serializable, XmlRoot("ConfigurationParamDB")]
	public class ConfigurationParamDB
	{

		/// <summary>
		/// The dictionary is rebuilt by the Parameters setter, which the XmlSerializer
		/// calls on load, and is kept in step by AddParameter and RemoveParameter.
		/// </summary>
		private List<ConfigurationParam> _parameters;
		private Dictionary<String, ConfigurationParam> _parametersDictionary;

		public ConfigurationParamDB()
		{
			_parameters = new List<ConfigurationParam>();
			_parametersDictionary = new Dictionary<String, ConfigurationParam>();
		}

		/// <summary>
		/// Gets the parameter by ID.
		/// </summary>
		/// <returns>The paramenter by ID.</returns>
		public ConfigurationParam GetParamByID(string id)
		{
			if (_parametersDictionary.ContainsKey(id))
				return _parametersDictionary[id];
			else
				return null;
		}

		/// <summary>
		/// Gets the paramenter and the values by ID
		/// </summary>
		/// <returns>The clone the paramenter by ID.</returns>
		public ConfigurationParam GetClonedParamByID(string id)
		{
			if (_parametersDictionary.ContainsKey(id))
				return new ConfigurationParam(_parametersDictionary[id].key, _parametersDictionary[id].value, _parametersDictionary[id].Title,
					_parametersDictionary[id].Description) { Values = _parametersDictionary[id].ClonedValues };
			else
				return null;
		}

		[SerializeField]
		[XmlArrayItem]
		public ConfigurationParam[] Parameters
		{
			get { return _parameters.ToArray(); }
			// A duplicate key throws from Add, so keys must be unique within the file.
			set
			{
				_parameters = value.ToList();
				if (_parametersDictionary == null)
					_parametersDictionary = new Dictionary<String, ConfigurationParam>();
				_parametersDictionary.Clear();

				foreach (ConfigurationParam par in _parameters)
				{
					_parametersDictionary.Add(par.key, par);
				}
			}
		}

		/// <summary>
		/// Adds the parameter. Can't be sorted!
		/// </summary>
		/// <param name="p">The parameter</param>
		public void AddParameter(ConfigurationParam p)
		{
			_parameters.Add(p);
			_parametersDictionary[p.key] = p;
		}

		public void RemoveParameter(ConfigurationParam p)
		{
			_parameters.Remove(p);
			ConfigurationParam current;
			if (_parametersDictionary.TryGetValue(p.key, out current) && current == p)
				_parametersDictionary.Remove(p.key);
		}

		/// <summary>
		/// In the editor the XML is read as plain text. In a build the file is decrypted first, so
		/// build copies must be written with SaveConfigFile.
		/// </summary>
		public static ConfigurationParamDB LoadConfigFile(string configFilePath)
		{
			FileStream fs;
			if (Application.isEditor)
			{
				fs = new FileStream(configFilePath, FileMode.Open);
				XmlSerializer serializer = new XmlSerializer(typeof(ConfigurationParamDB));
				ConfigurationParamDB downloadsDB = (ConfigurationParamDB)serializer.Deserialize(fs);
				fs.Close();
				return downloadsDB;
			}
			else
			{
				StringReader reader = new StringReader(Encryption.ReadEncryptedFile_ToString(configFilePath));
				XmlSerializer serializer = new XmlSerializer(typeof(ConfigurationParamDB));
				ConfigurationParamDB downloadsDB = (ConfigurationParamDB)serializer.Deserialize(reader);
				reader.Close();
				return downloadsDB;
			}
		}

		public static void SaveConfigFile(ConfigurationParamDB db, string configFilePath)
		{
			FileStream fs = new FileStream(configFilePath, FileMode.Create);
			XmlSerializer serializer = new XmlSerializer(typeof(ConfigurationParamDB));
			serializer.Serialize(fs, db);
			fs.Flush();
			fs.Close();
			// Outside the editor the plain XML just written is then encrypted in place.
			if (!Application.isEditor)
				Encryption.CreateEncryptedFile(configFilePath, configFilePath);
		}
	}
}
