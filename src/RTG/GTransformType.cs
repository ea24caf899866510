/*
 * Handler signature for gizmo transform changes, passing the transform and its change data.
 */
using UnityEngine;

namespace RTG {
public delegate void GizmoEntityTransformChangedHandler(GizmoTransform transform,
												   GizmoTransform.ChangeData changeData);
}
