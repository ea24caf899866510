using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
	/// <summary>
	/// Camera anchor identified by Id that lists the pivot types it offers, along with their
	/// offsets.
	/// </summary>
	public class Pivot : MonoBehaviour
	{
		[SerializeField] private string id;

		public string Id
		{
			get
			{
				return id;
			}
			set
			{
				this.id = value;
			}
		}

		///<summary>
		///  The list of pivot types where the camera from logic layer can be sways on
		/// </summary>
		[HideInInspector]
		public List<PivotTypeIsUsed> Pivots = new List<PivotTypeIsUsed>();
		
		/// <summary>
		/// Determines if [is pivot type active] [the specified ptype].
		/// </summary>
		/// <returns><c>true</c>, if pivot type active was ised, <c>false</c> otherwise.</returns>
		/// <param name="ptype">Ptype.</param>
		public bool IsPivotTypeActive(PIVOT_TYPE ptype)
		{
			// Any listed entry counts as active; the entry's IsActive flag is not checked.
			for (int i = 0; i < Pivots.Count; i++)
			{
				if (Pivots[i].pivotType == ptype)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets the pivot type info.
		/// </summary>
		/// <returns>The pivot type info.</returns>
		/// <param name="ptype">The PivotType involved. </param>
		public PivotTypeIsUsed GetPivotTypeInfo(PIVOT_TYPE ptype)
		{
			// Returns the first match, or null when the type is not listed, so callers that read
			// offsets must handle null.
			for (int i = 0; i < Pivots.Count; i++)
			{
				if (Pivots[i].pivotType == ptype)
				{
					return Pivots[i];
				}
			}
			return null;
		}

		public override string ToString()
		{
			return string.Format("[Pivot: id={0}, Pivots={1}]", id, Pivots);
		}
	}
}
