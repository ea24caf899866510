/*
 * Holds the track animators and lengths. Validation requires both lengths to be positive and any
 * assigned animator to have a controller.
 */
using UnityEngine;

[DisallowMultipleComponent]
public class TracksDescriptor : BaseVehicleDescriptor
{
    public float trackLength = 18.3f;
    public float moveClipLength = 3.33f;
    public float trackAnimationMultiplier = 1;
    [NotNull]
    public Animator leftTrack;
    [NotNull]
    public Animator rightTrack;

    public override bool ValidateDescriptor()
    {
        // Cleared so each failure message is Title() plus one reason, not appended to an earlier
        // run's text.
        ValidateMsg = string.Empty;

        // A zero or negative value fails. For example, trackLength 0 is reported before
        // moveClipLength is checked.
        if (trackLength <= 0)
        {
            ValidateMsg += Title();
            ValidateMsg += "trackLength must be greater than zero";
            return false;
        }

        if (moveClipLength <= 0)
        {
            ValidateMsg += Title();
            ValidateMsg += "moveClipLength must be greater than zero";
            return false;
        }

        // A null animator is skipped here, so only an assigned animator without a controller
        // fails.
        if (leftTrack != null)
        {
            if (leftTrack.runtimeAnimatorController == null)
            {
                ValidateMsg += Title();
                ValidateMsg += "controller is null in left track animator";
                return false;
            }
        }

        if (rightTrack != null)
        {
            if (rightTrack.runtimeAnimatorController == null)
            {
                ValidateMsg += Title();
                ValidateMsg += "Controller is null in right track animator";
                return false;
            }
        }
        return base.ValidateDescriptor();
    }
}
