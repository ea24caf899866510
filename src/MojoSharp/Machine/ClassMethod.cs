/*
 * Method attribute holding return type, parameter and help-box text for listing callable methods.
 * The shorter constructors chain down to the full one and fill missing arguments with empty
 * strings. HideMethod is set separately as a named argument.
 */
using System;

namespace MojoSharp.Machine
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ClassMethod : Attribute
    {
        public string HelpBox { get; }
        public string Parameters { get; }
        public string ReturnType { get; }
        /// <summary>
        /// Set on methods that are not meant to be listed for script writers.
        /// </summary>
        public bool HideMethod { get; set; }

        public ClassMethod() : this(string.Empty) { }

        public ClassMethod(string returnType) : this(returnType, string.Empty) { }

        public ClassMethod(string returnType, string parameters) : this(returnType, parameters, string.Empty) { }

        public ClassMethod(string returnType, string parameters, string helpBox)
        {
            ReturnType = returnType;
            Parameters = parameters;
            HelpBox = helpBox;
        }
    }
}
