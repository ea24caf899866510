using TellaDor.Services.Statistics;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The statistics filter assets: the product's (Resources "Statistics/StatisticsFilter", which the product file's
    /// Product_Statistics_Filter names) and the truck's, each as the filter's Reset makes a new asset (every statistic).
    /// </summary>
    public static class StatisticsData
    {
        public const string ProductFilter = "Statistics/StatisticsFilter";

        public static void Register()
        {
            Resources.Register(ProductFilter, () => Filter());
        }

        public static StatisticsFilter Filter()
        {
            StatisticsFilter filter = ScriptableObject.CreateInstance<StatisticsFilter>();
            filter.name = "StatisticsFilter";
            filter.IdsToAdd = ReflectionUtils.GetAllPublicStaticFieldsInType<StatisticId>();
            return filter;
        }
    }
}
