/*
 * A serializable record that pairs a pivot type with the behaviour, target, and separate PI and PO
 * camera settings that replace the defaults for that pivot type.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
	[Serializable]
	public class OverridePivotInPIType
	{
		/// <summary>
		/// The pivot type.
		/// </summary>
		public PIVOT_TYPE pivotType = PIVOT_TYPE.DRIVING;

		public CAMERA_BEHAVIOUR OverrideCameraBehaviour;

		public BEHAVIOUR_TARGET BehaviourTarget;

		public LogicCameraSetting OverridePICameraSetting;
		public LogicCameraSetting OverridePOCameraSetting;

		public OverridePivotInPIType(PIVOT_TYPE pivotType)
		{
			this.pivotType = pivotType;
		}
	}
}
