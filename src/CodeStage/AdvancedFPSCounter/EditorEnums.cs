using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
	/// <summary>
	/// Operation modes for the fps counter.
	/// </summary>
	public enum OperationMode : byte
	{
		/// <summary>Fps counter will be disabled.</summary>
		Disabled = 0,

		/// <summary>Fps counter will work in the background.</summary>
		Background,

		/// <summary>Fps counter will work normally.</summary>
		Normal,
	}

	/// <summary>
	/// Values used by the Fps counter to represent current level of FPS.
	/// </summary>
	public enum FPSLevel : byte
	{
		/// <summary>FPS value is ok.</summary>
		Normal = 0,
	
		/// <summary>FPS value is near to the critical, but not critical yet.</summary>
		Warning,
	
		/// <summary>FPS value is critical.</summary>
		Critical
	}
}
