namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Places the user vehicle's cabin interior (mirrors) to match the camera, the vehicle and the
    /// circulation direction.
    /// </summary>
    public interface IVehicleInteriorManager
    {
    }
}
