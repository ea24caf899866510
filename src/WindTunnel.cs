/*
 * Keeps a wind particle effect aligned with the flow on a drag target: hidden when there is no
 * wind or the target is sheltered, otherwise scaled to the projected area, pointed along the flow
 * and placed at the projected centroid plus an offset.
 */
using UnityEngine;

public class WindTunnel : MonoBehaviour {
    public Transform effectParent;
    public ParticleSystem particles;
    public DragForceManager dragManager;
    public BaseDragForce dragTarget;
    public Vector3 offset;

    private void Update() {
        if (!dragManager.HasVelocity) {
            effectParent.gameObject.SetActive(false);
            return;
        }
        
        if (dragTarget.HasOcclusion) {
            effectParent.gameObject.SetActive(false);
            return;
        }
        
        effectParent.gameObject.SetActive(true);

        ParticleSystem.ShapeModule shape = particles.shape;
        shape.scale = new Vector3(dragTarget.Area, 1f, 1f);
        transform.forward = dragManager.space == Space.World ? dragManager.Direction : dragTarget.TransformVector(dragManager.Direction);

        // The offset is rotated by the manager's transform, which faces the wind.
        Vector3 offsetDir = dragManager.transform.TransformDirection(offset);
        transform.position = dragTarget.WorldCentroid + offsetDir;
    }
}
