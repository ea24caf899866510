/*
 * Routes a motor grader's control axes and buttons to the grader component, and sends the lift
 * axis to a separate ripper component that Init fetches along with the engine. Each frame the
 * blocking button is copied to InputsBlocked first, so the grader learns of the block even when
 * nothing else is sent. While inputs are blocked or the engine is not working, no new inputs are
 * written that frame.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
	public class MotograderMainControlsInput : VehicleComponentInput<IMotograder>
	{
		private IRipper ripperComponent;
		private IEngine _engine;

		[ActionIdProperty(typeof(RewiredActions))]
		public int ArticulationId = 540;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int ArticulationAutoCenterId = 549;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int FrontWheelsLeanId = 541;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int LeftLiftCylinder = 543;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int RightLiftCylinder = 544;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int DrawbarShift = 545;

		[ActionIdProperty(typeof(RewiredActions))]
		public int CircleRotation = 546;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int MoldboardTip = 547;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int MoldboardSideShift = 548;
		
		[ActionIdProperty(typeof(RewiredActions))]
		public int RipperLift = 292;

		[ActionIdProperty(typeof(RewiredActions))]
		public int blockingInputsId = 539;

		public override void Update()
		{
			var blockInputs = inputService.GetButton(blockingInputsId);
			
			component.InputsBlocked = blockInputs;
				
			// Either condition ends the frame early and skips every setter below, and Init must
			// have run so that _engine is set.
			if(blockInputs || !_engine.IsWorking()){
				return;
			}
			
			// All inputs are read before any is applied, and each axis goes to its own setter
			// unscaled; the articulation auto-centre input is a held-button flag.
			var articulation = inputService.GetAxis(ArticulationId);
			var frontWheelsLean = inputService.GetAxis(FrontWheelsLeanId);
			var articulationAutoCenter = inputService.GetButton(ArticulationAutoCenterId);
			var leftLiftCylinder = inputService.GetAxis(LeftLiftCylinder);
			var rightLiftCylinder = inputService.GetAxis(RightLiftCylinder);
			var drawbarShift = inputService.GetAxis(DrawbarShift);
			var circleRotation = inputService.GetAxis(CircleRotation);
			var moldboardTip = inputService.GetAxis(MoldboardTip);
			var moldboardSideShift = inputService.GetAxis(MoldboardSideShift);
			var ripperLift = inputService.GetAxis(RipperLift);

			component.SetArticulationInput(articulation);
			component.SetFrontWheelsLeanInput(frontWheelsLean);
			component.SetArticulationAutoCenterInput(articulationAutoCenter);
			component.SetLeftLiftCylinderInput(leftLiftCylinder);
			component.SetRightLiftCylinderInput(rightLiftCylinder);
			component.SetDrawbarShiftInput(drawbarShift);
			component.SetCircleRotationInput(circleRotation);
			component.SetMoldboardTipInput(moldboardTip);
			component.SetMoldboardSideShiftInput(moldboardSideShift);
			ripperComponent.SetLiftInput(ripperLift);
		}

		public override void Init(IVehicle v, IInputService inputService)
		{
			base.Init(v, inputService);
			// Both lookups happen after base.Init, which fetches the grader component itself.
			ripperComponent = v.GetInteriorComponent<IRipper>();
			_engine = v.GetInteriorComponent<IEngine>();
		}
	}
}
