/*
 * Reflection helpers that find concrete subclasses of a type within that type's own assembly, and
 * find a type's public methods carrying a given attribute, returned as MethodInfo, as names, or as
 * attributes keyed by "Type.Method".
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

namespace MojoSharp.Utils
{
    public static class ReflectionUtils
    {

        public static List<Type> GetSubTypesOfType(Type type)
        {

            // Only the base type's assembly is searched, so subclasses in other assemblies are
            // missed; IsSubclassOf excludes the type itself.
            return Assembly.GetAssembly(type).GetTypes()
                .Where(myType => myType.IsClass && !myType.IsAbstract && myType.IsSubclassOf(type))
                .ToList();
        }

        public static List<MethodInfo> GetMethodsWithAttribute<T>(Type type) where T : Attribute
        {

            List<MethodInfo> methods = new List<MethodInfo>();

            foreach (MethodInfo method in type.GetMethods())
            {

                // Inherited attributes count, and a method with two matching attributes is added
                // twice.
                foreach (Attribute attribute in method.GetCustomAttributes(true))
                {

                    if (attribute is T)
                    {
                        methods.Add(method);
                    }
                }
            }

            return methods;
        }

        public static Dictionary<string, T> GetMethodAttribute<T>(Type type) where T : Attribute
        {

            Dictionary<string, T> dict = new Dictionary<string, T>();

            foreach (MethodInfo method in type.GetMethods())
            {

                foreach (Attribute attribute in method.GetCustomAttributes(true))
                {

                    if (attribute is T)
                    {
                        // Overloads share a key, so the last matching attribute seen for that name
                        // wins.
                        dict[type.Name + "." + method.Name] = attribute as T;
                    }
                }
            }
            return dict;
        }

        public static List<string> GetMethodsNamesWithAttribute<T>(Type type) where T : Attribute
        {
            return GetMethodsWithAttribute<T>(type).Select(m => m.Name).ToList();
        }

    }
}
