/*
 * A hardware config entry that pairs the key inherited from BaseParam with a device name; the name
 * is written as the deviceName XML attribute and is also kept in a field Unity serializes.
 */
using System.Xml.Serialization;
using TellaDor.Configuration;
using UnityEngine;

namespace TellaDor.Services.HardwareService
{
    public class HardwareConfigParam : BaseParam
    {
        [SerializeField] 
        private string _deviceName;
        
        [XmlAttribute("deviceName")]
        public string DeviceName
        {
            get => _deviceName;
            set
            {
                _deviceName = value;
            }
        }

        /// <summary>
        /// XmlSerializer needs this parameterless constructor.
        /// </summary>
        public HardwareConfigParam()
        {
        }

        public HardwareConfigParam(string key, string deviceName)
        {
            this.key = key;
            this.DeviceName = deviceName;
        }
    }
}
