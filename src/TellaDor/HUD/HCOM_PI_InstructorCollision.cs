/*
 * Runs an instructor's enable and disable collision toggles. Each time it is shown, it hooks both
 * physics buttons and the network error event and selects Disable. A click records the clicked
 * selectable and switches its toggle on. A NETPHYSICS network error after a click switches on the
 * opposite toggle. OnDisable removes the button and network hooks. The availability flag comes
 * from a configuration key.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using Zenject;
using UnityEngine.UI;
using Rewired;

namespace TellaDor.HUD
{
    public class HCOM_PI_InstructorCollision : InstructorHComponent
    {
        [Inject] private INetworkMessageService networkMessageService;
        
        [Inject] IConfiguration _configuration;
               
        private HDES_PI_InstructorCollision instCollisionDescriptor;

        /// <summary>
        /// The last clicked button, used to choose the state to restore after a physics network
        /// error; it is not cleared when the panel is shown again.
        /// </summary>
        private Selectable currentSelectable;

        
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
                       

            // Subscriptions are added on every show, and OnDisable removes one of each.
            instCollisionDescriptor.EnableButton.GetComponent<HCOM_PI_PhysicsButton>().OnClickPISelectable += OnClickPISelectable;
            instCollisionDescriptor.DisableButton.GetComponent<HCOM_PI_PhysicsButton>().OnClickPISelectable += OnClickPISelectable;

            networkMessageService.onNetError += OnNetError;
            instCollisionDescriptor.DisableButton.GetComponent<Toggle>().isOn = true;
            
        }
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            this.instCollisionDescriptor = (HDES_PI_InstructorCollision)descriptor;
            
        }

        private void OnDisable()
        {
            instCollisionDescriptor.EnableButton.GetComponent<HCOM_PI_PhysicsButton>().OnClickPISelectable -= OnClickPISelectable;
            instCollisionDescriptor.DisableButton.GetComponent<HCOM_PI_PhysicsButton>().OnClickPISelectable -= OnClickPISelectable;

            if (!ObjectUtil.IsNull(networkMessageService))
            {
                networkMessageService.onNetError -= OnNetError;
            }
        }

        private void OnNetError(NetError obj)
        {
            if(obj == NetError.NETPHYSICS && !ObjectUtil.IsNull(currentSelectable))
            {
                RestorePreviousState();
            }
        }

        private void RestorePreviousState()
        {
            // If the last click was Enable, Disable is switched back on; any other recorded click
            // switches Enable on.
            if(currentSelectable == instCollisionDescriptor.EnableButton)
            {
                instCollisionDescriptor.DisableButton.GetComponent<Toggle>().isOn = true;
            }
            else
            {
                instCollisionDescriptor.EnableButton.GetComponent<Toggle>().isOn = true;
            }
        }

        private void OnClickPISelectable(Selectable obj)
        {
            if(obj != null)
            {
                currentSelectable = obj;
                // The Unity object's bool conversion checks that the selectable has a live Toggle
                // before setting it.
                if (obj.GetComponent<Toggle>())
                {
                    obj.GetComponent<Toggle>().isOn = true;
                }
            }
        }

        protected override void CheckCategoryAvailability()
        {
            // TryGetValue writes the configured flag straight into the inherited Available field.
            _configuration.TryGetValue("Product_Instructor_Collisions_Available", out base.Available);
        }
    }
}
