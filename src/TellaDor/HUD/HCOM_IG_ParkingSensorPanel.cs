/*
 * Drives the parking sensor HUD panel from the main vehicle's perception controller. PostInject
 * registers for vehicle readiness and requests the sprite atlas. Once the vehicle is ready, a
 * vehicle without parking sensors destroys the panel; otherwise the activation event sets the
 * activated flag. Update calls ShowComponent every frame, which swaps the left and right icons by
 * the distance comparer and writes the distance. It slides the panel in on the first active frame
 * and out on the first inactive one, with isDeactived recording which way it last slid.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.U2D;
using VehicleDynamics;
using Perception;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_ParkingSensorPanel : AbstractHComponent
    {
        protected HDES_IG_ParkingSensorPanel parkingSensorDescriptor;
        private SpriteAtlas atlas;
        /// <summary>
        /// Set only by the perception controller's activation event.
        /// </summary>
        private bool activated;
        /// <summary>
        /// True while the panel is slid out. Start sets it so that the first activation plays the
        /// slide-in.
        /// </summary>
        private bool isDeactived;
        private IVehicleService vehicleService;
        private IVehiclePerceptionController vehiclePerception;
        [Inject]
        public void PostInject(IVehicleService _vehicleService)
        {
            vehicleService = _vehicleService;
            vehicleService.SubscribeVehicleReady(onServiceReady);
            atlas = _guiService.GetSpriteAtlas("HUD_IG_Atlas.spriteatlas", HandleOnAtlasReady);
        }

        private void onServiceReady()
        {

            // Without a perception controller the panel never subscribes, so activated stays false
            // and the panel never appears.
            if (vehicleService.MainVehicle.PerceptionController == null)
                return;
            
            vehiclePerception = vehicleService.MainVehicle.PerceptionController;
            if (!vehiclePerception.IsParkingSensorEnabled)
            {
                // Hiding first takes the panel off screen right away, since Destroy completes only
                // at the end of the frame.
                gameObject.SetActive(false);
                GameObject.Destroy(gameObject);
                return;
            }
            vehiclePerception.OnParkingSensorActivated += OnParkingSensorActivate;
        }

        private void Start()
        {

            activated = false;
            isDeactived = true;
        }

        private void Update()
        {
            ShowComponent(null);
        }

        public override void ShowComponent(object screenData)
        {
            // The descriptor is assigned in InitializeComponent, and Update can run before that.
            if (ObjectUtil.IsNull(parkingSensorDescriptor))
                return;

            if (activated)
            {
                if (vehiclePerception.IsEntityInParkingSensor)
                {
                    // A comparer of -1 lights only the left icon, 0 lights both and 1 lights only
                    // the right; any other value turns both off.
                    switch (vehiclePerception.ParkingSensorDistanceComparer)
                    {
                        case -1:
                            parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOn");
                            parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                            break;
                        case 0:
                            parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOn");
                            parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOn");
                            break;
                        case 1:
                            parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                            parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOn");
                            break;
                        default:
                            parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                            parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                            break;
                    }
                    SetDistanceInMeters(vehiclePerception.DistanceDetectedInParkingSensor);
                }
                else
                {
                    parkingSensorDescriptor.LeftSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                    parkingSensorDescriptor.RightSensorImage.sprite = atlas.GetSprite("IG_IconParkingSensorOff");
                    // A negative distance is rendered as "-.-" by SetDistanceInMeters.
                    SetDistanceInMeters(-1);
                }
                // The slide-in plays only on the frame the panel turns on; clearing the flag
                // leaves later frames updating only icons and text.
                ShowPanel(isDeactived);
                isDeactived = false;
            }
            else if(!isDeactived)
            {
                HideComponent();
            }
        }

        private void ShowPanel(bool activateAnim)
        {
            if (activateAnim == true)
            {
                Animation headerAnimation = parkingSensorDescriptor.ParkingSensorHeader.gameObject.GetComponent<Animation>();
                Animation bodyAnimation = parkingSensorDescriptor.ParkingSensorBody.gameObject.GetComponent<Animation>();
                (headerAnimation)["sliding_parkingSensor"].time = headerAnimation["sliding_parkingSensor"].length;
                (bodyAnimation)["slidingBody_parkingSensor"].time = bodyAnimation["slidingBody_parkingSensor"].length;
                (headerAnimation)["sliding_parkingSensor"].speed = 1f;
                (bodyAnimation)["slidingBody_parkingSensor"].speed = 1f;
                headerAnimation.Play();
                bodyAnimation.Play();
            }
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            parkingSensorDescriptor = (HDES_IG_ParkingSensorPanel)descriptor;
        }

        /// <summary>
        /// Plays the same two clips as ShowPanel, but with speed -1 from their end, so the slide
        /// runs backwards.
        /// </summary>
        public override void HideComponent()
        {
            Animation animation = parkingSensorDescriptor.ParkingSensorHeader.gameObject.GetComponent<Animation>();
            Animation bodyAnimation = parkingSensorDescriptor.ParkingSensorBody.gameObject.GetComponent<Animation>();
            (animation)["sliding_parkingSensor"].time = animation["sliding_parkingSensor"].length;
            (bodyAnimation)["slidingBody_parkingSensor"].time = bodyAnimation["slidingBody_parkingSensor"].length;
            (animation)["sliding_parkingSensor"].speed = -1f;
            (bodyAnimation)["slidingBody_parkingSensor"].speed = -1f;
            animation.Play();
            bodyAnimation.Play();
            isDeactived = true;
        }

        /// <summary>
        /// vehiclePerception is still null when the vehicle never became ready or had no
        /// controller.
        /// </summary>
        void OnDisable()
        {
            if(vehiclePerception != null)
                vehiclePerception.OnParkingSensorActivated -= OnParkingSensorActivate;
        }

        private void SetDistanceInMeters(float distance)
        {
            // Invariant culture keeps a period separator in every locale. For example, 1.26
            // becomes "1.3". The mspace tag gives characters a fixed advance so the readout does
            // not shift as digits change.
            var distanceString = distance >= 0 ? distance.ToString("0.0", CultureInfo.InvariantCulture) : "-.-";
            parkingSensorDescriptor.ParkingSensorText.text = "<mspace=0.3em>" + distanceString + "</mspace>";
        }

        private void OnParkingSensorActivate(bool activate)
        {
            activated = activate;
        }

        /// <summary>
        /// The atlas passed to the callback replaces the value returned by GetSpriteAtlas in
        /// PostInject.
        /// </summary>
        private void HandleOnAtlasReady(Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
            ShowComponent();
            base.ShowComponent();
        }
    }
}
