namespace Rewired.Consts
{
	/// <summary>
	/// Rewired action ids under the names of the mouse-driven orbit camera, taken from the training
	/// manager editor's mouse actions of <see cref="RewiredActions"/>: right button, yaw and pitch
	/// of the mouse, and the wheel.
	/// </summary>
	public static class Action
	{
		public const int MOUSE_RIGHT_CLICK = RewiredActions.Training_Manager_Editor_RightClick;
		public const int CAMERA_LEFT_RIGHT = RewiredActions.Training_Manager_Editor_RotateYaw;
		public const int CAMERA_UP_DOWN = RewiredActions.Training_Manager_Editor_RotatePitch;
		public const int MOUSE_WHEEL = RewiredActions.Training_Manager_Editor_Zoom;
	}
}
