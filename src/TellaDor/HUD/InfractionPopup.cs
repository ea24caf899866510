/*
 * Popup that colours its category icon after the normal SimplePopup setup. Security infractions
 * get InfractionCategoryColor and every other category gets PraxisCategoryColor.
 */
using Infraction = TellaDor.Services.Infraction;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class InfractionPopup : SimplePopup
	{
		public Image InfractionCategoryIcon;

		public Color InfractionCategoryColor;

		public Color PraxisCategoryColor;

		public override void Show(IPopupData data, System.Func<string, bool> callback)
		{
			base.Show(data, callback);
			// The data must be an InfractionPopupData, or the cast throws InvalidCastException.
			InfractionPopupData infractionPopupData = (InfractionPopupData)data;
			InfractionCategoryIcon.color = ((infractionPopupData.InfractionCategory == Infraction.Category.Security) ? InfractionCategoryColor : PraxisCategoryColor);
		}
	}
}
