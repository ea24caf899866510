/*
 * Billboard choices for the instructor vehicle; NONE is zero, the default.
 */
using UnityEngine;

namespace TellaDor.Configuration
{
	public enum InstructorBillboard
	{
		NONE,
		ST,
		SC,
		ZALNODEX,
		SENAT
	}
}
