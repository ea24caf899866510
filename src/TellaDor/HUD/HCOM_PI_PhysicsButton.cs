using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Instructor button that turns the student's collisions on or off (<see cref="HDES_PI_PhysicsButton.activatePhysics"/>).
    /// A left click reports its selectable through OnClickPISelectable, and the chosen state is kept
    /// in <see cref="PhysicsActivated"/> until another physics button is chosen.
    /// </summary>
    public class HCOM_PI_PhysicsButton : AbstractHComponent, IPointerClickHandler
    {
        public event Action<Selectable> OnClickPISelectable;

        /// <summary>
        /// Physics state chosen by the last click on any physics button; null before the first.
        /// </summary>
        public static bool? PhysicsActivated { get; private set; }

        private HDES_PI_PhysicsButton _physicsButtonDescriptor;

        public bool ActivatePhysics => _physicsButtonDescriptor == null || _physicsButtonDescriptor.activatePhysics;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _physicsButtonDescriptor = descriptor as HDES_PI_PhysicsButton;
        }

        public override void ShowComponent(object screenData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            PhysicsActivated = ActivatePhysics;
            Debug.Log(string.Format("OnClick physics [{0}]", ActivatePhysics));
            OnClickPISelectable?.Invoke(GetComponent<Selectable>());
        }
    }
}
