/*
 * Holds the ordered list of active variants and maps a bundle name to the manifest bundle of the
 * best-ranked variant. SetVariant installs the list and a validator; Init caches the manifest's
 * variant bundle names. Both must run before RemapVariantName or HasVariantAvailable is used.
 */
using UnityEngine;
using Zenject;
using System;

using Debug = UnityEngine.Debug;


namespace ResourceSystem.AssetBundleSystem
{
    public class VariantManager : MonoBehaviour, IVariantManager, IManager
    {
        public string[] Variants => variants;

        /// <summary>
        /// Its order is the priority order: a lower index means a preferred variant.
        /// </summary>
        [SerializeField] string[] variants = Array.Empty<string>();

        string[] bundlesWithVariant;

        [Inject] IManifestManager manifestManager;

        VariantValidator validator;

        public void Init() {
            bundlesWithVariant = manifestManager.GetAllAssetBundlesWithVariant();
        }

        public void SetVariant(string[] variants)
        {
            this.variants = variants;
            // HasVariantAvailable relies on this validator and fails if it is called before
            // SetVariant.
            validator = new VariantValidator(variants);
        }
        
        /// <summary>
        /// Scans every manifest variant bundle with the same base name and keeps the one whose
        /// variant has the lowest index in the active list; a bundle with no variant match is still
        /// kept, but only if nothing better is found.
        /// </summary>
        public string RemapVariantName(string assetBundleName)
        {
            // Extract the assetName without variants
            var splitted = assetBundleName.Split('.');
            var assetName = splitted[0];

            var matchedVariantIndex = int.MaxValue;
            var matchedBundleIndex = -1;
            
            // We explore all the paths in order to find a matching asset bundle
            for (var i = 0; i < bundlesWithVariant.Length; ++i)
            {
                var assetSplitted = bundlesWithVariant[i].Split('.');
                var assetBundleWithoutVariant = assetSplitted[0];
                // Every name in the manifest's variant list needs a dot, or this index throws.
                var assetBundleVariant = assetSplitted[1];
                
                if (assetBundleWithoutVariant != assetName)
                {
                    continue;
                }
                
                var variantIndex = Array.IndexOf(variants, assetBundleVariant);

                if (variantIndex == -1)
                {
                    // A variant that is not active still beats having no match, but ranks below
                    // every active one.
                    variantIndex = int.MaxValue - 1;
                }

                // The strict less-than keeps the earliest manifest entry when two entries share
                // the same rank.
                if (variantIndex < matchedVariantIndex)
                {
                    matchedVariantIndex = variantIndex;
                    matchedBundleIndex = i;
                }
            }

            // We return the variant that is present in case there are no matching variant for the active ones
            if (matchedVariantIndex == int.MaxValue - 1)
            {
                // This fallback is only logged; the inactive variant is still returned below.
                Debug.Log("Ambigious asset bundle variant chosen because there was no matching active variant: " + bundlesWithVariant[matchedBundleIndex]);
            }
            
            if (matchedBundleIndex != -1)
            {
                // Example: active ["es_xx_p1", "xx_xx_xx"] and manifest entries "ui.xx_xx_xx" and
                // "ui.es_xx_p1"; ranks are 1 and 0, so "ui.es_xx_p1" is returned.
                return bundlesWithVariant[matchedBundleIndex];
            }

            // If we don't have the bundle in our manifest, we return the same bundle
            return assetBundleName;
        }

        public bool HasVariantAvailable(string assetBundleName)
        {
            return validator.Validate(assetBundleName);
        }

        public void Dispose()
        {

        }
    }
}
