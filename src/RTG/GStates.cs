/*
 * Post-event handler signatures for gizmo enable, disable and the drag sequence of begin attempt,
 * begin, update and end; drag handlers also receive the handle id.
 */
namespace RTG {
public delegate void GizmoPostDisabledHandler(Gizmo gizmo);

public delegate void GizmoPostEnabledHandler(Gizmo gizmo);

public delegate void GizmoPostDragBeginAttemptHandler(Gizmo gizmo, int handleId);

public delegate void GizmoPostDragBeginHandler(Gizmo gizmo, int handleId);

public delegate void GizmoPostDragUpdateHandler(Gizmo gizmo, int handleId);

public delegate void GizmoPostDragEndHandler(Gizmo gizmo, int handleId);

}
