/*
 * Blinks an emergency effect on a traffic vehicle's chassis by toggling the shader float
 * _Emergency between 8 and 0 every _blinkingTime seconds. It writes through a
 * MaterialPropertyBlock, so the material asset itself is not changed.
 */
using System.Collections;
using UnityEngine;

public class EmergencyCarLightsController : MonoBehaviour
{
    [SerializeField] float _blinkingTime = 0.4f;
    Renderer _carRenderer;
    bool _enabled;
    JALTALORTrafficVehicleGraphicsDescriptor _simpleCar;
    MaterialPropertyBlock _block;

    public void OnEnable()
    {
        _simpleCar = GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
        if(_simpleCar != null)
        {
            _carRenderer = _simpleCar.ChasisRenderer;
            _block = new MaterialPropertyBlock();
            StartCoroutine(EmergencyLights());
        }
    }

    public void OnDestroy()
    {
        _block?.Clear();
        _block = null;
        StopAllCoroutines();
    }

    IEnumerator EmergencyLights()
    {
        while (true)
        {
            _enabled = !_enabled;
            if (_carRenderer != null)
            {
                // Reading the renderer's current block first keeps other properties already set on
                // it, so only _Emergency changes.
                _carRenderer.GetPropertyBlock(_block);
                _block.SetFloat("_Emergency", _enabled ? 8 : 0);
                _carRenderer.SetPropertyBlock(_block);
            }

            yield return new WaitForSeconds(_blinkingTime);
        }
    }
}
