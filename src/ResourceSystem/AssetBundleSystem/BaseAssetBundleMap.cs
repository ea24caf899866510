/*
 * Builds in-memory lookup tables that map asset names, full paths and scene names to the asset
 * bundle that holds them. CreateMaps, run through Init, reads a cached element list from the
 * bundle folder; if that list is empty, it builds one from the manifest's bundles and writes it
 * back. It then drops elements whose bundle is not the preferred variant and indexes the rest into
 * three dictionaries. The lookup methods only read those dictionaries, so Init must run first, and
 * the variant manager must already hold its ordered variants. Subclasses query the filtered
 * element list through Filter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Zenject;


namespace ResourceSystem.AssetBundleSystem {
    public abstract class BaseAssetBundleMap<T> : MonoBehaviour, IAssetBundleMap, IManager where T : MapElement, new() {

        /// <summary>
        /// Elements kept after variant filtering; the dictionaries below index these same
        /// instances.
        /// </summary>
        public List<T> map;

        /// <summary>
        /// Several elements can share a bare name (no extension, no folder), so each name maps to a
        /// list.
        /// </summary>
        public Dictionary<string, List<T>> dictionaryName;

        /// <summary>
        /// Keyed by full asset path; if two elements share a path, the later one overwrites the
        /// earlier.
        /// </summary>
        public Dictionary<string, T> dictionaryFullPath;

        /// <summary>
        /// Keyed by scene name; only elements flagged as scenes are added.
        /// </summary>
        public Dictionary<string, T> dictionaryScene;

        /// <summary>
        /// Manifest bundle names that carry a variant suffix, in "bundle.variant" form; read by
        /// GetCorrectVariantName.
        /// </summary>
        string[] _bundlesWithVariant;

        [Inject]
        IManifestManager manifestManager;

        [Inject]
        IAssetBundleLoaderRaw rawLoader;

        [Inject]
        IVariantManager variantManager;


        public void Init()
        {
            CreateMaps();
        }


        public void CreateMaps() {
         
            // A missing or empty cache file both lead to a rebuild from the manifest below.
            map = AssetBundleMapUtility.LoadMapFromFile<T>(rawLoader.BundlePath);

            if (map == null || map.Count == 0) {
                // Building the list loads every bundle through the raw loader, so the result is
                // cached to file for later runs.
                map = AssetBundleMapUtility.CreateMapElements<T>(manifestManager.GetAllAssetBundles(), rawLoader.Load);
                AssetBundleMapUtility.WriteMapInFile<T>(map, rawLoader.BundlePath);
            }


            // Must be filled before filtering, because GetCorrectVariantName searches this array.
            _bundlesWithVariant = manifestManager.GetAllAssetBundlesWithVariant();
            // The cached file holds every variant; filtering happens on each run, so a change of
            // active variants needs no rebuild.
            map = FilterByAvailableVariants(map);

            dictionaryName = new Dictionary<string, List<T>>();
            dictionaryFullPath = new Dictionary<string, T>();
            dictionaryScene = new Dictionary<string, T>();
            foreach (T element in map) {

                //........name dictionary
                bool containsKey = dictionaryName.ContainsKey(element.name);
                if (!containsKey) {
                    dictionaryName[element.name] = new List<T>();
                }
                dictionaryName[element.name].Add(element);

                dictionaryFullPath[element.fullPath] = element;

                bool isScene = element.isScene;
                if (isScene) {
                    // Dictionary.Add throws if two scene elements share a name, unlike the
                    // overwriting indexer used for full paths.
                    dictionaryScene.Add(element.name, element);
                }
            }
      
        }

        /// <summary>
        /// Keeps only elements whose bundle is the first active variant present in the manifest;
        /// bundles without a variant always pass.
        /// </summary>
        List<T> FilterByAvailableVariants(List<T> unfilteredMap)
        {
            return unfilteredMap.Where((element)=>
            {
                // An element with no matching variant gets "BundleError" back, which differs from
                // its bundle name, so it is removed.
                return GetCorrectVariantName(element.bundleName) == element.bundleName;
            }).ToList();
        }

        /// <summary>
        /// The name of the asset can contain the path, the extension and also if its inside a scene
        /// </summary>
        public string GetBundleContainingAsset(string assetName)
        {

            // The input is lowercased before lookup, so callers may pass names in any case.
            assetName = assetName.ToLower();
            bool containsSlash = assetName.Contains('/');


            // A slash means the caller gave a full path, which must match a full-path key exactly;
            // otherwise an empty string is returned.
            if (containsSlash) {

                bool containsKey = dictionaryFullPath.ContainsKey(assetName);
                if (containsKey) {
                    return dictionaryFullPath[assetName].bundleName;
                }

            }
            else {

                // Only the text before the first dot is used as the name, e.g. "tree.prefab" looks
                // up "tree".
                string[] splitted = assetName.Split('.');
                string assetNameWithoutExtension = splitted[0];


                bool containsKey = dictionaryName.ContainsKey(assetNameWithoutExtension);

                if (containsKey) {
                    List<T> matchingNameElements = dictionaryName[assetNameWithoutExtension];

                    // Exactly two parts counts as name plus extension; a name with two dots, such
                    // as "a.b.c", goes the no-extension way and uses "a".
                    bool containsExtension = splitted.Length == 2;
                    if (!containsExtension) {
                        if (matchingNameElements.Count == 1) {
                            return matchingNameElements[0].bundleName;
                        }
                        else {
                            throw new ArgumentException($"Ambigious asset name. Found several assets with the name: {assetName}");
                        }
                    }
                    else {
                        // For "tree.prefab", only the "tree" elements whose nameWithExtension is
                        // exactly "tree.prefab" are kept.
                        MapElement[] assetNameAndExtensionMatch = matchingNameElements.Where((MapElement element) => element.nameWithExtension == assetName).ToArray();

                        if (assetNameAndExtensionMatch.Length == 1) {
                            return assetNameAndExtensionMatch[0].bundleName;
                        }
                        else if (assetNameAndExtensionMatch.Length == 0) {
                            // The name exists but not with this extension, which callers see the
                            // same as not found.
                            return string.Empty;
                        }
                        else {
                            throw new ArgumentException($"Ambigious asset name. Found several assets with the name: {assetName}");
                        }

                    }
                }

            }
            return string.Empty;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a name that is not a scene in the filtered map.
        /// </summary>
        public string GetBundleContainingScene(string sceneName) {
            return dictionaryScene[sceneName].bundleName;
        }

        public string[] GetScenesFilterByName(Func<string, bool> predicate) {
            return dictionaryScene.Keys.Where(predicate).ToArray();
        }

        /// <summary>
        /// Runs over the variant-filtered list, not the raw cached one.
        /// </summary>
        protected IEnumerable<T> Filter(Func<T, bool> predicate) {
            return map.Where(predicate);
        }
        /// <summary>
        /// Returns the manifest bundle for the first active variant found with the same base name,
        /// the bundle name itself when it has no variant, or "BundleError" when none matches.
        /// </summary>
        private string GetCorrectVariantName(string assetBundleName)
        {
            var splitted = assetBundleName.Split('.');
            
            // No matching variant due to no variant
            if (splitted.Length <= 1)
            {
                return assetBundleName;
            }

            var assetName = splitted[0];


            // We search for a variant in the defined order
            foreach (var variant in variantManager.Variants)
            {
                // Example: variants ["es_xx_p1", "es_xx_xx"] and a manifest holding
                // "weapons.es_xx_xx" and "weapons.xx_xx_xx"; the first try misses, the second
                // returns "weapons.es_xx_xx".
                var variantIndex = Array.IndexOf(_bundlesWithVariant, assetName + "." + variant);

                if (variantIndex != -1)
                {
                    return _bundlesWithVariant[variantIndex];
                }
            }

            return "BundleError";
        }

        /// <summary>
        /// Empties each name list, then the name dictionary, the full-path dictionary and the
        /// element list.
        /// </summary>
        public void Dispose() {
            foreach (KeyValuePair<string, List<T>> kdn in dictionaryName)
            {
                kdn.Value.Clear();
            }
            dictionaryName.Clear();
            dictionaryFullPath.Clear();
            map.Clear();

        }
    }
}
