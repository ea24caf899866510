/*
 * Holds a serialized integer Wwise ID. IsValid treats zero as unresolved, and Validate logs a
 * warning naming the runtime subclass whenever IsValid fails.
 */
using System;
using UnityEngine;

namespace AK.Wwise
{
	[Serializable]
	public class BaseType
	{
		public int ID;

		protected uint GetID()
		{
			// The cast reinterprets negative IDs, e.g. -1 becomes 4294967295.
			return (uint)this.ID;
		}

		public virtual bool IsValid()
		{
			return this.ID != 0;
		}

		public bool Validate()
		{
			bool result;

			if (this.IsValid())
			{
				result = true;
			}
			else
			{
				UnityEngine.Debug.LogWarning("Wwise ID has not been resolved. Consider picking a new " + base.GetType().Name + ".");
				result = false;
			}

			return result;
		}

		protected void Verify(AKRESULT result)
		{
		}
	}
}
