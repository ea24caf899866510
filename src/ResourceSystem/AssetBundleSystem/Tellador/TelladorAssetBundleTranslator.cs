/*
 * Reads configuration to point the raw bundle loader and manifest manager at a bundle folder
 * outside the project, then parses and installs the active variant list. Configure has to run
 * before the map and variant managers read their settings.
 */
using Configuration = TellaDor.Configuration.IConfiguration;
using System.IO;
using UnityEngine;
using TellaDor.Configuration;
using Zenject;

namespace ResourceSystem.AssetBundleSystem.Tellador
{
	public class TelladorAssetBundleTranslator : MonoBehaviour
	{
		[Inject] IConfiguration configuration;
		[Inject] AssetBundleLoaderRaw loaderRaw;
		[Inject] ManifestManager manifestManager;
        [Inject] VariantManager variantManager;

        VariantParser variantParser;

		string variantToken;

		const string key = "Configuration_BundleManifest_Path";
		public void Configure() {
			// Returns null when the path key is missing, and that null is then used as the
			// loader's path and passed to ResolveManifest.
			string ruta = ResolvePath();

			loaderRaw.BundlePath = ruta;
			// Bundles are read from the configured folder, not from streaming assets.
			loaderRaw.useStreamingAssets = false;

			string manifestName = ResolveManifest(ruta);
			manifestManager.manifestPath = manifestName;

			variantParser = new VariantParser(configuration);
			variantParser.Parse();
			variantManager.SetVariant(variantParser.Variants);
		}

		string ResolvePath() {
			string[] ruta;

			bool hasValue = configuration.TryGetValue(key, out ruta);
			if(!hasValue) {
				Debug.LogWarning($"{this} No está configurada la variable {key}");
				return null;
			}

			string value = ruta[0];

			// Only the first configured value is used, resolved two levels above the data folder:
			// with dataPath "/game/proj/Assets" and value "Bundles/Win", the result is
			// "/game/Bundles/Win".
			string sufixRoute = string.Format("../../{0}", value);

			string fixedPath = Path.GetFullPath(Path.Combine(Application.dataPath, sufixRoute));

			return fixedPath;
		}

		string ResolveManifest(string path) {
			// The manifest name is the last folder name of the bundle path, so "/game/Bundles/Win"
			// gives "Win".
			DirectoryInfo info = new DirectoryInfo(path);
			return info.Name;
		}
	}

}
