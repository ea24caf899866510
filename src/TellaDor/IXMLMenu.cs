/*
 * Writes the implementer out as menu XML through an XmlWriter.
 */
using System.Xml;

namespace TellaDor
{
	public interface IXMLMenu
	{
		void ToMenuXML(XmlWriter writer);
	}
}
