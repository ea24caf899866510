/*
 * A ScriptableObject asset holding two Inspector-assigned GameObject arrays, audio pieces and
 * audio managers, each returned as stored through a getter-only property.
 */
using UnityEngine;

public class VehicleSounds : ScriptableObject
{
    [SerializeField]
    GameObject[] _audioPieces;
    [SerializeField]
    GameObject[] _audioManagers;

    public GameObject[] audioPieces
    {
        get
        {
            return _audioPieces;
        }
    }

    public GameObject[] AudioManagers => _audioManagers;
}
