/*
 * Holds one circuit line's points, width and colour; points and width are set only by the
 * constructor, while the colour stays publicly writable.
 */
using UnityEngine;

public class CircuitLineData
{
    public Vector3[] pathPoints { get; private set; }
    public float lineWidth { get; private set; }
    public Color lineColor;

    public CircuitLineData(Vector3[] pathPoints, float lineWidth, Color lineColor)
    {
        // Keeps the caller's array itself, so later changes to that array show through here.
        this.pathPoints = pathPoints;
        this.lineWidth = lineWidth;
        this.lineColor = lineColor;
    }
}
