/*
 * Adds nothing to the base camera behaviour action except its listed category.
 */
using HutongGames.PlayMaker;

namespace TellaDor.Services.AWSCamera
{
	[ActionCategory("JALTALOR Camera Behaviours")]
	public class VRCameraBehaviourAction : BaseCameraBehaviourAction
	{
	}
}
