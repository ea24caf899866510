/*
 * Writes the implementer out as Socrates XML through an XmlWriter.
 */
using System.Xml;

namespace TellaDor
{
	public interface IXMLSocrates
	{
		void ToSocratesXML(XmlWriter writer);
	}
}
