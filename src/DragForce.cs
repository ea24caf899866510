/*
 * Concrete drag force whose corners and center come from a ColliderGroup built from this
 * GameObject, set up in Awake before physics runs.
 */
using UnityEngine;

public class DragForce : BaseDragForce {
    private ColliderGroup colliderGroup;

    private void Awake() {
        SetRigidbody(GetComponent<Rigidbody>());
        Init();
        colliderGroup = new ColliderGroup(gameObject);
    }

    protected override Vector3[] GetVertices() {
        return colliderGroup.WorldCorners;
    }

    protected override Vector3 GetCenter() {
        return colliderGroup.GetCenter();
    }
}
