/*
 * Each frame passes the bucket axis straight to the wheel loader as its bucket input.
 */
using Rewired;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class LoaderInput : VehicleComponentInput<IWheelLoader>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int bucketId = 253;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int boomId = 252;

		public override void Update()
		{
			float bucketInput = inputService.GetAxis(bucketId);
			component.SetBucketInput(bucketInput);
		}
	}
}
