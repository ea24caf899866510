/*
 * Runs Zenject injection on selected scene objects. The selection covers objects whose MultiTag
 * carries SceneInjectable, plus every object holding a BaseCullingBehaviour or
 * BaseVolumeBehaviour.
 */
using System.Collections.Generic;
using System.Linq;
using Core.CullingSystem.Behaviours;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class SceneInjectPlugin : BaseOrchestratorPlugin, ISceneInjectPlugin
    {
        [Inject] private DiContainer container;

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);

            var injectables = GetInjectables();

            foreach (GameObject go in injectables)
            {
                // InjectGameObject covers the whole object, so each selected object needs only one
                // call.
                container.InjectGameObject(go);
            }

            Initialized();
        }

        private IEnumerable<GameObject> GetInjectables()
        {
            var injectables = Object.FindObjectsOfType<MultiTag>()
                .Where(multitag => multitag.ContainsTag(Tags.SceneInjectable))
                .Select(multiTag => multiTag.gameObject);

            var injectablesByBaseCulling = Object.FindObjectsOfType<BaseCullingBehaviour>()
                .Select(culling => culling.gameObject);

            var injectablesByBaseVolume = Object.FindObjectsOfType<BaseVolumeBehaviour>()
                .Select(volumeBehaviour => volumeBehaviour.gameObject);

            // Union drops duplicates, so an object found by several searches, or holding several
            // matching components, is injected once.
            return injectables.Union(injectablesByBaseCulling).Union(injectablesByBaseVolume);
        }

        public override void Dispose()
        {
            Disposed();
        }
    }
}
