/*
 * Describes one asset inside a bundle: its name, extension, full path, owning bundle and whether
 * it is a scene, all derived from the path when it is created.
 */
using System;
using UnityEngine;
using System.Linq;

namespace ResourceSystem.AssetBundleSystem {
    [Serializable]
    public class MapElement {
        public string name;
        public string extension;
        public string nameWithExtension;
        public string fullPath;

        public string bundleName;
        public bool isScene;

        /// <summary>
        /// Needs a file name with a dot after the last slash; "a/b/tree.prefab" gives name "tree"
        /// and extension "prefab", and a name with no dot makes the extension index throw.
        /// </summary>
        protected virtual void Init(AssetBundle assetBundle, string fullPath, bool isScene) {
            bundleName = assetBundle.name.ToLower();
            this.fullPath = fullPath;
            string[] splittedPath = this.fullPath.Split('/');
            nameWithExtension = splittedPath.Last();
            string[] splitted = nameWithExtension.Split('.');
            name = splitted[0];
            extension = splitted[1];
            this.isScene = isScene;


        }

        /// <summary>
        /// Factory that works for any subclass: new T() plus the virtual Init lets derived elements
        /// fill their own fields.
        /// </summary>
        public static T Create<T>(AssetBundle assetBundle, string fullPath, bool isScene) where T: MapElement,new(){
            T element = new T();
            element.Init(assetBundle, fullPath, isScene);
            return element;

        }
    }
}
