using UnityEngine;

namespace MojoSharp.Parseator.Validation
{
    /// <summary>
    /// Editor manager of placed assets (T, keyed by K): creates them from a prefab, keeps the
    /// placed scene objects, and validates and saves their scripts.
    /// </summary>
    public interface ITrainingManagerEditorAssetsManager<T, K>
    {
        K AddOrModify(string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled);

        /// <summary>
        /// 0 when valid, otherwise the validation error id.
        /// </summary>
        int Validate();

        /// <summary>
        /// The name of the first item whose scripts fail, or an empty string.
        /// </summary>
        string FirstWrongItem();

        void AddObject(GameObject gameObject);

        void RemoveObject(GameObject gameObject);

        void ClearObjectList();

        void SaveScripts();
    }
}
