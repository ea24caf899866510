/*
 * Holds webcam configuration parameters in a list plus a lookup table keyed by each parameter's
 * key lowercased and trimmed, and loads or saves them as plain XML. The Parameters setter, which
 * the serializer uses on load and AddParameter and RemoveParameter call, replaces the list and
 * rebuilds the table. GetParamByID builds the table itself if no setter call has created it yet.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using TellaDor.Services;

namespace TellaDor.Configuration
{

	/// <summary>
	/// Webcam configuration db.
	/// </summary>
	[System.Serializable]
	[XmlRoot ("WebcamConfigDB")]
	public class WebcamConfigDB
	{
		/// <summary>
		/// The list is the stored data; the table is derived from it.
		/// </summary>
		private List<WebcamConfigParam> _parameters;

		/// <summary>
		/// Null until the Parameters setter or the first GetParamByID call builds it.
		/// </summary>
		private Dictionary<string, WebcamConfigParam> _parametersDictionary;
		
		/// <summary>
		/// Retrieve the exercise parameters.
		/// </summary>
		[SerializeField()]
		[XmlArrayItem()]
		public WebcamConfigParam[] Parameters
		{
			get { return _parameters.ToArray (); }
			set 
			{ 
				_parameters = value.ToList ();
				if (_parametersDictionary == null)
					_parametersDictionary = new Dictionary<string, WebcamConfigParam>();
                _parametersDictionary.Clear();
				// Keys are normalized before insertion, so "Gain" and " gain " map to the same
				// entry and a second one makes Add throw.
				foreach (var item in _parameters)
					_parametersDictionary.Add(item.key.ToLower().Trim(), item);
			}
		}

        public WebcamConfigDB()
		{
			_parameters = new List<WebcamConfigParam> ();
        }

        /// <summary>
        /// Retrieve a parameter by id.
        /// </summary>
        /// <param name="id">Identifier.</param>
        public WebcamConfigParam GetParamByID(string id)
        {
            // The constructor creates no table, so it is built here on first lookup.
            if (_parametersDictionary == null)
            {
                _parametersDictionary = new Dictionary<string, WebcamConfigParam>();
                foreach (var item in _parameters)
                    _parametersDictionary.Add(item.key.ToLower().Trim(), item);
            }
            
			// The id is lowercased but not trimmed: "Gain" finds the stored "gain", while " gain"
			// with a leading space does not.
			if (!_parametersDictionary.ContainsKey (id.ToLower ()))
				return null;
            return _parametersDictionary [id.ToLower()];
		}

		/// <summary>
		/// Add a parameter.
		/// </summary>
		/// <param name="p">P.</param>
		public void AddParameter(WebcamConfigParam p)
		{
			_parameters.Add (p);
			// Reassigning through the setter rebuilds the table so the new parameter can be looked
			// up.
			Parameters = _parameters.ToArray ();
		}

		/// <summary>
		/// Remove a parameter.
		/// </summary>
		/// <param name="p">P.</param>
		public void RemoveParameter(WebcamConfigParam p)
		{
			_parameters.Remove (p);
			Parameters = _parameters.ToArray ();
		}

		/// <summary>
		/// Load a configFile
		/// </summary>
		/// <returns>The config file.</returns>
		/// <param name="configFilePath">Config file path.</param>
		public static WebcamConfigDB LoadConfigFile(string configFilePath)
		{
			// A missing file returns null instead of throwing, so callers must check the result.
			if (!File.Exists (configFilePath))
				return null;

			var _stream = new FileStream (configFilePath, FileMode.Open);
			XmlSerializer _serializer = new XmlSerializer (typeof(WebcamConfigDB));
			WebcamConfigDB _result = (WebcamConfigDB) _serializer.Deserialize (_stream);
			_stream.Close ();
			return _result;
		}

		/// <summary>
		/// Save a configFile
		/// </summary>
		/// <param name="db">Db.</param>
		/// <param name="configFilePath">Config file path.</param>
		public static void SaveConfigFile(WebcamConfigDB db, string configFilePath)
		{
			// FileMode.Create truncates an existing file before the XML is written.
			var _stream = new FileStream (configFilePath, FileMode.Create);
			XmlSerializer _serializer = new XmlSerializer (typeof(WebcamConfigDB));
			_serializer.Serialize (_stream, db);
			
			_stream.Flush ();
			_stream.Close ();
		}
	}

}
