using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Marks a public field as a variable shown in design mode. With no declared name the field's
    /// own name is used (see ReflectionUtils.FillExposedVariables).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ExposedInDesignMode : Attribute
    {
        public string declaredName;

        public ExposedInDesignMode() { }

        public ExposedInDesignMode(string declaredName)
        {
            this.declaredName = declaredName;
        }
    }
}
