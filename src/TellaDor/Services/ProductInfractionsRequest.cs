/*
 * Defines the XML request and response for a product's list of infractions. The request gives the
 * software type, country and language. The response carries a numeric return code, a message and a
 * list of ID and description pairs.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TellaDor.Services
{
    // Message: ProductInfractionsRequest

    /*
     * PRODUCT_INFRACTIONS_REQUEST
     *  SW_TYPE
     *  COUNTRY
     *  LANGUAGE
     * 
     */
    [XmlRoot("PRODUCT_INFRACTIONS_REQUEST")]
    public class ProductInfractionsRequestMessage 
    {
        /// <summary>
        /// Declared as int, so the element is read and written as a number, and non-numeric text
        /// makes deserialization fail.
        /// </summary>
        [XmlElement("SW_TYPE")] public int SoftwareType { get; set; }
        [XmlElement("COUNTRY")] public string Country { get; set; }
        [XmlElement("LANGUAGE")] public string Languague { get; set; }
 
    }

    // Message: ProductInfractionsResponse
    [XmlRoot("PRODUCT_INFRACTIONS_RESPONSE")]
    public class ProductInfractionsResponseMessage
    {
        [XmlElement("RETURN_CODE")] public int ReturnCode { get; set; }
        [XmlElement("RETURN_MESSAGE")] public string ReturnMessage { get; set; }

        /// <summary>
        /// Written as one INFRACTIONS wrapper with an INFRACTION element per list entry, each
        /// mapped to XMLInfraction.
        /// </summary>
        [XmlArray("INFRACTIONS")]
        [XmlArrayItem("INFRACTION")]
        public List<XMLInfraction> infractions;
       
    }

    public class XMLInfraction 
    {
        [XmlElement("ID")] public string Id { get; set;}
        [XmlElement("DESCRIPTION")] public string Description { get; set; }
    }
}
