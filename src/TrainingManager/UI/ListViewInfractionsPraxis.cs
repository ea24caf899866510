/*
 * List view of infraction results that sorts its data source by the string ID with CompareTo, so
 * "10" sorts before "9".
 */
using TellaDor.Configuration;
using System;
using UIWidgets;
using UnityEngine;

namespace TrainingManager.UI
{
    public class ListViewInfractionsPraxis : ListViewCustom<ListViewInfractionPraxisComponent, ResultsParamValue>
    {
        Comparison<ResultsParamValue> itemsComparison = (ResultsParamValue x, ResultsParamValue y) => x.ID.CompareTo(y.ID);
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
            DataSource.Comparison = itemsComparison;
        }
    }
}
