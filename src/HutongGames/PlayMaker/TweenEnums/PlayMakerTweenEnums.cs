/*
 * Option sets for tween actions: loop style, tween direction, and the ways position, generic
 * value, scale and rotation targets can be specified. Position, scale and rotation options each
 * include a current-value choice and a choice taken from another game object.
 */
namespace HutongGames.PlayMaker.TweenEnums
{

	public enum LoopType
	{
		None,
		Loop,
		PingPong,
	}
	
	public enum TweenDirection
	{
		To,
		From,
	}
	
	public enum PositionOptions
	{
		CurrentPosition,
		WorldPosition,
		LocalPosition,
		
		WorldOffset,
		LocalOffset,
		
		TargetGameObject
	}

	public enum TargetValueOptions
	{
		CurrentValue,
		Offset,
		Value,
	}

	public enum ScaleOptions
	{
		CurrentScale,
		LocalScale,
		
		MultiplyScale,
		AddToScale,
		
		MatchGameObject,
	}

	public enum RotationOptions
	{
		CurrentRotation,
		WorldRotation,
		LocalRotation,

		WorldOffsetRotation,
		LocalOffsetRotation,

		MatchGameObjectRotation
	}

	public enum RotationInterpolation
	{
		Spherical,
		Linear,
	}
}
