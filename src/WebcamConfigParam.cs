/*
 * Pairs a configuration key with a webcam device name, stored in a Unity-serialized field and read
 * or written as the deviceName XML attribute.
 */
using TellaDor.Configuration;
using UnityEngine;
using System.Xml.Serialization;

public class WebcamConfigParam : BaseParam
{
    [SerializeField]
    private string _deviceName;

    public WebcamConfigParam()
    {
    }

    public WebcamConfigParam(string key, string deviceName)
    {
        this.key = key;
        this.DeviceName = deviceName;
    }

    [XmlAttribute("deviceName")]
    public string DeviceName
    {
        get { return _deviceName; }
        set { _deviceName = value; }
    }
}
