// Stand-in for the Wwise integration's group base type: a value ID with the ID of the group it belongs to.
using System;

namespace AK.Wwise
{
	[Serializable]
	public class BaseGroupType : BaseType
	{
		public int groupID;

		protected uint GetGroupID()
		{
			return (uint)this.groupID;
		}

		public override bool IsValid()
		{
			return base.IsValid() && this.groupID != 0;
		}
	}
}
