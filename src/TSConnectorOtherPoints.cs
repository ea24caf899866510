/*
 * Plain serializable record of lane, connector and point indices, each -1 until set.
 */
using System.Xml.Serialization;
using UnityEngine;


[System.Serializable]
public class TSConnectorOtherPoints
{
	[XmlElement("lane")]
	public int              lane = -1;

    [XmlElement("connector")]
    public int              connector = -1;

	[XmlElement("pointIndex")]
	public int              pointIndex = -1;
}
