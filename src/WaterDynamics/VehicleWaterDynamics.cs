/*
 * Holds references to the left and right front-wheel water effect objects and a splash collider,
 * exposed read-only; VehicleWaterDynamicsComponent moves the two wheel objects under the wheels.
 */
using UnityEngine;

namespace WaterDynamics
{
	public class VehicleWaterDynamics : MonoBehaviour,IWaterDynamics
	{
		[SerializeField]
		private GameObject leftFrontWheelWaterDynamicsParent;

		[SerializeField]
		private GameObject rightFrontWheelWaterDynamicsParent;

		[SerializeField]
		private GameObject splashColliderVehicleBody;

		public GameObject GetVisualLeft
		{
			get { return leftFrontWheelWaterDynamicsParent; }
		}

		public GameObject GetVisualRight
		{
			get { return rightFrontWheelWaterDynamicsParent; }
		}

		public GameObject GetSplashCollider
		{
			get { return splashColliderVehicleBody; }
		}

	}
}
