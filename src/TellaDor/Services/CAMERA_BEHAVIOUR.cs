/*
 * Camera behaviours numbered from PARENT at 1, which makes BLOCK_TRANSFORM 16. Zero, the default
 * value, has no named member.
 */
namespace TellaDor.Services {
    public enum CAMERA_BEHAVIOUR {
        PARENT = 1,
        SMOOTH_FOLLOW,
        ORBITAL,
        FREE,
        BEZIER,
        SECURITY_CAMERA,
        CLONE_TRANSFORM,
        SIM_DRIVER,
        PARENT_FOLLOW,
        BUCKET_FOLLOW,
        SIM_DRIVER_DETACHED,
        FORK_FOLLOW,
        VR,
        ROTATING_SEAT,
        HEAD_OUT,
        BLOCK_TRANSFORM
    }
}
