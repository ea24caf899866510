/*
 * Holds two groups of Selectables: four named for breathalyzer levels none to high, and three for
 * tiredness none, medium and high.
 */
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HDES_PI_UserBehavior : AbstractHComponentDescriptor
	{
		public Selectable NoneBreathalyzerSelectable;
		public Selectable LowBreathalyzerSelectable;
		public Selectable MediumBreathalyzerSelectable;
		public Selectable HighBreathalyzerSelectable;

		public Selectable NoneTirednessSelectable;
		public Selectable MediumTirednessSelectable;
		public Selectable HighTirednessSelectable;
	}
}
