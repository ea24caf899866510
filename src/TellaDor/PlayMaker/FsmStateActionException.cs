/*
 * Exception for PlayMaker action errors, with a message-only constructor and a
 * message-plus-inner-exception constructor.
 */
using System;

namespace TellaDor.PlayMaker
{
	public class FsmStateActionException : Exception
	{

		public FsmStateActionException(string message) : base(message)
		{
		}

		public FsmStateActionException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
