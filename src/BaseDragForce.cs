/*
 * Computes a fluid drag force on a rigidbody each physics step and applies it at a center point
 * given by a subclass. Calculate reads the wind from a shared DragForceManager, casts a ray upwind
 * to test for an occluder, projects the subclass's corner points onto a plane facing the flow, and
 * scales the force by the convex hull area of that projection. The nested ProjectedArea keeps that
 * frame, hull, area and centroid between steps for the gizmos and the reported values. Subclasses
 * call Init and SetRigidbody before the first FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public abstract class BaseDragForce : MonoBehaviour, IDragForce {
    #region Variables
    [SerializeField] protected Vector3 asimetricDragCoefficient = Vector3.one;

    [SerializeField] [FormerlySerializedAs("windObstaclesLayers")]
    protected LayerMask occluderLayers;

    [SerializeField] [FormerlySerializedAs("obstacleDistance")]
    protected float occluderDistance;

    public DragForceManager dragForceManager;
    protected Rigidbody rb;
    protected Vector3 center;
    protected Vector3[] vertices;
    protected Vector3 fluidDirection;
    private ProjectedArea projectedArea;
    #endregion

    #region Accessors
    public Vector3 DragCoefficient {
        get { return asimetricDragCoefficient; }
    }

    /// <summary>
    /// These accessors fall back to no wind and a neutral gust multiplier of one when no manager is
    /// assigned.
    /// </summary>
    public Vector3 DragMainVelocity {
        get { return dragForceManager != null ? dragForceManager.mainVelocity : Vector3.zero; }
    }

    public float DragGustModifier {
        get { return dragForceManager != null ? dragForceManager.GustModifier : 1f; }
    }

    public Vector3 DragFinalVelocity {
        get { return dragForceManager != null ? dragForceManager.FinalVelocity : Vector3.zero; }
    }

    public Vector3 Force { get; private set; }

    public Vector3 LocalVelocity { get; private set; }

    public Vector3 LocalForce { get; private set; }

    public float ForceMagnitude { get; private set; }

    public float Area { get; private set; }

    public Vector3 WorldCentroid { get; private set; }

    public Vector3 AngleOfAttack { get; private set; }

    public bool HasOcclusion { get; private set; }

    /// <summary>
    /// Multiplies only the force passed to the rigidbody; Force and ForceMagnitude report the value
    /// before this factor. Init sets it to one.
    /// </summary>
    public float CorrectionFactor { get; protected set; }
    #endregion

    #region Frame Updates
    /// <summary>
    /// Creates the projection helper that Calculate and the gizmos depend on; subclasses call this
    /// before any FixedUpdate runs.
    /// </summary>
    protected virtual void Init() {
        projectedArea = new ProjectedArea();
        CorrectionFactor = 1f;
    }

    public void SetRigidbody(Rigidbody r) {
        rb = r;
    }

    public virtual void SetDragForceManager(DragForceManager manager) {
        dragForceManager = manager;
    }

    private void FixedUpdate() {
        Calculate();
    }

    private void Calculate() {
        // With no wind all reported values are zeroed and no force is applied; HasOcclusion and
        // WorldCentroid keep their last values.
        if (!dragForceManager.HasVelocity) {
            ResetValues();
            return;
        }

        center = GetCenter();
        fluidDirection = dragForceManager.Direction;
        LocalVelocity = rb.transform.InverseTransformVector(dragForceManager.FinalVelocity);
        HasOcclusion = CalculateOcclusion();

        // A hit upwind means the body is sheltered, so no area or force is computed this step.
        if (HasOcclusion) {
            ResetValues();
            return;
        }

        // Area must be computed first because CalculateForce scales by it, and
        // CalculateAngleOfAttack reads the rotation that the projection update just set.
        CalculateArea();
        CalculateForce();
        CalculateAngleOfAttack();
    }

    private void CalculateArea() {
        vertices = GetVertices();
        projectedArea.Update(fluidDirection, rb.transform.up, vertices, center);

        Area = projectedArea.area;
        // The centroid is a 2D point in the projection plane; the projection matrix maps it back
        // to a world position.
        WorldCentroid = projectedArea.projectionMatrix.MultiplyPoint3x4(projectedArea.centroid);
    }

	protected virtual void CalculateForce() {
        // The manager's vector is taken as world space or as already local depending on its space
        // setting. Example: density 1.2 and wind (0, 0, 10) give (0, 0, 60); with a z coefficient
        // of 1 and an area of 2 the local force is (0, 0, 120) before being turned back into world
        // space.
        LocalForce = dragForceManager.space == Space.World ? 
            InverseTransformVector(dragForceManager.ForceFluidDependent) : dragForceManager.ForceFluidDependent;
        LocalForce = Vector3.Scale(LocalForce, asimetricDragCoefficient);
        LocalForce *= Area;
        Force = rb.transform.TransformVector(LocalForce);
        ForceMagnitude = Force.magnitude;
        rb.AddForceAtPosition(Force * CorrectionFactor, center, ForceMode.Force);
    }

    private Vector3 InverseTransformVector(Vector3 v){
	    return rb.transform.InverseTransformVector(v);
	}

    public Vector3 TransformVector(Vector3 v){
        return rb.transform.TransformVector(v);
    }

    private void CalculateAngleOfAttack() {
        // Takes the body's rotation relative to the projection rotation to give the Euler angles
        // reported as the angle of attack.
        Quaternion rbRotationDifference = Quaternion.Inverse(projectedArea.rotation) * rb.transform.rotation;
        AngleOfAttack = rbRotationDifference.eulerAngles;
    }

	protected virtual bool CalculateOcclusion() {
		// Casts from the center toward where the fluid comes from; any collider on the occluder
		// layers within occluderDistance counts as shelter.
		return Physics.Raycast (center, -fluidDirection, occluderDistance, occluderLayers);
	}

    private void ResetValues() {
        Area = 0f;
        Force = Vector3.zero;
        LocalForce = Vector3.zero;
        LocalVelocity = Vector3.zero;
        ForceMagnitude = 0f;
        AngleOfAttack = Vector3.zero;
    }
    #endregion

    #region Debugging
    private void OnDrawGizmos() {
        if (projectedArea == null) {
            return;
        }

        // The gizmo matrix is saved before switching to projection space and restored at the end.
        Matrix4x4 gizmosMatrix = Gizmos.matrix;
        DrawDirection();
        if (HasOcclusion) {
            return;
        }
        Gizmos.matrix = projectedArea.projectionMatrix;
        float minZ = projectedArea.minZ * 1.1f; // so we don't draw in the same place of the front face
        DrawProjectedPoints(minZ);
        DrawProjectedArea(minZ);
        DrawCentroid(minZ);
        Gizmos.matrix = gizmosMatrix;
    }

    private void DrawDirection() {
        Gizmos.color = HasOcclusion ? Color.red : Color.green;
        Gizmos.DrawRay(center, -dragForceManager.Direction * occluderDistance);
    }

    private void DrawProjectedPoints(float minZ) {
        Gizmos.color = Color.cyan;
        foreach (Vector2 p in projectedArea.projectedPoints) {
            Vector3 point = p;
            point.z = minZ;
            Gizmos.DrawSphere(point, 0.05f);
            Gizmos.DrawRay(point, -Vector3.forward);
        }
    }

    private void DrawProjectedArea(float minZ) {
        Gizmos.color = Color.blue;

        var hull = projectedArea.hull;
        int count = hull.Count;
        for (int i = 0; i < count; i++) {
            Vector3 p0 = hull[i];
            Vector3 p1 = i == count - 1 ? hull[0] : hull[i + 1];
            p0.z = p1.z = minZ;
            Gizmos.DrawLine(p0, p1);
        }
    }

    private void DrawCentroid(float minZ) {
        Gizmos.color = Color.white;
        Vector3 p = projectedArea.centroid;
        p.z = minZ;
        Gizmos.DrawSphere(p, 0.1f);
    }
    #endregion

    protected abstract Vector3[] GetVertices();
    protected abstract Vector3 GetCenter();

    private class ProjectedArea {
        public Vector2[] projectedPoints;
        public List<Vector2> hull;

        private List<Vector2> distinctProjectedPoints;
        /// <summary>
        /// Exactly eight input vertices are read, so GetVertices must return at least eight points;
        /// only the first eight are used.
        /// </summary>
        private const int CORNER_COUNT = 8;

        public float area;
        public Vector2 centroid;
        public float minZ;
        public Quaternion rotation;

        public Matrix4x4 projectionMatrix;
        private Matrix4x4 toLocalMatrix;

        public ProjectedArea() {
            projectedPoints = new Vector2[CORNER_COUNT];
            hull = new List<Vector2>(CORNER_COUNT);
            distinctProjectedPoints = new List<Vector2>(CORNER_COUNT);
            area = 0f;
        }

        public void Update(Vector3 direction, Vector3 up, IList<Vector3> vertices, Vector3 center) {
            CalculateProjectedMatrixWithDirection(direction, up, center);
            CalculateProjectedLocalPoints(vertices);

            PolygonUtils.ConvexHull(distinctProjectedPoints, hull);
            area = PolygonUtils.AreaOfSortedPolygon(hull);
            centroid = PolygonUtils.CalculateCentroid(hull);
        }

        private void CalculateProjectedMatrixWithDirection(Vector3 direction, Vector3 up, Vector3 center) {
            // The frame's forward axis is the fluid direction and its up follows the rigidbody, so
            // local z measures depth along the flow.
            rotation = Quaternion.LookRotation(direction, up);
            projectionMatrix = Matrix4x4.TRS(center, rotation, Vector3.one);
            toLocalMatrix = projectionMatrix.inverse;
        }

        private void CalculateProjectedLocalPoints(IList<Vector3> vertex) {
            // minZ tracks the most upwind corner depth, which the gizmos use to draw in front of
            // the body.
            minZ = float.PositiveInfinity;
            distinctProjectedPoints.Clear();
            for (int i = 0; i < CORNER_COUNT; i++) {
                Vector3 p = toLocalMatrix.MultiplyPoint3x4(vertex[i]);
                if (p.z < minZ) {
                    minZ = p.z;
                }

                p.z = 0f; // 2D Projection
                // Truncating x and y to two places lets corners that project onto nearly the same
                // spot compare equal and enter the distinct list once.
                p.x = MathUtils.Truncate(p.x, 2);
                p.y = MathUtils.Truncate(p.y, 2);
                projectedPoints[i] = p;
                if (!distinctProjectedPoints.Contains(p)) {
                    distinctProjectedPoints.Add(p);
                }
            }
        }
    }
}
