// Stand-in for Zenject's installers: Installer, MonoInstaller, MonoInstaller<T>, ScriptableObjectInstaller.
using System;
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

    /// <summary>
    /// Empty in this stub, while Zenject's ScriptableObjectInstaller&lt;TDerived&gt; offers static
    /// InstallFromResource methods.
    /// </summary>
    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
