/*
 * Polls upward from CasterTransform in a coroutine and raises OnUnderRoof when the caster goes
 * under, or comes out from under, a collider tagged as a no-weather zone. The caller must start
 * RayCastForCeiling as a Unity coroutine. Stop ends the loop at its next check, while Paused skips
 * casts but keeps the loop running and keeps the last state. Events fire only when _inside
 * changes, not on every cast.
 */
using System;
using System.Collections;
using UnityEngine;

namespace TellaDor.Vehicles
{
public class RaycastUnderRoof
{
    public event Action<bool> OnUnderRoof;

    WaitForSecondsRealtime _waitForSeconds;
    /// <summary>
    /// Single-slot buffer, so RaycastNonAlloc records one hit without allocating on each cast.
    /// </summary>
    readonly RaycastHit[] _results;
    bool _isStarted;
    bool _inside;
    float _raycastIntervalInSeconds;

    public RaycastUnderRoof()
    {
        _results = new RaycastHit[1];
    }

    public Transform CasterTransform { get; set; }

    public bool Paused { get; set; }

    public float RaycastIntervalInSeconds
    {
        get => _raycastIntervalInSeconds;
        set
        {
            _raycastIntervalInSeconds = value;
            // The wait object is rebuilt here and reused on every loop pass. If the interval is
            // never set, it stays null and the coroutine resumes every frame.
            _waitForSeconds = new WaitForSecondsRealtime(_raycastIntervalInSeconds);
        }
    }

    public IEnumerator RayCastForCeiling()
    {
        // A second start while the loop is running ends at once, so only one loop drives the
        // state.
        if (_isStarted)
        {
            yield break;
        }
        _isStarted = true;
        // Casts only against the Default layer, up to 20 units along the caster's up axis.
        LayerMask mask = 1 << LayerMask.NameToLayer("Default");
        while (_isStarted)
        {
            if (!Paused)
            {
                if (Physics.RaycastNonAlloc(CasterTransform.position, CasterTransform.up, _results, 20.0f, mask) > 0)
                {
                    // A hit on an untagged collider leaves _inside unchanged; only a cast that
                    // hits nothing reports leaving.
                    if (_results[0].collider.gameObject.CompareTag("NO_WEATHER_PARTICLE_ZONE"))
                    {
                        if(!_inside) OnUnderRoof?.Invoke(true);
                        _inside = true;
                    }
                }
                else
                {
                    if (_inside)
                    {
                        _inside = false;
                        OnUnderRoof?.Invoke(false);
                    }
                }
            }

            yield return _waitForSeconds;
        }
    }

    public void Stop()
    {
        _isStarted = false;
    }
}
}
