/*
 * Delegate signatures for undo/redo and camera input queries and for projection switch
 * notifications. Query handlers receive a YesNoAnswer argument instead of returning a bool, and
 * the three projection switch handlers for begin, update and end share one transition type
 * parameter.
 */
using System;
using UnityEngine;

namespace RTG {
public delegate void CanUndoRedoHandler(UndoRedoOpType undoRedoOpType, YesNoAnswer answer);

public delegate void CameraCanProcessInputHandler(YesNoAnswer answer);

public delegate void CameraCanUseScrollWheelHandler(YesNoAnswer answer);

public delegate void CameraProjectionSwitchBeginHandler(CameraPrjSwitchTransition.Type transitionType);

public delegate void CameraProjectionSwitchUpdateHandler(CameraPrjSwitchTransition.Type transitionType);

public delegate void CameraProjectionSwitchEndHandler(CameraPrjSwitchTransition.Type transitionType);
}
