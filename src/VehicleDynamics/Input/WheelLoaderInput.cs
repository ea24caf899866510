/*
 * Sends the boom and bucket axes to a wheel loader each frame and turns the bucket off while the
 * blocking button is held. SetValue writes input values directly into the VehicleBase data under
 * Channel.Input.
 */
using Rewired;
using TellaDor.Services;
using VehiclePhysics;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class WheelLoaderInput : VehicleComponentInput<IWheelLoader>
	{
		[ActionIdProperty(typeof(RewiredActions))]
		public int boomId = 252;

		[ActionIdProperty(typeof(RewiredActions))]
		public int bucketId = 253;

		[ActionIdProperty(typeof(RewiredActions))] public int brakeId;
		
		VehicleBase vehicleBase;

		[ActionIdProperty(typeof(RewiredActions))]
		public int BlockingBucketId = 279;

		public override void Init(IVehicle v, IInputService inputService)
		{
			// This requires v to be a Vehicle, or the cast throws, and it is set before base.Init
			// runs.
			vehicleBase = ((Vehicle)v).VehicleBase;
			base.Init(v, inputService);
		}

		protected override void SetValue(int idValue, int value)
		{
			vehicleBase.data.Set(Channel.Input, idValue, value);
		}

		public override void Update()
		{
			float boomInput = inputService.GetAxis(boomId);
			float bucketInput = inputService.GetAxis(bucketId);

			component.BucketEnabled = !inputService.GetButton(BlockingBucketId);
			component.SetBoomInput(boomInput);
			component.SetBucketInput(bucketInput);
		}
	}
}
