using System;

namespace ResourceSystem.AssetBundleSystem
{
	/// <summary>
	/// Accepts a bundle name when no variants are set, when the name has no variant, or when its
	/// variant is listed.
	/// </summary>
	public class VariantValidator
	{
		public string[] variants;

		public VariantValidator() : this(Array.Empty<string>()) { }
		public VariantValidator(string[] variants)
		{
			this.variants = variants;
		}

		public bool Validate(string assetBundleName)
		{
			if (HasVariantAvailable(assetBundleName)) {
				return true;
			}

			return false;
		}

		bool HasVariantAvailable(string assetBundleName)
		{
			// There are no variants, there shouldn't be any asset bundle name with variant
			bool noVariants = variants.Length == 0;
			if (noVariants) {
				return true;
			}

			string assetVariant = GetVariant(assetBundleName);

			// Asset with no variant doesn't get checked in the available variants.
			if (assetVariant == string.Empty) {
				return true;
			}

			bool notContained = Array.IndexOf(variants, assetVariant) == -1;
			if (notContained) {
				return false;
			}

			return true;
		}

        string GetVariant(string assetBundleName) {
            string[] splitted = assetBundleName.Split('.');
            // Only "base.variant" counts as having a variant. Names with no dot or with several
            // dots return empty and are therefore accepted.
            if (splitted.Length != 2) {
                return string.Empty;
            }
			return splitted[1];
        }


    }
}
