/*
 * Serializable list of rearviews, each with a name and two ranges of minimum and maximum angles,
 * plus a helper that fills in default names and ranges.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics
{
	/// <summary>
	/// Guarda los pitch yaw y roll para rotar los rearviews.
	/// </summary>
	public class RearviewSetting
	{
		[System.Serializable]
		public class Settings
		{
			public List<Rearview> rearviewList = new List<Rearview> ();
			/// <summary>
			/// False for a null or empty list.
			/// </summary>
			public bool hasElements => rearviewList != null && rearviewList.Count > 0;

			public void SetDefaultValues()
			{
				foreach(var rearview in rearviewList)
				{
					// IndexOf finds the first position of the same object, which gives names such
					// as Rearview 0 and Rearview 1.
					rearview.name = $"Rearview {rearviewList.IndexOf(rearview)}";
					// Every rearview gets the same ranges, which overwrite any set before.
					rearview.rearviewCorrectAngles.minValue = new Vector3(-3, -3, 0);
					rearview.rearviewCorrectAngles.maxValue = new Vector3(3, 3, 0);
					rearview.rearviewRandomCapAngles.minValue = new Vector3(-6, -10, 0);
					rearview.rearviewRandomCapAngles.maxValue = new Vector3(7, 9, 0);
				}
			}
		}

		[System.Serializable]
		public class Rearview
		{
			[SerializeField]
			public string name;
			[SerializeField]
			public RearviewAngles rearviewCorrectAngles = new RearviewAngles ();
			[SerializeField]
			public RearviewAngles rearviewRandomCapAngles = new RearviewAngles ();

			[System.Serializable]
			public class RearviewAngles
			{
				[SerializeField]
				public Vector3 minValue;
				[SerializeField]
				public Vector3 maxValue;
			}
		}
	}
}
