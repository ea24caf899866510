using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// En el JSON de la configuración de las pantallas está definida la propiedad prefabpath como un array
    /// de string, para no tener que hacer un objeto para cada pantalla he decidido hacer esta clase, que sirve
    /// para poner un id a un array de prefabs en el JSON
    /// </summary>
    [System.Serializable]
    public class ScreenReference
    {
        /// <summary>
        /// One id for a set of prefab paths that are opened together, such as the names a
        /// ProxyScreen groups.
        /// </summary>
        [SerializeField]
        public string id;
        [SerializeField]
        public string[] prefabPath;
    }
}
