/*
 * Converts joystick axes into discrete -1, 0 or +1 commands for the left and right tracks. Each
 * frame first passes the block-sticks button to the tracks, with this input as the source. It then
 * uses either one joystick with forward and sideways axes or two joysticks with one axis per
 * track, as jostickMode selects.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	[System.Serializable]
	public class TracksInput : VehicleComponentInput<ITracks>
	{
		public enum JostickMode
		{
			Single,
			Double
		}

		[ActionIdProperty(typeof(RewiredActions))]
		public int leftTrackInputId = 255;

		[ActionIdProperty(typeof(RewiredActions))]
		public int rightTrackInputId = 256;

		[ActionIdProperty(typeof(RewiredActions))]
		public int forwardsTrackInputId = 290;

		[ActionIdProperty(typeof(RewiredActions))]
		public int sidewaysTrackInputId = 291;

		[ActionIdProperty(typeof(RewiredActions))]
		public int BlockSticksInputId = 501;

		[SerializeField] private JostickMode jostickMode = JostickMode.Double;
		 
		public override void Update()
		{
			var blocked = inputService.GetButton(BlockSticksInputId);
			component.SetBlocked(this, blocked);
			
			if(jostickMode == JostickMode.Single)
				GetInputInSingleJostick();
			else
				GetInputInDoubleJostick();
		}

		private void GetInputInSingleJostick()
		{
			float inputForwards = inputService.GetAxis(forwardsTrackInputId);
			float inputSideways = inputService.GetAxis(sidewaysTrackInputId);

			int inputStepForwards = step(inputForwards, -0.5f, 0.5f);
			// The single stick needs more than half deflection to count, while the double sticks
			// use a 0.1 dead zone.
			int inputStepSideways = step(inputSideways, -0.5f, 0.5f);

			int l = 0;
			int r = 0;

			// Forward or backward with a side input stops one track and drives the other. With no
			// forward step, a side input spins the tracks in opposite directions, and a centred
			// stick leaves both at 0. For example, forward 0.8 and sideways -0.7 give steps +1 and
			// -1, so l = 0 and r = 1.
			if (inputStepForwards > 0)
			{
				//forwards
				if (inputStepSideways > 0)
				{
					// but turning right
					l = 1;
					r = 0;
				}
				else if (inputStepSideways < 0)
				{
					//or left
					l = 0;
					r = 1;
				}
				else
				{
					// or just forward
					l = 1;
					r = 1;
				}
			}
			else if (inputStepForwards < 0)
			{
				//backward
				if (inputStepSideways > 0)
				{
					// but turning right
					l = 0;
					r = -1;
				}
				else if (inputStepSideways < 0)
				{
					//or left
					l = -1;
					r = 0;
				}
				else
				{
					//or just backwards
					l = -1;
					r = -1;
				}
			}
			else
			{
				//not forwards
				if (inputStepSideways > 0)
				{
					//but turning right on its spot
					l = 1;
					r = -1;
				}
				else if (inputStepSideways < 0)
				{
					//or left
					l = -1;
					r = 1;
				}
			}

			component.SetLeftTrackInput(l);
			component.SetRightTrackInput(r);
		}

		private void GetInputInDoubleJostick()
		{
			float inputLeft = inputService.GetAxis(leftTrackInputId);
			float inputRight = inputService.GetAxis(rightTrackInputId);

			int inputStepLeft = step(inputLeft, -0.1f, 0.1f);
			int inputStepRight = step(inputRight, -0.1f, 0.1f);

			component.SetLeftTrackInput(inputStepLeft);
			component.SetRightTrackInput(inputStepRight);
		}

		/// <summary>
		/// Both thresholds are exclusive, so a value exactly at 0.5 maps to 0.
		/// </summary>
		private int step(float value, float minThreshold, float maxThreshold)
		{
			if (value > maxThreshold)
				return 1;
			if (value < minThreshold)
				return -1;

			return 0;
		}
	}
}
