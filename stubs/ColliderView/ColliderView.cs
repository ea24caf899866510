// Stand-in for the Collider View asset: its camera component (render flags kept), collider renderers and component helper; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace ColliderView
{
    public static class CV_Common
    {
        public static T SafeGetComponent<T>(GameObject gameObject) where T : Component
        {
            T component = gameObject.GetComponent<T>();
            return component != null ? component : gameObject.AddComponent<T>();
        }
    }

    public static class Box3D { public static void Render(List<Collider> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
    public static class Sphere3D { public static void Render(List<Collider> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
    public static class Capsule3D { public static void Render(List<Collider> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
    public static class Mesh3D { public static void Render(List<Collider> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
    public static class Character3D { public static void Render(List<Collider> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
    public static class Box2D { public static void Render(List<Collider2D> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
    public static class Circle2D { public static void Render(List<Collider2D> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
    public static class Edge2D { public static void Render(List<Collider2D> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
    public static class Mesh2D { public static void Render(List<Collider2D> colliders, Color edgeColor, float edgeAlpha, Color faceColor, float faceAlpha, bool noDepth) { } }
}

public class CV_Camera : MonoBehaviour
{
    [System.Flags]
    public enum Flags { None = 0, Boxes = 1, Spheres = 2, Capsules = 4, Meshes = 8, NoDepth = 16, NoLines = 32, NoFaces = 64, NoTriggers = 128, NoGUI = 256 }

    public Flags renderFlags = Flags.Boxes | Flags.Spheres | Flags.Capsules | Flags.Meshes;
    public bool IsSet(Flags flag) => (renderFlags & flag) == flag;
    public void Set(Flags flag) { renderFlags |= flag; }
    public void Clear(Flags flag) { renderFlags &= ~flag; }
}
