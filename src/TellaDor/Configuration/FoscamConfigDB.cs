using System;
using System.IO;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Configuration
{

	/// <summary>
	/// Loads XML data file that contains the Foscam camera parameters
	/// </summary>
	[Serializable, XmlRoot("FoscamConfigDB")]
	public class FoscamConfigDB
	{

		/// <summary>
		/// Lookup keys are lower-cased and trimmed. The query id is only lower-cased, so an id with
		/// surrounding spaces is never found.
		/// </summary>
		private List<FoscamConfigParam> _parameters;
		private Dictionary<String, FoscamConfigParam> _parametersDictionary;

		public FoscamConfigDB()
		{
			_parameters = new List<FoscamConfigParam>();
		}

		/// <summary>
		/// Gets the parameter by ID.
		/// </summary>
		/// <returns>The paramenter by ID.</returns>
		public FoscamConfigParam GetParamByID(string id)
		{
			// If the XmlSerializer never called the Parameters setter, the index is built lazily
			// on the first lookup.
			if (_parametersDictionary == null)
			{
				_parametersDictionary = new Dictionary<string, FoscamConfigParam>();
				foreach (FoscamConfigParam param in _parameters)
				{
					_parametersDictionary.Add(param.key.ToLower().Trim(), param);
				}
			}

			if (_parametersDictionary.ContainsKey(id.ToLower()))
				return _parametersDictionary[id.ToLower()];
			else
				return null;
		}

		[SerializeField]
		[XmlArrayItem]
		public FoscamConfigParam[] Parameters
		{
			get { return _parameters.ToArray(); }
			set
			{
				_parameters = value.ToList();
				if (_parametersDictionary == null)
					_parametersDictionary = new Dictionary<string, FoscamConfigParam>();
				_parametersDictionary.Clear();

				foreach (FoscamConfigParam par in _parameters)
				{
					_parametersDictionary.Add(par.key.ToLower().Trim(), par);
				}
			}
		}

		/// <summary>
		/// Adds the parameter. Can't be sorted!
		/// </summary>
		/// <param name="p">The parameter</param>
		public void AddParameter(FoscamConfigParam p)
		{
			_parameters.Add(p);
			Parameters = _parameters.ToArray();
		}

		public void RemoveParameter(FoscamConfigParam p)
		{
			_parameters.Remove(p);
			Parameters = _parameters.ToArray();
		}

		/// <summary>
		/// A missing file returns null rather than throwing, so FoscamConfigurationDB can be null.
		/// </summary>
		public static FoscamConfigDB LoadConfigFile(string configFilePath)
		{
			if (!File.Exists(configFilePath))
				return null;
			FileStream fs = new FileStream(configFilePath, FileMode.Open);
			XmlSerializer serializer = new XmlSerializer(typeof(FoscamConfigDB));
			FoscamConfigDB downloadsDB = (FoscamConfigDB)serializer.Deserialize(fs);
			fs.Close();
			return downloadsDB;
		}

		public static void SaveConfigFile(FoscamConfigDB db, string configFilePath)
		{
			FileStream fs = new FileStream(configFilePath, FileMode.Create);
			XmlSerializer serializer = new XmlSerializer(typeof(FoscamConfigDB));
			serializer.Serialize(fs, db);
			fs.Flush();
			fs.Close();
		}
	}
}
