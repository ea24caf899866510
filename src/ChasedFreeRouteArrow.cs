/*
 * Bobs and spins an arrow above a chased free-route vehicle; Update does nothing until Initialize
 * has stored the settings and the raised base position.
 */
using RouteCreator;
using UnityEngine;
using UnityEngine.Networking;


public class ChasedFreeRouteArrow : MonoBehaviour
{
    private ArrowAnimationSettings _settings;
    private bool animate;
    private float elapsedTime;

    private Vector3 animStartingPos;

    public NetworkInstanceId netId { get; set; }

    public void Initialize(ArrowAnimationSettings settings, Vector3 initLocalPos)
    {
        _settings = settings;

        // Raising the base by half the range plus the margin keeps the lowest bob point at the
        // roof margin: range 1 and margin 0.2 give a base 0.7 up, swinging between 0.2 and 1.2.
        animStartingPos = initLocalPos + Vector3.up * (_settings.vertWholeMeterRange / 2.0f + _settings.vehicleRoofMargin);

        animate = true;
    }

    void Update()
    {
        if (animate)
        {
            elapsedTime += Time.deltaTime;
            // The sine runs from -1 to 1, so the arrow moves half the range above and below the
            // base, occPerSec times per second.
            transform.localPosition = animStartingPos + (Mathf.Sin(2 * Mathf.PI * _settings.occPerSec * elapsedTime) ) * Vector3.up * _settings.vertWholeMeterRange / 2.0f;
            float yaw = 360.0f * _settings.yawRevsPerSec * Time.deltaTime;
            transform.Rotate(Vector3.up * yaw, Space.World );
        }
    }
}
