/*
 * When the scene starts, runs CreatorTemplates.Instantiate in Simulation mode on every descriptor
 * GameObject in _gos, skipping and counting null entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AssetConfigInScene : MonoBehaviour
{
    public List<GameObject> _gos = new List<GameObject>();
    private int nulls = 0;

    void Start()
    {
        // An empty list or a null first entry triggers a refill from child BaseDescriptors,
        // inactive ones included.
        if (_gos.Count == 0 || ObjectUtil.IsNull(_gos[0]))
            Reset();

        foreach (GameObject go in _gos)
        {
            if (go == null)
            {
                nulls++;
                continue;
            }

            CreatorTemplates.Instantiate(go.gameObject,TellaDor.SimulatorModes.Mode.Simulation);
        }

        if (nulls != 0)
            Debug.LogWarning(string.Format("Existen {0} en el materialDescriptor",nulls));
    }

    /// <summary>
    /// Unity also calls Reset in the editor when the component is added or reset; a GameObject
    /// already in the list is never added twice.
    /// </summary>
    private void Reset()
    {
        foreach (BaseDescriptor descriptor in GetComponentsInChildren<BaseDescriptor>(true))
        {
            if (!_gos.Contains(descriptor.gameObject))
                _gos.Add(descriptor.gameObject);
        }
    }

    public void FindObjects()
    {
        foreach (BaseDescriptor descriptor in FindObjectsOfType<BaseDescriptor>())
        {
            if(!_gos.Contains(descriptor.gameObject))
                _gos.Add(descriptor.gameObject);
        }
    }
    
}
