using System;
using System.Xml.Serialization;

namespace TellaDor.Configuration
{
    /// <summary>
    /// Connection of one Foscam camera, keyed by the remote's serial number: either a full stream
    /// Url, or the Ip, Port, User and Password the rtsp address is built from.
    /// </summary>
    [Serializable]
    public class FoscamConfigParam : BaseParam
    {
        [XmlAttribute] public string Ip { get; set; }
        [XmlAttribute] public string Port { get; set; }
        [XmlAttribute] public string User { get; set; }
        [XmlAttribute] public string Password { get; set; }

        /// <summary>
        /// Null when absent, so the address is built from the other fields.
        /// </summary>
        [XmlAttribute] public string Url { get; set; }
    }
}
