using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// Es la clase que se serializa en el JSON.
    /// </summary>
    [System.Serializable]
    public class ResourceReference
    {
        /// <summary>
        /// Key that the JSON uses for a single prefab path.
        /// </summary>
        [SerializeField]
        public string id;
        [SerializeField]
        public string prefabPath;
    }
}
