using System;

namespace TellaDor.Logger
{
    /// <summary>
    /// Marks a field or property whose value is exposed to the logger, so it can be watched and
    /// recorded while the simulation runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class ExposedFieldAttribute : Attribute
    {
    }
}
