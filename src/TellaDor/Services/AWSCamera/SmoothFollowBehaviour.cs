/*
 * Keeps a camera at a set distance behind and height above the target in its behaviour data. Every
 * late update it eases its yaw and height toward the target's and looks at the target.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
	[ActionCategory("JALTALOR Camera Behaviours")]
	public class SmoothFollowBehaviour : BaseCameraBehaviourAction
	{
		GameObject cachedObject;
		Transform myTransform;
		GameObject cachedTarget;
		Transform targetTransform;
		SmoothFollowCameraBehaviourData sfData;
		
		public override void OnPreprocess()
		{
			base.OnPreprocess();
			// Without this flag, PlayMaker does not call OnLateUpdate for this action.
			Fsm.HandleLateUpdate = true;
		}
		
		public override void OnEnter()
		{
			base.OnEnter();
			object cameraBehaviourDataValue = cameraBehaviourData.Value;

			sfData = (SmoothFollowCameraBehaviourData)cameraBehaviourDataValue;
			cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
			myTransform = cachedObject.transform;
			cachedTarget = sfData.Target;
			targetTransform = cachedTarget.transform;
			// The starting offset runs along world z, not along the target's facing; later late
			// updates ease the yaw toward the target's.
			myTransform.position = targetTransform.position + new Vector3(0,sfData.Height,-sfData.Distance);
		}

		public override void OnLateUpdate()
		{
			if (ObjectUtil.IsNull(myTransform) || ObjectUtil.IsNull(targetTransform)) return;
			
			// The camera snaps onto the target when it falls too far behind; with Distance 6, the
			// threshold is 26 units.
			if (Mathf.Abs(Vector3.Distance(myTransform.position, targetTransform.position)) > Mathf.Abs(sfData.Distance) + 20f)
			{
				myTransform.position = targetTransform.position + new Vector3(0, sfData.Height, 0);
				myTransform.rotation = targetTransform.rotation;
			}

			float wantedRotationAngle = targetTransform.eulerAngles.y;
			float wantedHeight =  targetTransform.position.y + sfData.Height;
			
			var currentRotationAngle = myTransform.eulerAngles.y;
			var currentHeight = myTransform.position.y;

			currentRotationAngle = Mathf.LerpAngle(currentRotationAngle, wantedRotationAngle, sfData.RotationDamping * Time.deltaTime);
			currentHeight = Mathf.Lerp(currentHeight, wantedHeight, sfData.HeightDamping * Time.deltaTime);
			var currentRotation = Quaternion.Euler(0, currentRotationAngle, 0);
			
			myTransform.position = targetTransform.position;
			// Distance is taken back along the eased yaw only, so the target's pitch has no effect
			// on the offset.
			myTransform.position -= currentRotation * Vector3.forward * sfData.Distance;

			// The eased height replaces y after the horizontal placement.
			myTransform.position = new Vector3(myTransform.position.x, currentHeight, myTransform.position.z);
			
			myTransform.LookAt(targetTransform);
		}
	
	}
}
