/*
 * Marks methods that scripts can bind to and carries their help text, which defaults to empty.
 */
using System;

namespace MojoSharp.SmartObjects.Attributes
{
    [AttributeUsage(AttributeTargets.Method)]
    public class SmartMethod : Attribute
    {
        public string HelpBox { get; }
        public SmartMethod() : this(string.Empty) {  }

        public SmartMethod(string helpBox)
        {
            HelpBox = helpBox;
        }
    }
}
