/*
 * Scenery setting listing a speed for each integer id.
 */
using UnityEngine;
using System.Collections.Generic;
using TellaDor.Services.SceneryService;

public class TrafficSpeedsSetting : ScenerySetting
{
    public List<TrafficSpeeds> speeds;
    
    [System.Serializable]
    public struct TrafficSpeeds {
        public int id;
        public int speed;
    }
}
