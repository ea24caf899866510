using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// A point of a route on the traffic network: where it is, the lane and waypoint it stands on
    /// (laneId -1 for none), and the turn the driver is told to take there.
    /// </summary>
    [Serializable]
    public class RoutePoint
    {
        public enum Direction
        {
            None,
            Straight,
            Left,
            Right
        }

        [XmlElement("position")]
        public Vector3 position;

        [XmlAttribute("direction")]
        public Direction direction = Direction.None;

        [XmlAttribute("laneId")]
        public int laneId = -1;

        [XmlAttribute("pointId")]
        public int pointId = -1;

        public RoutePoint()
        {
        }

        public RoutePoint(Vector3 position, int laneId, int pointId, Direction direction = Direction.None)
        {
            this.position = position;
            this.laneId = laneId;
            this.pointId = pointId;
            this.direction = direction;
        }
    }

    /// <summary>
    /// How a route is driven: its name, the traffic vehicle ids that may drive it, the loop kind,
    /// the speed in km/h, and how many vehicles start on it and how often (seconds).
    /// </summary>
    [Serializable]
    public class RouteInfo
    {
        [XmlAttribute("name")]
        public string name = string.Empty;

        [XmlAttribute("loopType")]
        public int loopType;

        [XmlAttribute("speed")]
        public float speed;

        [XmlAttribute("amount")]
        public int amount;

        [XmlAttribute("frecuency")]
        public float frecuency;

        [XmlElement("vehicleType")]
        public int[] vehicleType = new int[0];
    }

    /// <summary>
    /// A route: its info and its ordered points. In XML it is an info element followed by one
    /// point element per point.
    /// </summary>
    [Serializable]
    public class Route : IEnumerable<RoutePoint>, IXmlSerializable
    {
        public RouteInfo info = new RouteInfo();

        private readonly List<RoutePoint> points = new List<RoutePoint>();

        private static readonly XmlSerializer infoSerializer = new XmlSerializer(typeof(RouteInfo), new XmlRootAttribute("info"));
        private static readonly XmlSerializer pointSerializer = new XmlSerializer(typeof(RoutePoint), new XmlRootAttribute("point"));

        public int Count => points.Count;

        public bool HasPoints => points.Count > 0;

        public RoutePoint this[int index]
        {
            get => points[index];
            set => points[index] = value;
        }

        public void Add(RoutePoint point)
        {
            points.Add(point);
        }

        public void RemoveLast()
        {
            if (points.Count > 0)
            {
                points.RemoveAt(points.Count - 1);
            }
        }

        /// <summary>
        /// Drops the points; the info stays.
        /// </summary>
        public void Clear()
        {
            points.Clear();
        }

        /// <summary>
        /// Heading from the first point towards the second; identity when the route has fewer
        /// than two distinct points.
        /// </summary>
        public Quaternion InitialRotation()
        {
            if (points.Count < 2)
            {
                return Quaternion.identity;
            }
            Vector3 forward = points[1].position - points[0].position;
            forward.y = 0f;
            if (forward.sqrMagnitude < 1e-6f)
            {
                return Quaternion.identity;
            }
            return Quaternion.LookRotation(forward);
        }

        public IEnumerator<RoutePoint> GetEnumerator() => points.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => points.GetEnumerator();

        public XmlSchema GetSchema() => null;

        public void ReadXml(XmlReader reader)
        {
            points.Clear();
            info = new RouteInfo();
            bool isEmpty = reader.IsEmptyElement;
            reader.ReadStartElement();
            if (isEmpty)
            {
                return;
            }
            reader.MoveToContent();
            while (reader.NodeType != XmlNodeType.EndElement && reader.NodeType != XmlNodeType.None)
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "info")
                {
                    info = (RouteInfo)infoSerializer.Deserialize(reader);
                }
                else if (reader.NodeType == XmlNodeType.Element && reader.LocalName == "point")
                {
                    points.Add((RoutePoint)pointSerializer.Deserialize(reader));
                }
                else
                {
                    reader.Skip();
                }
                reader.MoveToContent();
            }
            reader.ReadEndElement();
        }

        public void WriteXml(XmlWriter writer)
        {
            XmlSerializerNamespaces noNamespaces = new XmlSerializerNamespaces();
            noNamespaces.Add(string.Empty, string.Empty);
            infoSerializer.Serialize(writer, info, noNamespaces);
            foreach (RoutePoint point in points)
            {
                pointSerializer.Serialize(writer, point, noNamespaces);
            }
        }
    }
}
