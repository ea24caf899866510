/*
 * Holds one error definition read from an XML file: group and code, a message key, technical text,
 * and flags for logging, interrupting execution and hiding. Each property maps to an XML
 * attribute, except the technical text, which is a child element.
 */
using System.Xml.Serialization;

namespace TellaDor.Exceptions
{
    public class ErrorDescriptor
    {
        /// <summary>
        /// XmlSerializer needs this parameterless constructor to create instances while
        /// deserializing.
        /// </summary>
        public ErrorDescriptor()
        {
        }
        public ErrorDescriptor(int groupCode, string errorCode, string errorMessage, string techMessage, bool mustLog = false, bool mustInterrupExecution = false)
        {
            this.GroupCode = groupCode;
            this.ErrorCode = errorCode;
            this.ErrorMessage = errorMessage;
            this.TechMessage = techMessage;
            this.MustLog = mustLog;
            this.MustInterrupExecution = mustInterrupExecution;
            // HiddenError has no parameter, so descriptors built in code always start as not
            // hidden.
            this.HiddenError = false;
        }

        [XmlAttribute("group")]
        public int GroupCode { get; set; }

        [XmlAttribute("error")]
        public string ErrorCode { get; set; }
        [XmlAttribute("message")]
        public string ErrorMessage { get; set; }

        [XmlElement("technical")]
        public string TechMessage { get; set; }

        [XmlAttribute("log")]
        public bool MustLog { get; set; }

        [XmlAttribute("interrupt")]
        public bool MustInterrupExecution { get; set; }

        [XmlAttribute("hidden")]
        public bool HiddenError { get; set; }

    }
}
