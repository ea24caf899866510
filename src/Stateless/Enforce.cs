/*
 * Returns a reference argument unchanged for inline use, or throws ArgumentNullException named by
 * description when it is null.
 */
using System;

namespace Stateless
{
    internal static class Enforce
    {
        public static T ArgumentNotNull<T>(T argument, string description)
            where T : class
        {
            if (argument is null)
            {
                throw new ArgumentNullException(description);
            }

            return argument;
        }
    }
}
