/*
 * Creates one object by reflection and keeps a name-keyed table of its methods, so a method can
 * later be invoked by name with no arguments. CreateInstance must run before ExecuteMethod or
 * Inject, because both use the stored instance. Destroy sets the table to null, so Add and
 * ExecuteMethod cannot be used after it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MojoSharp.Context;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class ExecutableMethodHolder
    {
        object instance;
        Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        
        public void CreateInstance(Type type, VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread)
        {
            // The type needs a public constructor taking (VirtualMachine, Stack, Context,
            // MainThreadHelper) in that order, as UserVehicle has.
            instance = Activator.CreateInstance(type, vm, stack, context, mainThread);
        }

        public void Add(MethodInfo method)
        {
            // Keyed by name only, so an overload added later replaces an earlier one with the same
            // name.
            methods[method.Name] = method;
        }

        public void ExecuteMethod(string methodName)
        {
            // An unknown name throws KeyNotFoundException. Passing null arguments means only
            // parameterless methods can be called.
            methods[methodName].Invoke(instance, null);
        }

        public void Destroy()
        {
            instance = null;
            methods.Clear();
            methods = null;
        }

        public void Inject(DiContainer container)
        {
            container.Inject(instance);
        }
    }
}
