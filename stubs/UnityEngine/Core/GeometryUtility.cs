// Stand-in for Unity's GeometryUtility and engine exceptions: frustum planes from a camera's matrices, plane-box tests.
using System;
using System.Reflection;

namespace UnityEngine
{
    public static class GeometryUtility
    {
        // Takes any camera component: reads its projectionMatrix and worldToCameraMatrix when it has them.
        public static Plane[] CalculateFrustumPlanes(Component camera)
        {
            Matrix4x4 proj = Read(camera, "projectionMatrix", Matrix4x4.Perspective(ReadF(camera, "fieldOfView", 60f), ReadF(camera, "aspect", 16f / 9f), ReadF(camera, "nearClipPlane", 0.3f), ReadF(camera, "farClipPlane", 1000f)));
            Matrix4x4 view = Read(camera, "worldToCameraMatrix", Matrix4x4.Scale(new Vector3(1, 1, -1)) * camera.transform.worldToLocalMatrix);
            return CalculateFrustumPlanes(proj * view);
        }
        static Matrix4x4 Read(object o, string p, Matrix4x4 fallback) => o.GetType().GetProperty(p, BindingFlags.Public | BindingFlags.Instance)?.GetValue(o) is Matrix4x4 m && m != Matrix4x4.zero ? m : fallback;
        static float ReadF(object o, string p, float fallback) => o.GetType().GetProperty(p, BindingFlags.Public | BindingFlags.Instance)?.GetValue(o) is float f && f > 0 ? f : fallback;

        public static Plane[] CalculateFrustumPlanes(Matrix4x4 worldToProjectionMatrix)
        {
            var planes = new Plane[6];
            CalculateFrustumPlanes(worldToProjectionMatrix, planes);
            return planes;
        }
        public static void CalculateFrustumPlanes(Matrix4x4 m, Plane[] planes)
        {
            Vector4 r0 = m.GetRow(0), r1 = m.GetRow(1), r2 = m.GetRow(2), r3 = m.GetRow(3);
            Vector4[] p = { r3 + r0, r3 - r0, r3 + r1, r3 - r1, r3 + r2, r3 - r2 };
            for (int i = 0; i < 6; i++)
            {
                var n = new Vector3(p[i].x, p[i].y, p[i].z);
                float len = n.magnitude;
                planes[i] = len > 0 ? new Plane(n / len, p[i].w / len) : new Plane(Vector3.up, 0);
            }
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var pl in planes)
            {
                var n = pl.normal; var c = bounds.center; var e = bounds.extents;
                float r = e.x * Math.Abs(n.x) + e.y * Math.Abs(n.y) + e.z * Math.Abs(n.z);
                if (Vector3.Dot(n, c) + pl.distance + r < 0) return false;
            }
            return true;
        }
        public static Bounds CalculateBounds(Vector3[] positions, Matrix4x4 transform)
        {
            if (positions == null || positions.Length == 0) return new Bounds();
            var b = new Bounds(transform.MultiplyPoint3x4(positions[0]), Vector3.zero);
            foreach (var p in positions) b.Encapsulate(transform.MultiplyPoint3x4(p));
            return b;
        }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception innerException) : base(message, innerException) { }
    }
    public class MissingReferenceException : Exception { public MissingReferenceException() { } public MissingReferenceException(string message) : base(message) { } }
    public class MissingComponentException : Exception { public MissingComponentException() { } public MissingComponentException(string message) : base(message) { } }
    public class UnassignedReferenceException : Exception { public UnassignedReferenceException() { } public UnassignedReferenceException(string message) : base(message) { } }
}
