/*
 * Gives an orthographic camera mouse control, reading input in Update. The scroll wheel changes
 * the orthographic size within the min and max limits. Holding the middle button drags the camera
 * by the mouse's pixel movement.
 */
using UnityEngine;

public class OrthoCamera : MonoBehaviour
{
    public float OrthoMinSize = 8f;
    public float OrthoMaxSize = 1000f;
    public float MoveSensitivity = 1f;
    public float ZoomSensitivity = 10f;
    /// <summary>
    /// This curve is not read anywhere in this class.
    /// </summary>
    public AnimationCurve ZoomSensitivityCurve = AnimationCurve.Linear(15f, 100f, 90f, 1000f);
    private Vector3 lastPosition;
    private Vector3 _delta;
    private Camera _cam;

    void Awake()
    {
        _cam = GetComponent<Camera>();
    }

    void Update()
    {
        float size = _cam.orthographicSize;

        // Handle zoom scroll wheel
        // --------------------------------------------------------------------
        float delta = Input.GetAxis("Mouse ScrollWheel");
        
        Debug.Log(delta);

        // Scroll input is scaled directly: with sensitivity 10, a wheel delta of 0.1 grows the
        // size by 1.
        size += delta * ZoomSensitivity;

        // Clamp camera min/max
        // --------------------------------------------------------------------
        size = Mathf.Clamp(size, OrthoMinSize, OrthoMaxSize);

        // Update camera cam zoom
        // --------------------------------------------------------------------
        UpdateCameraZoom(size / OrthoMaxSize);

        //Moves the main cam form its middle /center mouse button
        if (Input.GetMouseButtonDown(2))
        {
            // Stores the press position so the first drag frame measures movement from where the
            // button went down.
            lastPosition = Input.mousePosition;
        }
        if (Input.GetMouseButton(2))
        {
            _delta = Input.mousePosition - lastPosition;
            // Translate works in the camera's local space, and the pixel delta times the
            // sensitivity becomes world units. With the defaults, a 10-pixel drag moves the camera
            // 10 units.
            transform.Translate(_delta.x * MoveSensitivity, _delta.y * MoveSensitivity, 0);
            // Resetting each frame makes _delta the movement since the last frame rather than
            // since the press.
            lastPosition = Input.mousePosition;
        }
    }

    public void UpdateCameraZoom(float zoom)
    {
        // Takes a fraction of the maximum size and clamps it again, so outside callers can't go
        // past the limits: zoom 2 still gives 1000.
        _cam.orthographicSize = Mathf.Clamp(OrthoMaxSize * zoom, OrthoMinSize, OrthoMaxSize);
    }
}
