using System.Xml.Serialization;
using TellaDor.Configuration;

namespace TellaDor.HUD
{
	/// <summary>
	/// This object represents a relation between a set of Descriptors (param) an a handler.
	/// It identifies all the parameters that will be sent to our renderers, and it can be marshaled to XML format.
	/// </summary>
	[XmlRoot ("DescriptorsToHandler")]
	public class DescriptorsToHandler
	{
		/// <summary>
		/// Each group is serialized as its own named element with Param children.
		/// </summary>
		[XmlArray ("common"), XmlArrayItem ("Param")]
		public BaseParam[] Common;
		[XmlArray ("simulation"), XmlArrayItem ("Param")]
		public BaseParam[] Simulation;
		[XmlArray ("pi"), XmlArrayItem ("Param")]
		public BaseParam[] Pi;

		public override string ToString ()
		{
			// The arrays are formatted by their type names, not their contents.
			return string.Format (string.Format("[DescriptorsToHandler: Common={0}, Simulation={1}, Pi={2}]", Common, Simulation, Pi));
		}

		public DescriptorsToHandler ()
		{
		}
	}
}
