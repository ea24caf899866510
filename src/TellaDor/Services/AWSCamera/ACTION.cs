namespace TellaDor.Services.AWSCamera
{
	/// <summary>
	/// Input actions of the camera behaviours, valued as the Rewired action id of
	/// <see cref="RewiredActions"/>, so that <c>(int) ACTION.X</c> goes straight to IInputService.
	/// The cinematic camera turns with the rotate camera actions.
	/// </summary>
	public enum ACTION
	{
		CINEMATIC_CAMERA_UP = RewiredActions.Camera_HeadUp,
		CINEMATIC_CAMERA_DOWN = RewiredActions.Camera_HeadDown,
		CINEMATIC_CAMERA_LEFT = RewiredActions.Camera_HeadLeft,
		CINEMATIC_CAMERA_RIGHT = RewiredActions.Camera_HeadRight
	}
}
