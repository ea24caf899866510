/*
 * Loads the scenes of the exercise's scenery additively, one at a time, and reports initialized
 * when the queue is empty. PrepareScenes gets the scene names from the bundle service. It queues
 * every name without the occlusion or lighting suffix, then puts the first lighting scene last.
 * LoadScene subscribes to OnSceneryLoaded and starts a load; the handler unsubscribes and, after
 * DoDelay, moves to the next scene. Dispose unloads each loaded scene of the scenery and its
 * bundle, then all bundles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using UnityEngine;
using UnityEngine.SceneManagement;
using static LoadFromSource;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public class ScenesLoaderPlugin : BaseOrchestratorPlugin, IScenesLoaderPlugin
    {
        /// <summary>
        /// Compared against lower-cased names, so matching ignores the case of scene names, but
        /// these constants must stay lower case.
        /// </summary>
        private const string LightingSufix = "_lighting";
        private const string OcclusionSufix = "_oc";

        [Inject] private IGlobalSceneryService _globalSceneryService;
        [Inject] private IBundleService bundleService;
        [Inject] private IContextService contextService;
        [Inject] private IExerciseConfigurationPlugin exercisePlugin;

        private Queue<string> sceneriesToLoad = new Queue<string>();
        private string sceneToLoad;

        public override void Initialize(IHUDMessage progressMessage)
        {
            base.Initialize(progressMessage);
            bundleService.InitBundlesForScene();
            PrepareScenes();
            LoadNextScene();
        }

        public override void Dispose()
        {
            UnloadScenery();
            bundleService.UnloadBundles();
            Disposed();
        }

        private void PrepareScenes()
        {
            string scenery = GetScenery();
            sceneriesToLoad = new Queue<string>();
            // An empty list is only logged; the step then loads nothing and finishes at
            // once.
            var scenes = bundleService.GetLocalizatedScenes(scenery, _globalSceneryService.LoadSceneFrom).ToList();
            
            if (scenes.Count == 0)
            {
                Debug.LogError("No existen escenas para " + scenery);
            }

            foreach (string scn in scenes)
            {
                // Example: from City, City_lighting and City_oc, only City is queued here and
                // City_lighting is added below. City_oc is not queued at all.
                if (!scn.ToLowerInvariant().Contains(OcclusionSufix) && !scn.ToLowerInvariant().Contains(LightingSufix))
                {
                    sceneriesToLoad.Enqueue(scn);
                }
            }

            // Only the first lighting scene is queued, always after the other scenes.
            if (scenes.Any((scn) => scn.ToLowerInvariant().Contains(LightingSufix)))
            {
                sceneriesToLoad.Enqueue(scenes.First((scn) => scn.ToLowerInvariant().Contains(LightingSufix)));
            }
        }

        private void LoadScene()
        {
            if (sceneriesToLoad.Count > 0)
            {
                // Subscribing before each load and unsubscribing in the handler keeps one handler
                // attached, so each completed load advances the queue once.
                _globalSceneryService.OnSceneryLoaded += OnSceneLoaded;
                sceneToLoad = sceneriesToLoad.Dequeue();
                PrintProgress(sceneToLoad);
                _globalSceneryService.LoadSceneAdditive(sceneToLoad);
            }
        }

        private void OnSceneLoaded(string scenery)
        {
            _globalSceneryService.OnSceneryLoaded -= OnSceneLoaded;
            DoDelay("Last Loaded: " + sceneToLoad, LoadNextScene);
        }

        private void LoadNextScene()
        {
            if (sceneriesToLoad.Any())
            {
                LoadScene();
            }
            else
            {
                FinishLoad();
            }
        }

        private void FinishLoad()
        {
            // Resources.UnloadUnusedAssets frees assets no longer referenced after the loads.
            sceneriesToLoad.Clear();
            GC.Collect();
            Resources.UnloadUnusedAssets();
            Initialized();
        }

        private void UnloadScenery()
        {
            string scenery = GetScenery();

            // Always looks scenes up with the Bundle source, whatever LoadSceneFrom value was used
            // for loading.
            var scenes = bundleService.GetLocalizatedScenes(scenery, Bundle);
            foreach (string scn in scenes)
            {
                if (SceneManager.GetSceneByName(scn).isLoaded)
                {
                    SceneManager.UnloadScene(scn);
                    bundleService.UnloadSceneBundle(scn);
                }
            }
        }
        
        private string GetScenery()
        {
            string scenery;
            // The SCENARIO parameter wins. The template's Scenery is used only when that parameter
            // is absent and a configuration exists; otherwise the result is null.
            if (!exercisePlugin.ExerciseParams.TryGetValue("SCENARIO", out scenery) &&
                ObjectUtil.IsNotNull(exercisePlugin.ExerciseConfiguration))
            {
                scenery = exercisePlugin.ExerciseConfiguration.ExerciseTemplate.Scenery;
            }

            return scenery;
        }
    }
}
