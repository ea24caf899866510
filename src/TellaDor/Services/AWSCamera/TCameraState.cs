/*
 * Declares the camera pivot kinds and the behaviour targets in one namespace, and the camera
 * states in another.
 */
namespace TellaDor.Services.AWSCamera
{
    public enum PIVOT_TYPE
    {
        SCENE,
        DRIVING,
        TRAFFIC,
        EXTERNAL,
        HEAD_OUT,
        PASSENGER
    }

    public enum BEHAVIOUR_TARGET
    {
        VEHICLE,
        PIVOT_GAMEOBJECT,
    }
}

namespace TellaDor.Services
{
    public enum TCameraState
    {
        DRIVING,
        EXTERNAL,
        TRAFFIC,
        SCENE,
        CINEMATIC,
        PASSENGER,
        /// <summary>
        /// END comes last, so its value 6 equals the number of real states before it, DRIVING (0)
        /// through PASSENGER (5).
        /// </summary>
        END
    }
}
