/*
 * Parameter bundle for initializing a gizmo behaviour, holding only the gizmo.
 */
using UnityEngine;

namespace RTG {
public struct GizmoBehaviorInitParams {
    public Gizmo Gizmo;
}
}
