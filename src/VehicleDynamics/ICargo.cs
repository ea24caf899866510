/*
 * Describes a cargo: its type, tare, payload, load and whole weights, fill state, average load,
 * and the longitudinal, vertical and lateral position and viscosity of the load. Setters change
 * the load amount and its placement. IsLoadChanging and LoadingChangeTime report on load changes,
 * and OnLoadChanged is an event with no arguments. Reposition takes a Unity position and rotation,
 * and Reconfigure takes a Cargo.Settings.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface ICargo
    {
        Cargo.Type Type { get; }
        float Tare { get; }
        float Payload { get; }
        bool IsFull();
        bool IsEmpty();
        float LoadWeight { get; }
        float WholeWeight { get; }
        float LoadingChangeTime { get; }
        float FillLevel();

        float AverageLoadPercent();
        bool IsLoadChanging { get; }
        event System.Action OnLoadChanged;

		Cargo.LoadPosition LongitudinalPosition { get; }
		Cargo.LoadPosition VerticalPosition { get; }
		Cargo.LoadPosition LateralPosition { get; }
		Cargo.ViscosityMode Viscosity { get; }

		/// <summary>
		/// SetLoad takes positions in the order lateral, vertical, longitudinal, the reverse of the
		/// property order above, so positional arguments are easy to swap and named arguments avoid
		/// that.
		/// </summary>
		void SetLoad(float percentage, Cargo.LoadPosition lateral, Cargo.LoadPosition vertical, Cargo.LoadPosition longitudinal);
        void SetLoadPercentage(float percentage);
        void IncreaseLoadPercentage(float delta);
		void SetLongitudinalPosition(Cargo.LoadPosition newPos);
		void SetVerticalPosition(Cargo.LoadPosition newPos);
		void SetLateralPosition(Cargo.LoadPosition newPos);
		void SetViscosity(Cargo.ViscosityMode viscosity);
        
        void Reposition(Vector3 position, Quaternion rotation);
		/// <summary>
		/// Reconfigure the cargo setting.
		/// </summary>
		void Reconfigure(Cargo.Settings s);
	}
}
