// Stand-in for Zenject's ZenjectSceneLoader: loads a scene and hands extra bindings and the parent container to its SceneContext.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Zenject
{
    public enum LoadSceneRelationship { None, Child, Sibling }

    public class ZenjectSceneLoader
    {
        readonly SceneContext _sceneContext;

        public ZenjectSceneLoader([InjectOptional] SceneContext sceneContext)
        {
            _sceneContext = sceneContext;
        }

        public void LoadScene(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single, Action<DiContainer> extraBindings = null,
            LoadSceneRelationship containerMode = LoadSceneRelationship.None, Action<DiContainer> extraBindingsLate = null)
        {
            Prepare(loadMode, extraBindings, extraBindingsLate, containerMode);
            SceneManager.LoadScene(sceneName, loadMode);
        }

        public AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode loadMode = LoadSceneMode.Single, Action<DiContainer> extraBindings = null,
            LoadSceneRelationship containerMode = LoadSceneRelationship.None, Action<DiContainer> extraBindingsLate = null)
        {
            Prepare(loadMode, extraBindings, extraBindingsLate, containerMode);
            return SceneManager.LoadSceneAsync(sceneName, loadMode);
        }

        void Prepare(LoadSceneMode loadMode, Action<DiContainer> extraBindings, Action<DiContainer> extraBindingsLate, LoadSceneRelationship containerMode)
        {
            // With LoadSceneMode.Single this stub leaves unloading to SceneManager; Zenject first
            // has its ProjectKernel unload all scenes.
            if (loadMode == LoadSceneMode.Single && containerMode != LoadSceneRelationship.None)
                throw new ZenjectException("A scene loaded with LoadSceneMode.Single can only have LoadSceneRelationship.None");
            if (containerMode != LoadSceneRelationship.None && _sceneContext == null)
                throw new ZenjectException("LoadSceneRelationship." + containerMode + " needs a loader bound in a scene");
            SceneContext.ParentContainersOverride = containerMode == LoadSceneRelationship.Child ? new[] { _sceneContext.Container }
                : containerMode == LoadSceneRelationship.Sibling ? _sceneContext.Container.ParentContainers.ToArray() : null;
            SceneContext.ExtraBindingsInstallMethod = extraBindings;
            SceneContext.ExtraBindingsLateInstallMethod = extraBindingsLate;
        }
    }
}
