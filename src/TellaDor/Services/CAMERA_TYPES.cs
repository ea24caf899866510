/*
 * Camera categories, from EXTERNAL_CAMERA at zero up to CINEMATIC_CAMERA at five.
 */
namespace TellaDor.Services {
    public enum CAMERA_TYPES {
        EXTERNAL_CAMERA,
        SCENERY_CAMERA,
        TRAFFIC_CAMERA,
        DRIVING_CAMERA,
        FREE_CAMERA,
        CINEMATIC_CAMERA
    }
}
