/*
 * Declares the global service that loads assets, asset lists, bundle contents and scenes, and
 * reports each result through a callback rather than a return value. It can also unload bundles
 * one by one, by scene or all at once. Object is aliased to UnityEngine.Object, so the callbacks
 * receive engine objects, not System.Object.
 */
using System;

using Object = UnityEngine.Object;

namespace TellaDor.Services
{
	public interface IBundleService : IGlobalService
	{
		event BundleManagerVersion OnBundleVersionResult;
		event LoadingBundle OnLoadingBundle;

		string ReadLatestVersion();

		void LoadAsset(string name, Action<Object> onLoad);
		void LoadAssets(string[] names, Action<Object[]> onLoad);
		void LoadAssets(string[] names, string extension, Action<Object[]> onLoad);
		void LoadFromResources(string name, Action<Object> onLoad);
		void LoadAllAssetsFromBundle(string bundleName, Action<Object[]> onLoad);
		void LoadScene(string sceneName, Action<string, BundleLoadStatus> onStatusChanged);
		void LoadSceneAdditive(string sceneName, Action<string, BundleLoadStatus> onStatusChanged);
		void LoadSceneBundle(string sceneName, Action OnBundleLoaded);
		string[] GetLoadedAssetBundlesName();
		string[] GetLocalizatedScenes(string name, LoadFromSource loadSceneFrom = LoadFromSource.Bundle);
		void InitBundlesForScene();
		bool UnloadBundle(string bundleName, bool clean);
		void UnloadBundles();
		void UnloadSceneBundle(string sceneName);
	}
}
