// Stand-in for the vehicle library's common tools (renamed NorvoVia in src): math helpers, colors, a texture canvas and a UDP link that reaches no one.
using System;
using UnityEngine;

namespace NorvoVia
{
    public class BindLocalRotation : MonoBehaviour
    {
        public Transform[] targets;
    }

    public static class MathUtility
    {
        public enum Axis { Forward, Back, Up, Down, Right }
        public static Vector3 Vector(Axis axis)
        {
            switch (axis)
            {
                case Axis.Forward: return new Vector3(0, 0, 1);
                case Axis.Back: return new Vector3(0, 0, -1);
                case Axis.Up: return new Vector3(0, 1, 0);
                case Axis.Down: return new Vector3(0, -1, 0);
                case Axis.Right: return new Vector3(1, 0, 0);
                default: return new Vector3(-1, 0, 0);
            }
        }
        public static float FastAbs(float x) => x < 0f ? -x : x;
        public static int FastAbs(int x) => x < 0 ? -x : x;
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Min(float a, float b, float c) => Min(Min(a, b), c);
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Max(float a, float b, float c) => Max(Max(a, b), c);
        public static float MinAbs(float a, float b) => FastAbs(a) < FastAbs(b) ? a : b;
        public static float FloorDecimals(float value, int decimals) { float m = (float)Math.Pow(10, decimals); return (float)Math.Floor(value * m) / m; }
        public static float ClampAngle(float angle) { angle %= 360f; if (angle > 180f) angle -= 360f; else if (angle < -180f) angle += 360f; return angle; }
        public static float ClampAngle360(float angle) { angle %= 360f; return angle < 0f ? angle + 360f : angle; }
        public static Vector3 ClosestPointOnPlane(Vector3 planePoint, Vector3 planeNormal, Vector3 point)
        {
            float len = (float)Math.Sqrt(planeNormal.x * planeNormal.x + planeNormal.y * planeNormal.y + planeNormal.z * planeNormal.z);
            if (len == 0f) return point;
            float nx = planeNormal.x / len, ny = planeNormal.y / len, nz = planeNormal.z / len;
            float d = (point.x - planePoint.x) * nx + (point.y - planePoint.y) * ny + (point.z - planePoint.z) * nz;
            return new Vector3(point.x - d * nx, point.y - d * ny, point.z - d * nz);
        }
        // Cubic Hermite segment from (x0,y0) to (x1,y1) with slopes a and b at its ends.
        public static float TangentLerp(float x0, float y0, float x1, float y1, float a, float b, float x)
        {
            float h = x1 - x0;
            if (h == 0f) return y0;
            float t = (x - x0) / h, t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * y0 + (t3 - 2 * t2 + t) * h * a + (-2 * t3 + 3 * t2) * y1 + (t3 - t2) * h * b;
        }
    }

    public class BiasedRatio
    {
        public float BiasedLerp(float from, float to, float ratio, float bias) => from + (to - from) * BiasedLerpRaw(ratio, bias);
        // Bias curve on [0,1]: 0.5 is linear, lower values bend it down, higher values bend it up; the sign of x is kept.
        public static float BiasedLerpRaw(float x, float bias)
        {
            float s = Math.Sign(x); x = Math.Clamp(Math.Abs(x), 0f, 1f);
            bias = Math.Clamp(bias, 0.0001f, 0.9999f);
            return s * x / ((1f / bias - 2f) * (1f - x) + 1f);
        }
    }

    public static class GColor
    {
        public static readonly Color white = new Color(1, 1, 1), red = new Color(1, 0.2f, 0.2f), green = new Color(0.3f, 1, 0.3f), yellow = new Color(1, 1, 0.3f), cyan = new Color(0.3f, 1, 1);
        public static readonly Color accentRed = new Color(1, 0.4f, 0.3f), accentGreen = new Color(0.5f, 0.9f, 0.3f), accentBlue = new Color(0.3f, 0.6f, 1);
    }

    [Serializable]
    public class AudioSourceSettings
    {
        public float volume = 1f, pitch = 1f, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f, spatialBlend = 1f;
        public bool loop;
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HelpBoxAttribute : Attribute
    {
        public string text; public object messageType;
        public HelpBoxAttribute(string text, object messageType = null) { this.text = text; this.messageType = messageType; }
    }

    public class TextureCanvas
    {
        public Rect rect;
        public Color color = new Color(1, 1, 1);
        /// <summary>
        /// The drawing calls have empty bodies, so nothing is ever drawn.
        /// </summary>
        public void Function(Func<float, float> fn, float x0, float x1) { }
        public void Grid(float stepX, float stepY) { }
        public void Line(float x0, float y0, float x1, float y1) { }
        public void HorizontalLine(float y) { }
        public void VerticalLine(float x) { }
    }

    public class UdpConnection
    {
        public void StartConnection(int localPort) { }
        public void StopConnection() { }
        public void SetDestination(string host, int port) { }
        /// <summary>
        /// The message is dropped; no datagram is sent.
        /// </summary>
        public void SendMessageBinary(byte[] message) { }
    }
}
