/*
 * Builds an SMKException for an input action that could not be found, always with group 20 and
 * code 1, so its FullErrorCode is "20_1".
 */
using System;

namespace TellaDor.Exceptions
{
    public class InputActionException : SMKException
    {
        /// <summary>
        /// The constructor argument is the action name, which is placed into a fixed hint message.
        /// </summary>
        public InputActionException(String message) : base(InputActionException.Group(), InputActionException.Code(), InputActionException.ExceptionMessage(message))
        {
        }

        private static string ExceptionMessage(string actionName)
        {
            return
                $"Action: {actionName} could not be found. Make sure the action is defined in Rewired " +
                $"and asigned to a map. Check spelling and whether the action is button or axis";
        }

        private static int Group()
        {
            return 20;
        }

        private static int Code()
        {
            return 1;
        }
    }
}
