using UnityEngine;

/// <summary>
/// Wiper manager over the vehicle's animator: the animator of the vehicle's
/// <see cref="VehicleWipersDescriptor"/> gets its "Wipers" layer on and its "Animate" bool set
/// while the wipers run, at a speed that follows the switch position.
/// </summary>
#pragma warning disable 618
public class VehicleWiperManagerAnimation : VehicleWiperManager
#pragma warning restore 618
{
    /// <summary>
    /// Wiper intensities of the windshield shader for the forward (max) and the reverse (min)
    /// sweep, from 0 to 1; the windshield debug window tunes them and writes them to the glass.
    /// </summary>
    public float _wiperMaxIntensity = 1f;
    public float _wiperMinIntensity;

    /// <summary>
    /// Seconds the wipers rest at the stop position, tuned from the windshield debug window.
    /// </summary>
    public float timeSleepStop;

    protected override Animator FindWiperAnimator()
    {
        var descriptor = vehicleService.MainVehicle.GetComponentInVehicle<VehicleWipersDescriptor>();
        Animator animator = descriptor != null ? descriptor.WiperAnimator : null;
        animator.InitAnimatorWithoutWarnings();
        return animator;
    }

    protected override void PlayAnimator(int status)
    {
        if (wiperAnimator == null)
            return;
        int layer = wiperAnimator.GetLayerIndex(AnimatorUtils.WIPERS_ANIMATOR_LAYER);
        if (layer >= 0)
            wiperAnimator.SetLayerWeight(layer, 1f);
        wiperAnimator.SetBool(AnimatorUtils.WIPERS_ANIMATOR_BOOL, true);
        wiperAnimator.speed = status;
    }

    protected override void StopAnimator()
    {
        if (wiperAnimator == null)
            return;
        // The wipers finish their sweep at normal speed and stay down; the layer stays on.
        wiperAnimator.SetBool(AnimatorUtils.WIPERS_ANIMATOR_BOOL, false);
        wiperAnimator.speed = 1f;
    }
}
