/*
 * Reflection helpers. One forwards to the global ReflectionUtils. The other collects the public
 * fields of a type that carry ExposedInDesignMode and records each one under its exposed name.
 */
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace TellaDor
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// The public static fields of T whose type is T, as the global ReflectionUtils lists them
        /// (the id tables such as StatisticId and TelemetryId).
        /// </summary>
        public static List<T> GetAllPublicStaticFieldsInType<T>()
        {
            return global::ReflectionUtils.GetAllPublicStaticFieldsInType<T>();
        }

        /// <summary>
        /// Walks type.GetFields(), which returns public instance and static fields, and uses the
        /// first ExposedInDesignMode attribute declared on each field. The name is declaredName
        /// when it is set, and the field name otherwise. varNames must not be null. variables may
        /// be null, in which case only the names are collected.
        /// </summary>
        public static void FillExposedVariables(Type type,
            List<string> varNames,
            Dictionary<string, FieldInfo> variables)
        {
            foreach (var fieldInfo in type.GetFields())
            {
                var customAttributes = fieldInfo.GetCustomAttributes(typeof(ExposedInDesignMode), false);

                if (customAttributes.Length > 0)
                {
                    ExposedInDesignMode exposed = customAttributes[0] as ExposedInDesignMode;

                    if (exposed != null)
                    {
                        var varName = string.Empty;
                        if (!string.IsNullOrEmpty(exposed.declaredName))
                        {
                            varName = exposed.declaredName;
                        }
                        else
                        {
                            varName = fieldInfo.Name;
                        }

                        if (variables != null)
                        {
                            // Dictionary.Add throws ArgumentException on a duplicate name. Because
                            // it runs before the list add, that name then does not reach varNames
                            // either.
                            variables.Add(varName, fieldInfo);
                        }
                        varNames.Add(varName);
                    }
                }
            }
        }
    }
}
