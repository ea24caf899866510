/*
 * Maps an infraction's ID and POINTS XML elements; Points stays a string, so ToString gives e.g.
 * "[Infraction: ID=A1, POINTS=5]".
 */
using System.Xml;
using System.Xml.Serialization;

namespace TellaDor.Services.Infraction
{
    public class InfractionData
    {
        [XmlElement("ID")]
        public string ID { get; set; }
        
        [XmlElement("POINTS")]
        public string Points { get; set; }
        
        public override string ToString()
        {
            return "[Infraction: ID=" + ID + ", POINTS=" + Points +  "]";
        }
    }
}
