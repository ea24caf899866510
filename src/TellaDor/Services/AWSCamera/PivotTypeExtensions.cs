/*
 * Maps a pivot type to the camera state with the same name, except HEAD_OUT, which becomes
 * CINEMATIC.
 */
namespace TellaDor.Services.AWSCamera
{
	public static class PivotTypeExtensions
	{
		public static TCameraState Convert(this PIVOT_TYPE pivot)
		{
			// Any pivot type not named in the switch keeps this DRIVING default.
			TCameraState result = TCameraState.DRIVING;
			switch (pivot) 
			{
			case PIVOT_TYPE.HEAD_OUT:
				result = TCameraState.CINEMATIC;
				break;	
			case PIVOT_TYPE.DRIVING:
				result = TCameraState.DRIVING;
				break;
			case PIVOT_TYPE.EXTERNAL:
				result = TCameraState.EXTERNAL;
				break;
			case PIVOT_TYPE.SCENE:
				result = TCameraState.SCENE;
				break;
			case PIVOT_TYPE.TRAFFIC:
				result = TCameraState.TRAFFIC;
				break;
			case PIVOT_TYPE.PASSENGER:
				result = TCameraState.PASSENGER;
				break;
			}
			return result;
		}
	}
}
