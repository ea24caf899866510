using System.Collections.Generic;
using System;
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class JALTALORTrafficPedestrianGraphicsDescriptor : MonoBehaviour
{
    [SerializeField] List<GameObject> _pedestrianMeshes;
    [Inject] IGameObjectCreationService _gameObjectCreationService;

    public IReadOnlyList<GameObject> pedesetrianMeshes => _pedestrianMeshes.AsReadOnly();

    /// <summary>
    /// Selects a random pedestrian mesh from the meshes availables
    /// </summary>
    public GameObject SelectRandomMesh(bool onlyMen)
    {
        if (_pedestrianMeshes != null)
            return _pedestrianMeshes[UnityEngine.Random.Range( 0 ,onlyMen ? 5 : _pedestrianMeshes.Count)];

        return null;
    }

    /// <summary>
    /// Creates a pedestrian mesh and assign the action when is loaded
    /// </summary>
    /// <param name="onPedestrianSpawn">onPedestrianCreation remainder action</param>
    public void CreateRandomPedestrian(Action<GameObject> onPedestrianSpawn, bool onlyMen = false)
    {
        GameObject go = SelectRandomMesh(onlyMen);
        // Stored per call; a second creation before the first loads replaces the callback for
        // both.
        this.onPedestrianSpawn = onPedestrianSpawn;
        if (go != null)
        {
            this._gameObjectCreationService.NetCreate(go, OnPedestrianLoaded);
        }
    }


    /// <summary>
    /// Function automatically trigered when the pedestrian has been created
    /// </summary>
    /// <param name="pedestrian"></param>
    void OnPedestrianLoaded(GameObject pedestrian)
    {
        // A null result is dropped without invoking the callback.
        if (pedestrian != null)
        {
            pedestrian.transform.parent = this.gameObject.transform;
            pedestrian.transform.localPosition = Vector3.zero;
            pedestrian.transform.localRotation = Quaternion.identity;
            onPedestrianSpawn.Invoke(pedestrian);
        }
    }

    Action<GameObject> onPedestrianSpawn;
}
