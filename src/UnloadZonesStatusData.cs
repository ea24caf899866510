/*
 * Holds an array of id/value pairs; the finalizer only drops the array reference.
 */
using UnityEngine;


public class UnloadZonesStatusData
{
    public ZoneData[] zonesData;
    public struct ZoneData
    {
        public int id;
        public float value;
    }
    ~UnloadZonesStatusData()
    {
        zonesData = null;
    }
}
