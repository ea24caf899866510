/*
 * Maps each circulation direction to a passengers graph asset through a serialized list of
 * packages. GetPassengersGraphAsset scans the list in order and returns the first package whose
 * direction matches, or null when none does, so a repeated direction later in the list is never
 * reached. UpdateSetting refreshes every package's display Name from its direction.
 */
using System;
using System.Collections.Generic;
using Assets.tellador.CommonTools.Utils;
using PathFinding;
using TellaDor.Services.EnvironmentService;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    [Serializable,CreateAssetMenu(fileName = "PassengersGraphSetting.asset", menuName = "ScenerySetting/Passengers Graph Setting", order = 2000)]
    public class PassengersGraphSetting : ScenerySetting
    {
        [SerializeField]
        private List<PassengersPackageSetting> _passengersGraphSetting=new List<PassengersPackageSetting>();
        
        [Serializable]
        public class PassengersPackageSetting
        {
            [ReadOnly]
            public string Name;
            public EnvironmentParams.TCirculationDirection CirculationDirectionType;
            public GraphAsset passengersGraphAsset;
            /// <summary>
            /// Name is recomputed only here, so after a direction edit it stays stale until
            /// UpdateSetting runs.
            /// </summary>
            public void UpdateName()
            {
                Name = $"{CirculationDirectionType}";
            }
        }
        
        public GraphAsset GetPassengersGraphAsset(EnvironmentParams.TCirculationDirection type)
        {
            foreach (var pgs in _passengersGraphSetting)
            {
                if (pgs.CirculationDirectionType == type)
                {
                    return pgs.passengersGraphAsset;
                }
            }
            return null;
        }
        
        public void UpdateSetting()
        {
            foreach (var psgs in _passengersGraphSetting)
            {
                psgs.UpdateName();
            }
        }
    }
}
