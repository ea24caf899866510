/*
 * Holds a list of spawn Selectables, front and back Selectables, and an instructor position
 * RectTransform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HDES_PI_Spawn : AbstractHComponentDescriptor
	{
		public List<Selectable> SpawnButtons;

		public Selectable SpawnFrontSelectable;
		public Selectable SpawnBackSelectable;

		public RectTransform InstructorPositionCategory;
	}
}
