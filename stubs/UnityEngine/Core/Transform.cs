// Stand-in for Unity's Transform: the hierarchy with local values and the world values worked out through the parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentValue;
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        protected Transform() { }

        internal static Transform Create(GameObject go, Type type) => (Transform)go.NewComponent(type);

        // Takes the place of the GameObject's old transform (e.g. when a RectTransform is added), keeping its values and hierarchy.
        internal Transform ReplaceOld(Transform old)
        {
            localPos = old.localPos; localRot = old.localRot; localScl = old.localScl; hasChanged = true;
            if (old.parentValue != null) { var list = old.parentValue.children; list[list.IndexOf(old)] = this; parentValue = old.parentValue; }
            foreach (var c in old.children) { c.parentValue = this; children.Add(c); }
            old.children.Clear(); old.parentValue = null;
            gameObject.SetTransform(this);
            old.destroyed = true; live.Remove(old);
            return this;
        }

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentValue) return;
            for (var t = p; t != null; t = t.parentValue) if (t == this) return;
            Vector3 pos = position; Quaternion rot = rotation; Vector3 scl = lossyScale;
            DetachFromParent();
            parentValue = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                localRot = p == null ? rot : Quaternion.Inverse(p.rotation) * rot;
                localPos = p == null ? pos : p.InverseTransformPoint(pos);
                var ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Div(scl.x, ps.x), Div(scl.y, ps.y), Div(scl.z, ps.z));
            }
            hasChanged = true;
            gameObject?.RefreshState();
        }
        static float Div(float a, float b) => b == 0 ? a : a / b;
        internal void DetachFromParent() { parentValue?.children.Remove(this); parentValue = null; }

        public Transform root { get { var t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
        public void DetachChildren() { foreach (var c in children.ToArray()) c.SetParent(null, true); }
        /// <summary>
        /// A root transform always reports 0, and SetSiblingIndex leaves it in place. Unity orders
        /// root objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => parentValue == null ? 0 : parentValue.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            if (parentValue == null) return;
            var l = parentValue.children; l.Remove(this); l.Insert(Mathf.Clamp(index, 0, l.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public Transform Find(string n)
        {
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part == "") continue;
                if (part == "..") { t = t.parentValue; if (t == null) return null; continue; }
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        // Set by a change of this transform or of any parent since the flag was last cleared, as Unity sets it.
        static long changeTicks = 1;
        long changedTick = 1, clearedTick;
        public bool hasChanged
        {
            get { for (var t = this; t != null; t = t.parentValue) if (t.changedTick > clearedTick) return true; return false; }
            set { if (value) changedTick = ++changeTicks; else clearedTick = ++changeTicks; }
        }
        public Vector3 localPosition { get { return localPos; } set { localPos = value; hasChanged = true; } }
        public Quaternion localRotation { get { return localRot; } set { localRot = Quaternion.Normalize(value); hasChanged = true; } }
        public Vector3 localScale { get { return localScl; } set { localScl = value; hasChanged = true; } }
        public Vector3 localEulerAngles { get { return localRot.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentValue == null ? localPos : parentValue.TransformPoint(localPos); }
            set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentValue == null ? localRot : parentValue.rotation * localRot; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale => parentValue == null ? localScl : Vector3.Scale(parentValue.lossyScale, localScl);
        public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
        public void SetPositionAndRotation(Vector3 pos, Quaternion rot) { rotation = rot; position = pos; }

        public Matrix4x4 localToWorldMatrix
        {
            get { var m = Matrix4x4.TRS(localPos, localRot, localScl); return parentValue == null ? m : parentValue.localToWorldMatrix * m; }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
        public Vector3 TransformPoint(Vector3 p) { var v = localPos + localRot * Vector3.Scale(localScl, p); return parentValue == null ? v : parentValue.TransformPoint(v); }
        public Vector3 InverseTransformPoint(Vector3 p) { var v = parentValue == null ? p : parentValue.InverseTransformPoint(p); return Unscale(Quaternion.Inverse(localRot) * (v - localPos)); }
        Vector3 Unscale(Vector3 v) => new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        public Vector3 TransformDirection(Vector3 d) => rotation * d;
        public Vector3 InverseTransformDirection(Vector3 d) => Quaternion.Inverse(rotation) * d;
        public Vector3 TransformVector(Vector3 v) { var r = localRot * Vector3.Scale(localScl, v); return parentValue == null ? r : parentValue.TransformVector(r); }
        public Vector3 InverseTransformVector(Vector3 v) { var r = parentValue == null ? v : parentValue.InverseTransformVector(v); return Unscale(Quaternion.Inverse(localRot) * r); }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) { var d = worldPosition - position; if (d.sqrMagnitude > 0) rotation = Quaternion.LookRotation(d, worldUp); }
        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRot * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z), Space.Self);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }
        public void Translate(Vector3 t) => Translate(t, Space.Self);
        public void Translate(Vector3 t, Space relativeTo) { position += relativeTo == Space.World ? t : TransformDirection(t); }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);

        internal void CopyLocalFrom(Transform o) { localPos = o.localPos; localRot = o.localRot; localScl = o.localScl; }
        internal void AttachRaw(Transform p) { parentValue = p; p.children.Add(this); }

        internal override void DestroyNow()
        {
            if (gameObject != null && !gameObject.destroyed) { Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead."); return; }
            base.DestroyNow();
        }
    }
}
