using System;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// One Foscam IP camera of FoscamConfigDB, looked up by key (the remote serial number).
    /// An explicit Url takes precedence over the address built from user, password, IP and port.
    /// </summary>
    [Serializable]
    public class FoscamConfigParam
    {
        [XmlAttribute("key")]
        public string key;

        [XmlElement("Url")]
        public string Url;

        [XmlElement("User")]
        public string User;

        [XmlElement("Password")]
        public string Password;

        [XmlElement("Ip")]
        public string Ip;

        [XmlElement("Port")]
        public string Port;
    }
}
