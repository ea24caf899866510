/*
 * List view of TMGoal items that sorts its data source by Alias using ordinal, case-sensitive
 * comparison, so "B" comes before "a".
 */
using TellaDor.Configuration;
using UIWidgets;
using UnityEngine;

namespace TrainingManager.UI
{
    public class ListViewGoals : ListViewCustom<ListViewGoalComponent, TMGoal>
    {
        readonly System.Comparison<TMGoal> _itemsComparison = (TMGoal x, TMGoal y) => string.Compare(x.Alias, y.Alias, System.StringComparison.Ordinal);
        bool isListViewCustomSampleInited = false;

        /// <summary>
        /// The flag makes repeated Init calls run the base initialisation and set the comparison
        /// only once.
        /// </summary>
        public override void Init()
        {
            if (isListViewCustomSampleInited)
            {
                return;
            }
            isListViewCustomSampleInited = true;

            base.Init();
            DataSource.Comparison = _itemsComparison;
        }
    }
}
