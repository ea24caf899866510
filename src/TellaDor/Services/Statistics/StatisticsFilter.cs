/*
 * Asset listing statistic descriptors; Unity's Reset fills it through the same reflection helper
 * StatisticId.GetStatistics uses.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Statistics
{
    public class StatisticsFilter : ScriptableObject
    {
        public List<StatisticId> IdsToAdd = new List<StatisticId>();

        private void Reset()
        {
            IdsToAdd = global::ReflectionUtils.GetAllPublicStaticFieldsInType<StatisticId>();
        }
    }
}
