/*
 * Popup data that adds the infraction category read by InfractionPopup.
 */
using Infraction = TellaDor.Services.Infraction;
using TellaDor.Services;

namespace TellaDor.HUD
{
	public class InfractionPopupData : PopUpData
	{
		public Infraction.Category InfractionCategory { get; set; }
	}
}
