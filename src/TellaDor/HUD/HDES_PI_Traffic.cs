/*
 * Collects the Selectables of a traffic panel: one restore control, one field per named obstacle,
 * and a list that pairs further Selectables with TrafficObstacles ids, all assigned in the
 * Inspector.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HDES_PI_Traffic : AbstractHComponentDescriptor
	{
		/// <summary>
		/// Marked Serializable so Unity shows each pair as one row in the list below and saves both
		/// fields.
		/// </summary>
		[Serializable]
		public struct ObstacleSelectable
		{
			[SerializeField]
			public Selectable         component;
			[SerializeField]
			public TrafficObstacles id;
		}

		public Selectable RestoreSelectable;

		public Selectable AccidentSelectable;
		public Selectable DamagedVehicleSelectable;
		public Selectable EmergencyVehicleAmbulanceSelectable;
		public Selectable EmergencyVehicleFiremenSelectable;
		public Selectable EmergencyVehiclePoliceSelectable;
		public Selectable PedestrianSelectable;
		public Selectable PigSelectable;
		public Selectable DogSelectable;
		public Selectable BikeSelectable;
		public Selectable CowSelectable;
		public Selectable HorseSelectable;
		public Selectable TrainSelectable;
		public Selectable OvertakingSelectable;
		public Selectable TrafficJamSelectable;
		public Selectable BarricadeSelectable;
		public Selectable AmbushSelectable;
		public Selectable SuspiciousVehicleIEDSelectable;
		public Selectable DeadAnimalIEDSelectable;
		/// <summary>
		/// Unity keeps entries in the order they are set; nothing here makes ids unique or requires
		/// each component to be set.
		/// </summary>
		public List<ObstacleSelectable> ObstacleSelectables;
	}
}
