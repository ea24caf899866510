/*
 * Describes monitor placements as string attributes and keeps them in an id-indexed container that
 * is read from and written to XML. LoadConfigFile falls back to a default set of monitors when the
 * file is absent. It then builds the id index, which GetMonitorByID needs.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
	public class HMonitor
	{
		[XmlAttribute("id"), SerializeField]
		public string id;

		[SerializeField] private string _posX;
		[SerializeField] private string _posY;
		[SerializeField] private string _scaleX;
		[SerializeField] private string _scaleY;

		/// <summary>
		/// Parameterless constructor used by XmlSerializer. It leaves every field null.
		/// </summary>
		public HMonitor()
		{
			
		}

		/// <summary>
		/// Sets every position and scale to the text "0".
		/// </summary>
		public HMonitor(string id)
		{
			this.id = id;
			_posX = "0";
			_posY = "0";
			_scaleX = "0";
			_scaleY = "0";
		}

		public HMonitor(string id, string posX, string posY, string scaleX, string scaleY)
		{
			this.id = id;
			_posX = posX;
			_posY = posY;
			_scaleX = scaleX;
			_scaleY = scaleY;
		}

		[XmlAttribute("posX")]
		public string posX
		{
			get => _posX;
			set => _posX = value;
		}
		
		[XmlAttribute("posY")]
		public string posY
		{
			get => _posY;
			set => _posY = value;
		}
		
		[XmlAttribute("scaleX")]
		public string scaleX
		{
			get => _scaleX;
			set => _scaleX = value;
		}
		
		[XmlAttribute("scaleY")]
		public string scaleY
		{
			get => _scaleY;
			set => _scaleY = value;
		}
	}

	/// <summary>
	/// Loads XML data file that contains the HMonitors config
	/// </summary>
	[System.Serializable, XmlRoot("MonitorsDB")]
	public class HMonitorContainer
	{
		private Dictionary<string, HMonitor> _monitorsConfiguration;
		private List<HMonitor> _monitors;

		[SerializeField]
		[XmlArrayItem]
		public List<HMonitor> Monitors
		{
			get => _monitors;
			// Rebuilds the id index from the new list. Two monitors with the same id make
			// Dictionary.Add throw.
			set
			{
				_monitors = value;
				if (_monitorsConfiguration == null)
				    _monitorsConfiguration = new Dictionary<string, HMonitor>();
				_monitorsConfiguration.Clear();

				foreach (HMonitor monitor in _monitors)
				{
				    _monitorsConfiguration.Add(monitor.id, monitor);
				}
			}
		}

		public HMonitorContainer()
		{
			_monitors = new List<HMonitor>();
		}

		/// <summary>
		/// Creates monitors with ids from "0" up to numMonitors minus one; 3 gives "0", "1", "2".
		/// It does not build the index.
		/// </summary>
		public HMonitorContainer(int numMonitors)
		{
			_monitors = new List<HMonitor>();
			for (int i = 0; i < numMonitors; i++)
			{
				_monitors.Add(new HMonitor(i.ToString()));
			}
		}

		/// <summary>
		/// Gets the monitor by ID.
		/// </summary>
		/// <returns>The monitor by ID.</returns>
		public HMonitor GetMonitorByID(string id)
		{
			// Depends on the index built by the Monitors setter, and the id match is
			// case-sensitive.
			if (_monitorsConfiguration.ContainsKey(id))
				return _monitorsConfiguration[id];
			return null;
		}

		public static HMonitorContainer LoadConfigFile(string configFilePath, int numMonitors)
		{
			HMonitorContainer monitorsDB;
			if (File.Exists(configFilePath))
			{
				FileStream fs = new FileStream(configFilePath, FileMode.Open);
				XmlSerializer serializer = new XmlSerializer(typeof(HMonitorContainer));
				monitorsDB = (HMonitorContainer) serializer.Deserialize(fs);
				fs.Close();
			}
			else
			{
				monitorsDB = new HMonitorContainer(numMonitors);
			}
			// Assigning Monitors builds the id index, which neither the serializer nor the count
			// constructor does.
			monitorsDB.Monitors = monitorsDB.Monitors;
			return monitorsDB;
		}

		/// <summary>
		/// FileMode.Create truncates any existing file at the path.
		/// </summary>
		public static void SaveConfigFile(HMonitorContainer db, string configFilePath)
		{
			XmlSerializer serializer = new XmlSerializer(typeof(HMonitorContainer));
			FileStream fs = new FileStream(configFilePath, FileMode.Create);
			serializer.Serialize(fs, db);
			fs.Flush();
			fs.Close();
		}
	}
}
