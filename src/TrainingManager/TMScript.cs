/*
 * XML-serialisable reference to a script method by method name, file name and folder, all written
 * as attributes.
 */
using System;
using System.Xml.Serialization;

namespace TrainingManager
{
    [Serializable]
    public class TMScript
    {
        [XmlAttribute("method")]
        public string MethodName { get; set; }

        [XmlAttribute("filename")]
        public string FileName { get; set; }

        [XmlAttribute("folder")]
        public string Folder { get; set; }

        /// <summary>
        /// Equal only to another TMScript whose three strings all match; null or any other type
        /// gives false.
        /// </summary>
        public override bool Equals(object other)
        {
            if (!(other is TMScript))
            {
                return false;
            }
            TMScript otherScript = other as TMScript;
            return otherScript.MethodName == MethodName 
                && otherScript.FileName == FileName
                && otherScript.Folder == Folder;
        }
    }
}
