/*
 * Builds an axis-aligned box in world space around every collider under a given object. It turns
 * that box into a BoxCollider, or keeps it only in the private _bounds field.
 */
using UnityEngine;

public class EncapsulateColliderUtility : MonoBehaviour
{
    public Bounds localBounds { get; private set; }

    Bounds _bounds = new Bounds(Vector3.one, Vector3.one);

    private void Start()
    {

    }

    /// <summary>
    /// The bounds start with zero size at go's pivot, so the box always includes that point. The
    /// centre is converted into go's local space, but the size is the world-space size, unscaled.
    /// </summary>
    public void MakeBoundsCollider(GameObject go)
    {
        Collider[] colliders = go.GetComponentsInChildren<Collider>();

        _bounds.center = go.transform.position;
        _bounds.size = Vector3.zero;
        foreach (var collider in colliders)
        {
            _bounds.Encapsulate(collider.bounds);
        }

        var col = go.AddComponent<BoxCollider>();
        col.center = go.transform.InverseTransformPoint(_bounds.center);
        col.size = _bounds.size;

        Debug.Log(_bounds.center + " " + _bounds.size);
    }

    /// <summary>
    /// Trigger colliders are skipped. The box is added to this component's own object, not to go,
    /// with its centre expressed in go's local space; localBounds records that local centre.
    /// </summary>
    public void AddChildBoundsCollider(GameObject go, bool isTrigger)
    {
        Collider[] colliders = go.GetComponentsInChildren<Collider>();

        Bounds myCollider = new Bounds(Vector3.zero, Vector3.zero);

        myCollider.center = go.transform.position;
        myCollider.size = Vector3.zero;

        foreach (var collider in colliders)
        {
            if (!collider.isTrigger)
            {
                myCollider.Encapsulate(collider.bounds);
            }
        }

        BoxCollider col = gameObject.AddComponent<BoxCollider>();
        col.center = go.transform.InverseTransformPoint(myCollider.center);
        col.size = myCollider.size;
        col.isTrigger = isTrigger;

        myCollider.center = col.center;
        localBounds = myCollider;
    }

    /// <summary>
    /// Computes the same bounds as MakeBoundsCollider but adds no collider.
    /// </summary>
    public void MakeBounds(GameObject go)
    {
        Collider[] colliders = go.GetComponentsInChildren<Collider>();

        _bounds.center = go.transform.position;
        _bounds.size = Vector3.zero;
        foreach (var collider in colliders)
        {
            _bounds.Encapsulate(collider.bounds);
        }
    }

    public void ResetBound()
    {
        _bounds.center = Vector3.zero;
        _bounds.size = Vector3.zero;
    }
}
