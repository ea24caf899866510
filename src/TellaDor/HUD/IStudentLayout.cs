/*
 * Reports whether the student panel background should be shown.
 */
using UnityEngine;

namespace TellaDor.HUD
{
	public interface IStudentLayout
	{
		bool showStudentPanelBackground { get; }
	}
}
