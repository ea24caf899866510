/*
 * A string key/value pair read from VARIABLE_KEY and VARIABLE_VALUE; ToString labels the key as
 * Name.
 */
using System.Xml.Serialization;

namespace TellaDor
{
	public class TMVariable
    {

		[XmlElement("VARIABLE_KEY")]
		public string Key { get; set; }

		[XmlElement("VARIABLE_VALUE")]
		public string Value { get; set; }

		public override string ToString()
		{
			return "[TMVariable: Name=" + Key + ", Value=" + Value + "]";
		}
	}
}
