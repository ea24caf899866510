/*
 * Serializable holder for a single unsigned flag value, with no behavior.
 */
using System;

namespace AK.Wwise
{
	[Serializable]
	public class CallbackFlags
	{
		public uint value;
	}
}
