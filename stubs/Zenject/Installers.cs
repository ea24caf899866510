// Stand-in for Zenject's installers: Installer, Installer<T>, MonoInstaller, MonoInstaller<T>, ScriptableObjectInstaller.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public interface IInstaller
    {
        void InstallBindings();
        bool IsEnabled { get; }
    }

    public abstract class InstallerBase : IInstaller
    {
        [Inject] protected DiContainer Container { get; set; }
        public virtual bool IsEnabled { get { return true; } }
        public abstract void InstallBindings();
    }

    public abstract class Installer : InstallerBase { }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container) { container.Instantiate<TDerived>().InstallBindings(); }
    }

    public abstract class Installer<TParam1, TDerived> : InstallerBase where TDerived : Installer<TParam1, TDerived>
    {
        public static void Install(DiContainer container, TParam1 p1)
        {
            container.Instantiate<TDerived>(new object[] { new TypeValuePair(typeof(TParam1), p1) }).InstallBindings();
        }
    }

    public abstract class Installer<TParam1, TParam2, TDerived> : InstallerBase where TDerived : Installer<TParam1, TParam2, TDerived>
    {
        public static void Install(DiContainer container, TParam1 p1, TParam2 p2)
        {
            container.Instantiate<TDerived>(new object[] { new TypeValuePair(typeof(TParam1), p1), new TypeValuePair(typeof(TParam2), p2) }).InstallBindings();
        }
    }

    public class MonoInstallerBase : MonoBehaviour, IInstaller
    {
        [Inject] protected DiContainer Container { get; set; }
        public virtual bool IsEnabled { get { return enabled; } }
        public virtual void Start() { }
        public virtual void InstallBindings() { throw new NotImplementedException(GetType().Name + " does not install anything"); }
    }

    public class MonoInstaller : MonoInstallerBase { }

    public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived>
    {
        // Instantiates the installer prefab at the resource path, injects its installer and runs it.
        public static TDerived InstallFromResource(string resourcePath, DiContainer container) { return InstallFromResource(resourcePath, container, new object[0]); }

        public static TDerived InstallFromResource(string resourcePath, DiContainer container, object[] extraArgs)
        {
            var go = ZenUnity.CloneInactive(DiContainer.LoadPrefab(resourcePath));
            var installer = go.GetComponentInChildren<TDerived>(true);
            if (installer == null) throw new ZenjectException("No installer of type '" + typeof(TDerived).Name + "' on prefab '" + resourcePath + "'");
            container.Inject(installer, extraArgs);
            installer.InstallBindings();
            ZenUnity.Release(go, container.DefaultParent);
            return installer;
        }
    }

    public class ScriptableObjectInstallerBase : ScriptableObject, IInstaller
    {
        [Inject] protected DiContainer Container { get; set; }
        public virtual bool IsEnabled { get { return true; } }
        public virtual void InstallBindings() { throw new NotImplementedException(GetType().Name + " does not install anything"); }
    }

    public class ScriptableObjectInstaller : ScriptableObjectInstallerBase { }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
        public static TDerived InstallFromResource(DiContainer container) { return InstallFromResource(typeof(TDerived).Name, container); }

        public static TDerived InstallFromResource(string resourcePath, DiContainer container)
        {
            var installer = Resources.Load<TDerived>(resourcePath);
            if (installer == null) throw new ZenjectException("Could not find installer '" + typeof(TDerived).Name + "' at resource path '" + resourcePath + "'");
            container.Inject(installer);
            installer.InstallBindings();
            return installer;
        }
    }
}
