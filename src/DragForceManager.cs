/*
 * Produces the shared wind state each physics step: direction, gust-scaled velocity and speed, and
 * the pressure vector 0.5 × density × v × |v| that BaseDragForce scales by area and coefficients.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class DragForceManager : MonoBehaviour {
	public Vector3 mainVelocity;
	public Space space;
    [FormerlySerializedAs("airDensity")] public float density;

	[Header("Gust")] public bool hasGusts;
	[SerializeField] public ComplexNoise noise;

	public Vector3 FinalVelocity { get; private set; }
	public float GustModifier { get; private set; }
	public Vector3 Direction { get; private set; }
    public float FinalSpeed { get; private set; }
    public Vector3 ForceFluidDependent { get; private set; }
    public bool HasVelocity { get; private set; }

	public void FixedUpdate(){
		HasVelocity = mainVelocity != Vector3.zero;
		// With no wind, FinalVelocity and GustModifier keep their previous values.
		if(!HasVelocity){
			ForceFluidDependent = Vector3.zero;
			Direction = Vector3.zero;
			transform.rotation = Quaternion.identity;
            FinalSpeed = 0f;
			return;
		}
		
		Direction = mainVelocity.normalized;
		transform.rotation = Quaternion.LookRotation(Direction);
		CalculateGust();
		FinalVelocity = mainVelocity * GustModifier;
        FinalSpeed = FinalVelocity.magnitude;
		// Example: wind (0, 0, 5), gust 1.2 and density 1 give final velocity (0, 0, 6), speed 6
		// and force (0, 0, 18).
		ForceFluidDependent = .5f * density * (FinalVelocity * FinalSpeed);
    }

    private void CalculateGust() {
        if (!hasGusts) {
            GustModifier = 1f;
            return;
        }

        noise.Update(Time.time);
		GustModifier = noise.finalValue;
    }
}
