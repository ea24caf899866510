// Stand-in for Unity's Camera, Screen, Display and Cursor: cameras project points from their transform and field of view over the screen size, and render nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1 }
    public enum RenderingPath { UsePlayerSettings = -1 }
    public enum StereoTargetEyeMask { None = 0, Both = 3 }
    public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3 }
    public enum CursorMode { Auto }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();
        float? aspectOverride;
        Matrix4x4? projectionOverride;
        public Camera() { lock (cameras) cameras.Add(this); }
        public static Camera[] allCameras
        {
            get
            {
                var list = new List<Camera>();
                lock (cameras)
                {
                    cameras.RemoveAll(c => c == null);
                    foreach (var c in cameras) if (c.enabled && IsFindable(c, false)) list.Add(c);
                }
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public int targetDisplay { get; set; }
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public bool allowHDR { get; set; } = true;
        public bool useOcclusionCulling { get; set; } = true;
        public StereoTargetEyeMask stereoTargetEye { get; set; } = StereoTargetEyeMask.Both;
        public float[] layerCullDistances { get; set; } = new float[32];

        int TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        int TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public Rect pixelRect
        {
            get { Rect r = rect; return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight); }
            set { rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        }
        public int pixelWidth { get { return (int)pixelRect.width; } }
        public int pixelHeight { get { return (int)pixelRect.height; } }
        public float aspect
        {
            get { return aspectOverride ?? (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
            set { aspectOverride = value; }
        }
        public Matrix4x4 projectionMatrix
        {
            get { return projectionOverride ?? Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { projectionOverride = value; }
        }
        public void ResetProjectionMatrix() { projectionOverride = null; }

        /// <summary>
        /// Draws nothing, unlike Unity, which renders the camera into its target.
        /// </summary>
        public void Render() { }

        Vector3 Position { get { return transform != null ? transform.position : new Vector3(0f, 0f, 0f); } }
        Quaternion Rotation { get { return transform != null ? transform.rotation : new Quaternion(0f, 0f, 0f, 1f); } }
        static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
            float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z, wx = q.w * x, wy = q.w * y, wz = q.w * z;
            return new Vector3((1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                               (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                               (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }
        static Quaternion Conjugate(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        float HalfHeightAt(float distance) { return orthographic ? orthographicSize : distance * (float)Math.Tan(fieldOfView * Math.PI / 360.0); }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Position;
            Vector3 v = Rotate(Conjugate(Rotation), new Vector3(position.x - p.x, position.y - p.y, position.z - p.z));
            float h = HalfHeightAt(v.z);
            if (Math.Abs(h) < 1e-12f) h = 1e-12f;
            return new Vector3(v.x / (h * aspect) * 0.5f + 0.5f, v.y / h * 0.5f + 0.5f, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = HalfHeightAt(position.z);
            Vector3 v = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            Vector3 w = Rotate(Rotation, v), p = Position;
            return new Vector3(p.x + w.x, p.y + w.y, p.z + w.z);
        }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width > 0f ? (position.x - r.x) / r.width : 0f, r.height > 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 a = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 b = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(a, new Vector3(b.x - a.x, b.y - a.y, b.z - a.z));
        }
        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        internal Vector3[] FrustumCorners(float distance)
        {
            return new[] { ViewportToWorldPoint(new Vector3(0f, 0f, distance)), ViewportToWorldPoint(new Vector3(0f, 1f, distance)),
                           ViewportToWorldPoint(new Vector3(1f, 1f, distance)), ViewportToWorldPoint(new Vector3(1f, 0f, distance)) };
        }
    }

    public sealed class FlareLayer : Behaviour { }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
        public static bool fullScreen { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        /// <summary>
        /// Takes effect at once, where Unity applies the new resolution at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; fullScreen = fullscreen; }
    }

    public class Display
    {
        public static Display[] displays { get; set; } = { new Display(true) };
        Display(bool active) { this.active = active; }
        public bool active { get; private set; }
        public int renderingWidth { get; private set; } = 1920;
        public int renderingHeight { get; private set; } = 1080;
        public void Activate() { active = true; }
        /// <summary>
        /// Only records the size; refreshRate is ignored, and no display output starts as it would
        /// in Unity.
        /// </summary>
        public void Activate(int width, int height, int refreshRate) { active = true; renderingWidth = width; renderingHeight = height; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        /// <summary>
        /// Does nothing; the cursor never changes, unlike Unity, which sets the given texture.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { }
    }

    public static class GeometryUtility
    {
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            Vector3[] n = camera.FrustumCorners(camera.nearClipPlane), f = camera.FrustumCorners(camera.farClipPlane);
            return new[] { new Plane(n[0], n[1], f[1]), new Plane(n[2], n[3], f[3]), new Plane(n[3], n[0], f[0]), new Plane(n[1], n[2], f[2]),
                           new Plane(n[0], n[3], n[2]), new Plane(f[0], f[1], f[2]) };
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (var p in planes)
            {
                Vector3 nn = p.normal;
                float r = e.x * Math.Abs(nn.x) + e.y * Math.Abs(nn.y) + e.z * Math.Abs(nn.z);
                if (nn.x * c.x + nn.y * c.y + nn.z * c.z + p.distance + r < 0f) return false;
            }
            return true;
        }
    }
}
