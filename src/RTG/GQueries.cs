/*
 * Signature for asking whether a gizmo handle may be hovered, given its id, owner gizmo, hover
 * data and an answer object.
 */
namespace RTG {
public delegate void GizmoHandleCanHoverHandler(int handleId,
                                                Gizmo ownerGizmo,
                                                GizmoHandleHoverData handleHoverData,
                                                YesNoAnswer answer);
}
