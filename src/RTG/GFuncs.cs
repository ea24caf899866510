/*
 * Hover update handler signature that replies through a YesNoAnswer argument.
 */
using UnityEngine;

namespace RTG {
public delegate void GizmoEngineCanDoHoverUpdateHandler(YesNoAnswer answer);
}
