/*
 * Builds, saves and reads a JSON index of which bundle holds each asset and scene. Writing loads
 * the manifest bundle and then opens every bundle it lists, one at a time. An element is recorded
 * for each asset name and scene path, the bundle is unloaded, and the list is written as
 * assetBundleMap.json inside bundlePath. LoadMapFromFile reads that file back and returns null
 * when it does not exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ResourceSystem.AssetBundleSystem
{
    public class AssetBundleMapUtility
    {
        private const string fileName = "assetBundleMap.json";

        public static void WriteMapInFile<T>(string bundlePath, string manifestPath) where T : MapElement, new()
        {
            Debug.Log("Creating AssetBundle Map");

            var manifestBundle = LoadAssetBundle(bundlePath, manifestPath);
            // "AssetBundleManifest" is the name Unity gives the manifest object inside the
            // manifest bundle.
            var manifest = manifestBundle.LoadAsset<AssetBundleManifest>("AssetBundleManifest");

            Func<string, AssetBundle> loadMethod = (bundleName) =>  LoadAssetBundle(bundlePath, bundleName);
            var mapElements = CreateMapElements<T>(manifest.GetAllAssetBundles(), loadMethod);
            
            // Unload(true) also destroys the manifest object. The bundle list was already copied
            // out by GetAllAssetBundles, so the remaining steps do not need it.
            manifestBundle.Unload(true);
            
            WriteMapInFile(mapElements, bundlePath);
        }

        public static void WriteMapInFile<T>(List<T> elements, string bundlePath) where T : MapElement
        {
            // JsonUtility cannot serialize a bare list at the top level, so the list is wrapped in
            // MapElementsForJson. true turns on pretty-printing.
            string json = JsonUtility.ToJson(new MapElementsForJson<T>(elements), true);
            string path = Path.Combine(bundlePath, fileName);
            // StreamWriter replaces any existing map file, and the using block closes the file
            // before the log line runs.
            using (StreamWriter writer = new StreamWriter(path))
            {
                writer.Write(json);
            }
            Debug.Log("AssetBundle map created at: " + path);
        }

        public static List<T> LoadMapFromFile<T>(string bundlePath) where T : MapElement
        {
            string path = Path.Combine(bundlePath, fileName);
            
            if (!File.Exists(path))
                return null;

            string json = File.ReadAllText(path);
            return JsonUtility.FromJson<MapElementsForJson<T>>(json).elements;
        }

        private static AssetBundle LoadAssetBundle(string bundlePath, string bundleName)
        {
            return AssetBundle.LoadFromFile(Path.Combine(bundlePath, bundleName));
        }

        public static List<T> CreateMapElements<T>(string[] allAssetBundles, Func<string, AssetBundle> loadMethod) where T : MapElement, new()
        {
            List<T> list = new List<T>();

            foreach (string assetBundleName in allAssetBundles)
            {
                AssetBundle assetBundle = loadMethod(assetBundleName);

                var assetNames = assetBundle.GetAllAssetNames();

                foreach (string assetName in assetNames)
                {
                    // Asset names are created with false and scene paths below with true, so both
                    // kinds share one list.
                    list.Add(MapElement.Create<T>(assetBundle, assetName, false));
                }

                var scenePaths = assetBundle.GetAllScenePaths();

                foreach (string scenePath in scenePaths)
                {
                    list.Add(MapElement.Create<T>(assetBundle, scenePath, true));
                }

                // Each bundle is unloaded before the next is opened, so only one content bundle is
                // held in memory at a time.
                assetBundle.Unload(true);
            }

            return list;
        }
    }
}
