using TellaDor.Services.AWSCamera;

namespace TellaDor.Services
{
    /// <summary>
    /// The camera state that a pivot kind puts the view in. Head-out views are seen from the
    /// driver's seat, so they count as driving.
    /// </summary>
    public static class PivotTypeExtensions
    {
        public static TCameraState Convert(this PIVOT_TYPE type)
        {
            switch (type)
            {
                case PIVOT_TYPE.SCENE: return TCameraState.SCENE;
                case PIVOT_TYPE.TRAFFIC: return TCameraState.TRAFFIC;
                case PIVOT_TYPE.EXTERNAL: return TCameraState.EXTERNAL;
                case PIVOT_TYPE.PASSENGER: return TCameraState.PASSENGER;
                default: return TCameraState.DRIVING;
            }
        }
    }
}
