/*
 * Instructor component with no behavior of its own: showing and initialization only call the base
 * implementations.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HCOM_PI_GeneralCategory : InstructorHComponent
    {
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
        }
    }
}
