/*
 * Holds a list of hardware parameters that is read from and written to an XML file, plus a
 * dictionary from each parameter's lowercased, trimmed key to the parameter for lookups. Every
 * change to the list goes through the Parameters setter, which rebuilds the dictionary, so
 * AddParameter, RemoveParameter and XML deserialization all keep the two in step. LoadConfigFile
 * and SaveConfigFile run XmlSerializer over the whole object; loading assigns the array through
 * the setter, and that is what fills the lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Services.HardwareService
{
    [Serializable]
    [XmlRoot("HardwareConfig")]
    public class HardwareConfig
    {
        /// <summary>
        /// Backing list for Parameters. The property copies to and from it, so editing an array
        /// returned by Parameters does not change the config.
        /// </summary>
        private List<HardwareConfigParam> _parameters;
        [XmlArrayItem]
        [SerializeField] 
        public HardwareConfigParam[] Parameters
        {
            get
            {
                // Builds a fresh array on every read.
                return _parameters.ToArray();
            }
            set
            {
                // The list is replaced, then the dictionary is cleared and refilled, so lookups
                // always match the list. Keys that are equal once lowercased and trimmed, e.g.
                // "Pump" and " pump", make Dictionary.Add throw ArgumentException.
                _parameters = value.ToList();
                if (_parametersDictionary == null) _parametersDictionary = new Dictionary<string, HardwareConfigParam>();
                _parametersDictionary.Clear();
                foreach (var param in _parameters)
                {
                    _parametersDictionary.Add(param.key.ToLower().Trim(), param);
                }
            }
        }
        
        public HardwareConfig()
        {
            _parameters = new List<HardwareConfigParam>();
        }
        
        /// <summary>
        /// Add and Remove reassign Parameters, so the lookup is rebuilt.
        /// </summary>
        public void AddParameter(HardwareConfigParam p)
        {
            _parameters.Add(p);
            Parameters = _parameters.ToArray();
        }

        public void RemoveParameter(HardwareConfigParam p)
        {
            // List.Remove drops only the first element equal to p and does nothing if none is
            // found; the rebuild below runs either way.
            _parameters.Remove(p);
            Parameters = _parameters.ToArray();
        }
        
        
        
        /// <summary>
        /// Keyed by each parameter's key, lowercased and trimmed, as filled by the Parameters
        /// setter.
        /// </summary>
        private Dictionary<string, HardwareConfigParam> _parametersDictionary = new Dictionary<string, HardwareConfigParam>();

        public HardwareConfigParam GetParamByID(string id)
        {
            // If the dictionary is null, it is rebuilt from the list before the lookup.
            if (_parametersDictionary == null)
            {
                _parametersDictionary = new Dictionary<string, HardwareConfigParam>();
                foreach (var param in _parameters)
                {
                    _parametersDictionary.Add(param.key.ToLower().Trim(), param);
                }
            }
            // The id is only lowercased, so " Pump" does not find a stored "pump". An unknown id
            // returns null instead of throwing.
            if (!_parametersDictionary.ContainsKey(id.ToLower()))
            {
                return null;
            }
            
            return _parametersDictionary[id.ToLower()];
        }
        
        /// <summary>
        /// Does the same lookup as GetParamByID but reports a miss through the return value; param
        /// is null when it returns false.
        /// </summary>
        public bool TryGetValue(string key, out HardwareConfigParam param)
        {
            if (_parametersDictionary.TryGetValue(key.ToLower(), out param))
            {
                return true;
            }

            return false;
        }
        
        public static HardwareConfig LoadConfigFile(string configFilePath)
        {
            // A missing file yields null rather than an exception, so callers must check the
            // result.
            if (!File.Exists(configFilePath))
            {
                return null;
            }
            var fileStream = new FileStream(configFilePath, FileMode.Open, FileAccess.Read);
            var serializer = new XmlSerializer(typeof(HardwareConfig));
            // DTD processing is prohibited and no resolver is set, so a document that contains a
            // DTD fails with an XmlException instead of expanding entities or fetching external
            // resources.
            var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            var result = (HardwareConfig)serializer.Deserialize(XmlReader.Create(fileStream, readerSettings));
            fileStream.Close();
            return result;
        }

        public static void SaveConfigFile(HardwareConfig db, string configFilePath)
        {
            // FileMode.Create overwrites an existing file or creates a new one.
            var fileStream = new FileStream(configFilePath, FileMode.Create);
            var serializer = new XmlSerializer(typeof(HardwareConfig));
            serializer.Serialize(fileStream, db);
            fileStream.Flush();
            fileStream.Close();
        }
    }
}
