/*
 * Calls a named public method, with a fixed argument, on every component of a given type found
 * around a root GameObject. AddDependency records each type, method name and argument. Inject then
 * walks them in the order they were added, collects matching components according to the
 * WhereToInject mode chosen at construction, and invokes the method on each one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A simple dependency feature that does not depends in a container
/// to setup what dependencies it will inject. Instead, it relies in
/// args being passed to the Inject call.
/// </summary>
public class DependencySolver
{
    private class Dependency
    {
        public Type type;
        private MethodInfo methodToInjectDependency;
        private object[] parametersArray;

        public Dependency(Type t, string injectMethodName, object obj)
        {
            type = t;            
            // Only public instance methods are searched, by name alone, so the type needs exactly
            // one such method with that name, taking a single parameter that obj fits.
            methodToInjectDependency = type.GetMethod(injectMethodName, BindingFlags.Public | BindingFlags.Instance);
            methodToInjectDependency.GetParameters();
            // The same argument object is passed to every target component.
            parametersArray = new[] { obj };
        }

        public void Inject(Component target)
        {
            methodToInjectDependency.Invoke(target, parametersArray);
        }
    }

    public enum WhereToInject
    {
        Self,
        Childrens,
        Parents,
        All
    }

    private List<Dependency> dependencies;
    private GameObject root;
    private WhereToInject whereToInject;

    public DependencySolver(GameObject root, WhereToInject whereToInject = WhereToInject.Childrens)
    {
        this.root = root;
        this.whereToInject = whereToInject;
        dependencies = new List<Dependency>();
    }

    /// <summary>
    /// Add a dependency to be injected.
    /// Type and method must be public
    /// </summary>
    public void AddDependency(Type t, string injectMethod, object obj)
    {
        dependencies.Add(new Dependency(t, injectMethod, obj));
    }

    public void Inject()
    {
        foreach (var dependency in dependencies)
        {
            Inject(root.transform, dependency);
        }
    }

    private void Inject(Component component, Dependency dependency)
    {
        var components = GetComponents(component, dependency.type, whereToInject);

        foreach (var target in components)
        {
            dependency.Inject(target);
        }
    }

    private static Component[] GetComponents(Component component, Type type, WhereToInject whereToInject)
    {
        if (whereToInject == WhereToInject.Self)
        {
            return component.GetComponents(type);
        }
        else if (whereToInject == WhereToInject.Childrens)
        {
            // The children search includes inactive objects and the component's own GameObject.
            return component.GetComponentsInChildren(type, true);
        }
        else if (whereToInject == WhereToInject.Parents)
        {
            // The parent search uses the default, which skips inactive objects, unlike the
            // children search.
            return component.GetComponentsInParent(type);
        }

        // All joins the children results and the parents results into one array.
        return GetComponents(component, type, WhereToInject.Childrens).Concat(
            GetComponents(component, type, WhereToInject.Parents)).ToArray();
    }
}
