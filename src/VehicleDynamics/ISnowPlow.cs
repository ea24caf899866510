/*
 * Snow plow contract that exposes blade type, pose, both blades, lift state, range, force and
 * drag. It also has a floating mode, a hydraulic failure flag, switchable blade control and the
 * attached salt spreader, with an event for blade mode changes.
 */
using UnityEngine;

namespace VehicleDynamics {
	public enum SnowPlowType {
		Wedge,
		Plow
	}
	public interface ISnowPlow {
		SnowPlowType Type { get; }
		Vector3 Position { get; } 
		Vector3 Forward { get; }
		/// <summary>
		/// The two blades are exposed separately, which matches SetTurnInput taking one left and
		/// one right value.
		/// </summary>
		IBlade LeftBlade { get; }
		IBlade RightBlade { get; }
		float LiftInput { get; }
		float LiftPercentage { get; }
		float LiftSpeed { get; }
		float Lift { get; }
		float LiftFromMinimum { get; }
		float Range { get; }
		void SetFloatingMode(bool isInFloatingMode);
		bool IsInFloatingMode { get; }
		float Force { get; }
		float DragCoefficient { get; }
		void SetSnowHeight(float snowHeight);
		ISaltSpreader SaltSpreader { get; }

		void SetLiftInput(float lift);
		void SetTurnInput(float left, float right);
		void SetHydraulicFailure(bool isFailure);
		bool IsHydraulicFailure { get; }

		void EnableBladeControl(bool bladeControlEnabled);
		bool BladeControlEnabled { get; }
		event System.Action OnChangeBladeMode;
	}
}
