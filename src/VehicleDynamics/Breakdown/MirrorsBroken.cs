/*
 * Mirror faults switch off the rearviews on one side through an injected rearview service and
 * switch them back on at repair. The abstract base only holds the service. The left and right
 * subclasses differ only in the side they switch and in their id and locution.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using UnityEngine;
    using TellaDor.Services;
    using Zenject;

    /// <summary>
    /// Holds the Zenject-injected rearview service, which must be injected before Break or Repair
    /// runs.
    /// </summary>
    public abstract class MirrorBroken : Breakdown
    {
        [Inject]
        protected IRearviewService rearviewService;
    }

    [Serializable]
    public class LeftMirrorsBroken : MirrorBroken
    {
        public override Id Id => Id.LeftMirrorBroken;

        public override string Locution => "Locution_1442";

        public override void Repair()
        {
            
            rearviewService.SwitchLeftRearviews(true);
            base.Repair();
        }

        public override void Break()
        {
            
            // The rearviews are switched off before base.Break runs.
            rearviewService.SwitchLeftRearviews(false);

            base.Break();
        }
    }

    [Serializable]
    public class RightMirrorsBroken : MirrorBroken
    {
        public override Id Id => Id.RightMirrorBroken;

        public override string Locution => "Locution_1441";

        public override void Repair()
        {
            rearviewService.SwitchRightRearviews(true);
            base.Repair();
        }

        public override void Break()
        {
            rearviewService.SwitchRightRearviews(false);
            base.Break();
        }

    }
}
