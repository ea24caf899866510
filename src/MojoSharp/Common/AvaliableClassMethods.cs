/*
 * A static constructor fills, once, a table from each concrete Class subclass's name to the names
 * of its public ClassMethod-marked methods; the getters only read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MojoSharp.Machine;
using MojoSharp.Utils;

namespace MojoSharp.Common
{

    public class AvaliableClassMethods
    {
        private static readonly Dictionary<string, List<string>> avaliableMethods = new Dictionary<string, List<string>>();


        static AvaliableClassMethods()
        {
            foreach (Type type in ReflectionUtils.GetSubTypesOfType(typeof(Class)))
            {
                avaliableMethods[type.Name] = Utils.ReflectionUtils.GetMethodsNamesWithAttribute<ClassMethod>(type);
            }
        }

        public static List<string> GetAvaliableObjects()
        {
            return avaliableMethods.Keys.ToList();
        }

        public static List<string> GetAvaliableMethods(string obj)
        {
            // Throws KeyNotFoundException for a name not in the table.
            return avaliableMethods[obj];
        }
    }
}
