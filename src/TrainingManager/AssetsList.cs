using System.Collections.Generic;
using UnityEngine;
using VehicleFactory;

namespace TrainingManager
{
    /// <summary>
    /// Menu entry of the editor's item menus: the prefab it places, its localized name key, its
    /// icons, and the product lines it is offered for.
    /// </summary>
    public class ScriptableUI : ScriptableObject
    {
        public string Name;
        public GameObject Prefab;
        public Sprite MenuIconNormal;
        public Sprite MenuIconHover;
        public bool Automotive = true;
        public bool Machinery;
    }

    /// <summary>
    /// Menu entry of the traffic route menu: the traffic vehicles a route made from it may use.
    /// </summary>
    public class ScriptableRouteUI : ScriptableUI
    {
        public List<TrafficVehicleInfo.Id> trafficVehicles = new List<TrafficVehicleInfo.Id>();
    }

    /// <summary>
    /// A menu of the editor: its items and its nested submenus, with the button that opens it.
    /// </summary>
    public class AssetsList : ScriptableObject
    {
        public string Description;
        public Sprite Icon;
        public Sprite IconHover;
        public List<ScriptableUI> list = new List<ScriptableUI>();
        public List<AssetsList> Sublists = new List<AssetsList>();
    }
}
