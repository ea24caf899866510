using System;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
	/// <summary>
	/// This class is meant as a container of camera behaviour settings. This class is meant as a container of 
	/// camera behaviour settings. Its fields and attributes can be consulted in the inspector and are used 
	/// as a data structure.
	/// </summary>
	[Serializable]
	public class PivotTypeIsUsed
	{
		/// <summary>
		/// The pivot type.
		/// </summary>
		public PIVOT_TYPE pivotType = PIVOT_TYPE.DRIVING;

		/// <summary>
		/// Not read by the Pivot lookups; listing an entry is enough for it to be found.
		/// </summary>
		public bool IsActive;

		/// <summary>
		/// Absolute position offset from camera pivot
		/// </summary>
		public Vector3 positionOffset;

		/// <summary>
		/// Local Rotation offset from the object
		/// </summary>
		public Vector3 rotationOffset;

		/// <summary>
		/// Override to use only VR
		/// </summary>
		public bool OverrideVr;


		public Vector3 positionOffsetVR;
		public Vector3 rotationOffsetVR;
		

		/// <summary>
		/// VR values apply only when OverrideVr is set and an XR device is present; otherwise the
		/// regular offsets are used, even in VR.
		/// </summary>
		public Vector3 PositionOffset => ShouldOverride() ? positionOffsetVR : positionOffset;
		public Vector3 RotationOffset => ShouldOverride() ? rotationOffsetVR : rotationOffset;

		/// <summary>
		/// VR enabled and current camera type is VR
		/// </summary>
		/// <returns></returns>
		private bool ShouldOverride()
		{
			return OverrideVr && XRUtils.DeviceIsPresent();
		}

		public PivotTypeIsUsed(PIVOT_TYPE pType, bool active)
		{
			pivotType = pType;
			IsActive = active;
		}

		public override string ToString()
		{
			// Prints the raw non-VR fields, not the values the properties return.
			return string.Format("[PivotTypeIsUsed: pivotType={0}, IsActive={1}, PositionOffset={2}, RotationOffset={3}]", pivotType, IsActive, positionOffset, rotationOffset);
		}
	}
}
