/*
 * Wraps a list of map elements in one serializable object so the whole map can be saved and read
 * as a unit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ResourceSystem.AssetBundleSystem {
    [Serializable]
    public class MapElementsForJson<T> where T : MapElement {
        public List<T> elements;

        public MapElementsForJson(List<T> elements) {
            this.elements = elements;
        }


    }
}
