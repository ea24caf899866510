/*
 * Builds a registry of script classes by reflection: Init creates one ExecutableMethodHolder per
 * subclass of Class, adds its [ClassMethod] methods, and keys it by the type's short name, which
 * is what Execute looks up. Init must run before Inject and Execute, and Destroy nulls the
 * dictionary, so calling Execute or Inject after Destroy throws.
 */
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Utils;
using Zenject;

namespace MojoSharp.Machine
{
    /// <summary>
    ///     The collection of classes that mojo exposes to the MOJO machine. All methods marked with [ClassMethod] attribute
    ///     will be accessible from the MOJO machine
    /// </summary>
    public class ClassMethodsSet
    {
        private Dictionary<string, ExecutableMethodHolder> objects;

        public void Init(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
        {
            objects = new Dictionary<string, ExecutableMethodHolder>();
            foreach (var type in ReflectionUtils.GetSubTypesOfType(typeof(Class)))
            {
                var obj = new ExecutableMethodHolder();
                obj.CreateInstance(type, vm, stack, context, mainThread);

                foreach (var methodInfo in Utils.ReflectionUtils.GetMethodsWithAttribute<ClassMethod>(type))
                {
                    obj.Add(methodInfo);
                }
                
                // Dictionary.Add throws if two subclasses share a short name, even when they sit
                // in different namespaces.
                objects.Add(type.Name, obj);
            }
        }

        public void Execute(string obj, string method)
        {
            // An unknown class name throws KeyNotFoundException from the dictionary indexer.
            objects[obj].ExecuteMethod(method);
        }

        public void Destroy()
        {
            foreach (var e in objects.Values)
            {
                e.Destroy();
            }

            objects.Clear();
            objects = null;
        }

        public void Inject(DiContainer container)
        {
            foreach (var e in objects.Values)
            {
                e.Inject(container);
            }
        }
    }
}
