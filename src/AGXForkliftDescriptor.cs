/*
 * Holds the mast and mast hydraulics animators for a forklift.
 */
using UnityEngine;

public class AGXForkliftDescriptor : BaseVehicleDescriptor
{
    public Animator MastAnimatorController;
    public Animator MastHydraulicsAnimatorController;
}
