/*
 * Serializable Wwise reference type that keeps only the ID and validation it inherits from
 * BaseType.
 */
using System;

namespace AK.Wwise
{
	[Serializable]
	public class AuxBus : AK.Wwise.BaseType
	{
	}
}
