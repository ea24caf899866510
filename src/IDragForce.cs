using UnityEngine;

/// <summary>
/// The air drag on one body as the telemetry and the data bus read it: the wind it meets, the
/// projected area and the force that results.
/// </summary>
public interface IDragForce
{
	Vector3 DragCoefficient { get; }
	Vector3 DragMainVelocity { get; }
	float DragGustModifier { get; }
	Vector3 DragFinalVelocity { get; }
	Vector3 Force { get; }
	Vector3 LocalForce { get; }
	float ForceMagnitude { get; }
	float Area { get; }
	Vector3 AngleOfAttack { get; }
	bool HasOcclusion { get; }
	float CorrectionFactor { get; }
}
