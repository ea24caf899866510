/*
 * Records the object's recent positions and draws them as a gizmo trail of spheres and lines.
 * Update appends the world or local position each frame and drops the oldest entries beyond
 * trackerCount. The gizmo callbacks replay the queue from oldest to newest, so with fade-off the
 * oldest points are the faintest and smallest. Background mode records without drawing.
 */
using System.Collections.Generic;
using UnityEngine;

public class PositionTracker : MonoBehaviour
{
    public enum Mode { Disabled, Background, Selected, Always }
    public Mode mode = Mode.Always;
    public Space space = Space.World;

    public int trackerCount = 300;

    [Header("Spheres")]
    public bool drawSphere = true;
    public Color sphereColor = Color.red;
    [Range(0.001f, 1)]
    public float sphereSize = 0.05f;
    public bool sphereFadeOff;

    [Header("Line")]
    public bool drawLine = true;
    public Color lineColor = Color.cyan;
    public bool lineFadeOff = true;

    private Queue<Vector3> positionQueue;

    private void Awake()
    {
        positionQueue = new Queue<Vector3>(trackerCount);
    }

    private void Update()
    {
        if (mode == Mode.Disabled)
        {
            return;
        }

        var myPosition = space == Space.World ? transform.position : transform.localPosition;

        positionQueue.Enqueue(myPosition);

        // A loop is used rather than one Dequeue, so lowering trackerCount trims several entries
        // in a single frame.
        while (positionQueue.Count > trackerCount)
        {
            positionQueue.Dequeue();
        }
    }

    private void OnDrawGizmos()
    {
        if (mode == Mode.Always)
        {
            Draw();
        }
    }

    private void OnDrawGizmosSelected()
    {
        if (mode == Mode.Selected)
        {
            Draw();
        }
    }

    private void Draw()
    {
        if (positionQueue == null)
        {
            return;
        }

        if (space == Space.Self && transform.parent != null)
        {
            // Local positions are relative to the parent, so its matrix maps them to world space;
            // the matrix is reset to identity after the loop.
            Gizmos.matrix = transform.parent.localToWorldMatrix;
        }

        var count = 0;
        var beforePosition = Vector3.zero;
        foreach (var pos in positionQueue)
        {
            // This divides by trackerCount, not by the queue size, so 150 stored points with
            // trackerCount 300 fade only up to about 0.5.
            var percentage = count / (float)trackerCount;

            DrawSpheres(percentage, pos);
            DrawLines(count, percentage, pos, beforePosition);

            beforePosition = pos;
            count++;
        }

        Gizmos.matrix = Matrix4x4.identity;
    }

    private void DrawSpheres(float percentage, Vector3 pos)
    {
        if (drawSphere)
        {
            var col = sphereColor;
            var size = sphereSize;

            if (sphereFadeOff)
            {
                size = percentage * sphereSize;
                col.a = percentage;
            }

            Gizmos.color = col;
            Gizmos.DrawWireSphere(pos, size);
        }
    }

    private void DrawLines(int count, float percentage, Vector3 pos, Vector3 beforePosition)
    {
        // count > 1 skips index 0, where beforePosition is still zero, and also index 1, whose
        // segment runs to the oldest point.
        if (drawLine && count > 1)
        {
            var col = lineColor;

            if (lineFadeOff)
            {
                col.a = percentage;
            }

            Gizmos.color = col;
            Gizmos.DrawLine(pos, beforePosition);
        }
    }

    [ContextMenu("Clear")]
    private void Clear()
    {
        if (positionQueue != null)
        {
            positionQueue.Clear();
        }
    }

    private void OnValidate()
    {
        // Keeps room for at least one point and prevents a division by zero in Draw.
        trackerCount = Mathf.Max(trackerCount, 1);

        if (mode == Mode.Disabled)
        {
            Clear();
        }
    }
}
