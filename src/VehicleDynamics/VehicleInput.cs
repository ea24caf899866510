/*
 * Reads driver inputs from the Input channel of the physics vehicle's data bus and writes the
 * clutch to it; values there are integers converted to and from floats with a scale of 10000.
 * Brake and clutch readings go through Utils helpers instead of a slot, and trailer and hidden
 * brake are only held locally. SetVehiclePhysics must run before any other member, since all bus
 * access goes through vehicleBase.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
	public class VehicleInput : IVehicleInput, IComponent, IVehiclePhysicsReliant
	{
		/// <summary>
		/// Slot indices within Channel.Input.
		/// </summary>
		private const int SteerInput = 0;
		private const int ThrottleInput = 1;
		private const int BrakeInput = 2;
		private const int HandbrakeInput = 3;
		private const int ClutchInput = 4;
		private const int RetarderInput = 8;
		private const int KeyStateInput = 9;

		/// <summary>
		/// These values are only stored here; the Is... queries treat any positive value as on and
		/// zero or a negative value as off.
		/// </summary>
		private float trailerBrake = 0.0f;
		private float hiddenBrake = 0.0f;

		//----------------------------------------------------------
		// IVEHICLEINPUT 
		//----------------------------------------------------------
		public int KeyState()
		{
			return GetData(Channel.Input, KeyStateInput);
		}

		public float Throttle()
		{
			return Utils.ODBII2Float(GetData(Channel.Input, ThrottleInput), 10000f);
		}

		public bool IsHandbrake()
		{
			return GetData(Channel.Input, HandbrakeInput) > 0;
		}

		public float Brake()
		{
			return Utils.GetBraking(vehicleBase);
		}

        public float ClutchPedal()
        {
			return Utils.GetClutchPedal(vehicleBase);
		}

        public void SetClutchPedal(float value)
        {
            int int_val = Utils.Float2ODBII(value, 10000f);
            vehicleBase.data.Set(Channel.Input, ClutchInput, int_val);
        }

        public bool IsBraking()
		{
			// Reads the slot chosen by SetBrakeBusChannel, which is BrakeInput unless changed, and
			// counts as braking only above 0.1.
			return Utils.ODBII2Float(GetData(Channel.Input, brakeDataChannel), 10000f) > 0.1f;
		}

		public int RetarderPosition()
		{
			return GetData(Channel.Input, RetarderInput);
		}

		public bool IsTrailerBrake()
		{
			return trailerBrake > 0.0f;
		}

		public bool IsHiddenBrake()
		{
			return hiddenBrake > 0.0f;
		}

		public void SetTrailerBrake(float brake)
		{
			trailerBrake = brake;
		}

		public void SetHiddenBrake(float hiddenBrake)
		{
			this.hiddenBrake = hiddenBrake;
		}

		public float Steer()
		{
			return Utils.ODBII2Float(GetData(Channel.Input, SteerInput), 10000f);
		}

		protected int GetData(int idChannel, int idValue)
		{
			return vehicleBase.data.Get(idChannel, idValue);
		}

		VehicleBase vehicleBase;
        private int brakeDataChannel = BrakeInput;

        public void SetVehiclePhysics(VehicleBase v)
		{
			vehicleBase = v;
		}

        public float FrontBrake()
        {
            return 0f;
        }

        public float RearBrake()
        {
            return 0f;
        }

        public void SetBrakeBusChannel(int channel)
        {
            brakeDataChannel = channel;
        }
	}
}
