/*
 * Drives a HUD panel that describes exercise parameters while the user picks them from a menu.
 * Four event-hub messages feed it. A category change swaps the category image. A control-button
 * hint fills the title, description and sprites and hides every icon row. A chosen value updates
 * the texts, big picture and mini icon and then stores the value, while a refresh only stores it.
 * Storing writes the value into its slot on the HDES_ExerciseParameters descriptor, hides the icon
 * groups of the other categories, fades in its own group and refills the description rows from the
 * stored scenario or vehicle. Both sprite atlases arrive through callbacks; a big picture
 * requested before both exist is parked and redrawn when they arrive.
 */
namespace TellaDor.HUD
{
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;
	using ZMS;
	using Zenject;
	using Configuration;
	using Services;
	using UnityEngine.U2D;

	/// <summary>
	/// Chosen values live in slots of the descriptor cast in InitializeComponent, and
	/// GetCurrentParam, LoadCurrentIcon and the Show methods read them back from there. This class
	/// itself keeps only visibility flags, the two atlases, one parked value and the localized
	/// vehicle title.
	/// </summary>
	public class HCOM_ExerciseParameters : AbstractHComponent
	{
		/// <summary>
		/// Atlas for the big vehicle pictures, assigned from the GetSpriteAtlas return value and
		/// again in HandleOnAtlasReady. LoadCurrentIcon needs it, together with commonAtlas, before
		/// it draws any picture.
		/// </summary>
		private SpriteAtlas vehiclesAtlas;
		/// <summary>
		/// Atlas for category icons, mini icons, backgrounds and the _icon2 row sprites, assigned
		/// in PostInject and again in OnSceneAtlasReady. Every lookup into it is preceded by a null
		/// check, so sprites are simply not updated while it is missing.
		/// </summary>
		private SpriteAtlas commonAtlas;

		/// <summary>
		/// Set only in the vehicleType case of SaveCurrentsParameters from the vehicle database.
		/// Each flag gates one charge-position row in ShowVehicleIcon2, and any of the three being
		/// true also shows the shared ChargePositionInVehicle image.
		/// </summary>
		private bool longitudinalPositionVisible = false;
		private bool verticalPositionVisible = false;
		private bool lateralPositionVisible = false;

		/// <summary>
		/// chargeViscosityVisible gates the viscosity row and whether that row takes layout space.
		/// chargeTypeVisible gates both the charge type and the charge level rows and is true only
		/// when the vehicle allows a load type and the exercise has load parameters.
		/// </summary>
		private bool chargeViscosityVisible = false;
		private bool chargeTypeVisible = false;

		/// <summary>
		/// Read from the vehicle database on each stored vehicleType. ShowAdvancedVehicleIcon2
		/// fades a row in only when its flag, its stored value and the common atlas are all
		/// present.
		/// </summary>
		private bool blindSpotVisible = false;
		private bool cruiseSpeedVisible = false;
		private bool parkingSensorVisible = false;
		private bool brakeAssistantVisible = false;

		/// <summary>
		/// absVisible, asrVisible, espVisible and limiterSpeed feed ShowAdvancedVehicleIcon2.
		/// transmissionTypeVisible feeds ShowVehicleIcon2, and snowThickness gates the snow row in
		/// ShowAmbientIcon2. All start false, so these rows stay hidden until a vehicleType is
		/// stored.
		/// </summary>
		private bool absVisible = false;
		private bool asrVisible = false;
		private bool espVisible = false;
		private bool transmissionTypeVisible = false;
		private bool limiterSpeed = false;
		private bool snowThickness = false;

		/// <summary>
		/// hasChainsAvailable is true when the stored weather type's AllowsChains is "1" and gates
		/// the chains row. hasTraffic is true when the stored scenario's HasTraffic is "1" and
		/// gates the traffic row. A later scenario or weather type overwrites them.
		/// </summary>
		private bool hasChainsAvailable = false;
		private bool hasTraffic = false;

		/// <summary>
		/// True when the first product exercise's template has a parameter keyed WEIGHT_CHARGE. It
		/// is computed once in PostInject and ANDed into chargeTypeVisible on every vehicleType.
		/// </summary>
		private bool exerciseWithLoadParams = false;

		/// <summary>
		/// Value whose big picture was requested while an atlas was missing. Only one is kept, so a
		/// newer request overwrites it and only the latest picture is drawn once the atlases
		/// arrive.
		/// </summary>
		private ExerciseParamValue loadParamSprite;

		/// <summary>
		/// Zenject calls this after injection. It stores the hub, subscribes to the four message
		/// types, starts both atlas loads and reads the parameter databases. The subscribed flag
		/// blocks a second subscription while the first is active; OnDisable clears it.
		/// </summary>
		[Inject]
		private void PostInject (ZMS.IEventHUB eventHub, IConfiguration configuration)
		{
			// Assigned before the subscribed check, so the hub reference is refreshed even when
			// the existing subscriptions are kept.
			_eventHub = eventHub;

			if (subscribed) return;

			// ExerciseParam goes to OnParamChange, ExerciseParamValue to OnParamValueChange,
			// RefreshParamValues to OnParamValueRefresh, and ButtonDescriptionInfo to
			// OnControlButtonChange. The returned Subscription handles are kept so OnDisable can
			// remove exactly these handlers.
			paramValueSubscription = _eventHub.Subscribe<ExerciseParam> (OnParamChange);
			subsParamValueSubscription = _eventHub.Subscribe<ExerciseParamValue> (OnParamValueChange);
			paramOptionValueSubscription = _eventHub.Subscribe<RefreshParamValues>(OnParamValueRefresh);
			controlButtonsSubscription = _eventHub.Subscribe<ButtonDescriptionInfo> (OnControlButtonChange);

			subscribed = true;

			// GetSpriteAtlas both returns a value and takes a ready callback, and the rest of the
			// class treats the fields as possibly null until a callback assigns them. The vehicles
			// atlas reports to HandleOnAtlasReady and the common atlas to OnSceneAtlasReady.
			vehiclesAtlas = _guiService.GetSpriteAtlas("HUD_GP_Images_Atlas.spriteatlas", HandleOnAtlasReady);
			commonAtlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", OnSceneAtlasReady);

			// paramDB supplies the category icons that OnParamChange looks up by category Id.
			paramDB = configuration.OriginalSimParametersDB;
			// Reads only ProductExercises[0], looks up its template in ExerciseTemplatesDB and
			// tests its parameter keys with an exact, case-sensitive match against WEIGHT_CHARGE.
			// ToList builds a List so that List.Exists can run the test.
			exerciseWithLoadParams = configuration.ExerciseTemplatesDB[configuration.ProductExercises[0]].Parameters.ToList().Exists(x => x.key.Equals("WEIGHT_CHARGE"));
		}

		/// <summary>
		/// Keeps the descriptor after the base setup. Every event handler writes through it, so
		/// handlers expect this call to have run first. The cast throws InvalidCastException for a
		/// descriptor of any other type.
		/// </summary>
		public override void InitializeComponent (IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent (screen, descriptor);
			exerciseParametersDescriptor = (HDES_ExerciseParameters)descriptor;
		}

		/// <summary>
		/// Empty: everything the panel shows is set by the hub handlers, not by screenData.
		/// </summary>
		public override void ShowComponent (object screenData)
		{
		}

		/// <summary>
		/// Handles a hint for a control button rather than a parameter value. It shows the button's
		/// texts and sprites, clears the value rows and every category icon, and shows the data
		/// button with a label chosen from the title. OnParamValueChange undoes most of this when a
		/// value is chosen.
		/// </summary>
		private void OnControlButtonChange (ButtonDescriptionInfo info)
		{
			// The header is the localized title in upper case; ParamTitle keeps the localized
			// title's own case.
			exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get (info.Title).ToUpper ();
			exerciseParametersDescriptor.ParamTitle.text = Localization.Get (info.Title);
			exerciseParametersDescriptor.ParamDescription.text = Localization.Get (info.Description);

			// Each sprite name is used only when it is non-null and non-empty; otherwise the
			// previous sprite stays. The foot background is the exception and fades out when it
			// has no name. Without the common atlas, none of these sprites change.
			if (commonAtlas != null) {
				if (ObjectUtil.IsNotNull (info.MiniIcon) && !info.MiniIcon.Equals (string.Empty)) {
					exerciseParametersDescriptor.ParamMiniSprite.sprite = commonAtlas.GetSprite (info.MiniIcon);
					// CrossFadeAlpha takes the target alpha, the duration in seconds and whether
					// to ignore the time scale. Here the mini icon fades in over 1.8 s, slower
					// than the 0.4 s used for hiding.
					exerciseParametersDescriptor.ParamMiniSprite.CrossFadeAlpha (1f, 1.8f, false);
				}
				if (ObjectUtil.IsNotNull (info.HeadBackground) && !info.HeadBackground.Equals (string.Empty)) {
					exerciseParametersDescriptor.HeadBackground.sprite = commonAtlas.GetSprite (info.HeadBackground);
				}
				if (ObjectUtil.IsNotNull (info.TitleSeparator) && !info.TitleSeparator.Equals (string.Empty)) {
					exerciseParametersDescriptor.TitleSeparator.sprite = commonAtlas.GetSprite (info.TitleSeparator);
				}
				if (ObjectUtil.IsNotNull (info.FootBackground) && !info.FootBackground.Equals (string.Empty)) {
					// SpriteAtlas.GetSprite returns null for a name it does not contain. In that
					// case the footer fades out instead of showing an empty sprite.
					Sprite footBackGround = commonAtlas.GetSprite (info.FootBackground);
					if (ObjectUtil.IsNotNull(footBackGround))
					{
						exerciseParametersDescriptor.FootBackground.sprite = footBackGround;
						exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (1f, 0.4f, false);
					}
					else
					{
						exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (0f, 0.4f, false);
					}
				}
				else
				{
					// With no foot background name, the footer fades out so the one from an
					// earlier hint or value does not stay visible.
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (0f, 0.4f, false);
				}
				if (ObjectUtil.IsNotNull (info.Icon) && !info.Icon.Equals (string.Empty)) {
					exerciseParametersDescriptor.ParamSprite.sprite = commonAtlas.GetSprite (info.Icon);
				}
			}

			// The category image set by OnParamChange is hidden while a button hint is shown.
			exerciseParametersDescriptor.CategoryImage.CrossFadeAlpha (0f, 0.4f, false);

			// Deactivates the description rows, which OnParamValueChange reactivates.
			// DescriptionsRowText may be shorter than DescriptionsRowLabel, which is why it is
			// bound-checked separately.
			for (int i = 0; i < exerciseParametersDescriptor.DescriptionsRowLabel.Length; i++) {
				exerciseParametersDescriptor.DescriptionsRowLabel [i].gameObject.SetActive (false);
				if (i < exerciseParametersDescriptor.DescriptionsRowText.Length) {
					exerciseParametersDescriptor.DescriptionsRowText [i].gameObject.SetActive (false);
				}
			}

			// Fades out the icons of all six categories, so no chosen values are displayed
			// alongside a button hint.
			HideSceneCategoryImages ();
			HideVehicleCategoryImages ();
			HideAdvancedVehicleCategoryImages ();
			HideAmbientCategoryImages ();
			HideUserCategoryImages ();
			HidePickupVehicleCategoryImages ();

			// Only the exact title key menu_accept gets the menu_confirm label; any other title
			// gets menu_select_mode. Title is already passed to Localization above and is compared
			// here with Equals, so it is expected to be non-null.
			if (info.Title.Equals("menu_accept"))
			{
				exerciseParametersDescriptor.ParamDataButton.GetComponent<Text>().text = Localization.Get("menu_confirm");
			}
			else
			{
				exerciseParametersDescriptor.ParamDataButton.GetComponent<Text>().text = Localization.Get("menu_select_mode");
			}
			// The data button is shown only in hint mode; OnParamValueChange hides it again.
			exerciseParametersDescriptor.ParamDataButton.SetActive (true);
		}

		/// <summary>
		/// The Hide methods only fade images to alpha 0 over 0.4 s. They neither deactivate objects
		/// nor change layout, so the Show methods can fade the same images back in.
		/// </summary>
		private void HideAmbientCategoryImages ()
		{
			exerciseParametersDescriptor.DayTimeInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.WeatherInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.WindIntensityInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.WindDirectionInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);

			// Snow thickness is the only image in this group that is checked for null before
			// fading, so the code tolerates a descriptor without a snow image here.
			if (ObjectUtil.IsNotNull(exerciseParametersDescriptor.SnowThicknessInScene.parameterImage))
			{
				exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.CrossFadeAlpha(0f, 0.4f, false);
			}
		}

		/// <summary>
		/// The scene group has only the spawn point and session time images; no hide or show method
		/// touches the scenario slot's image.
		/// </summary>
		private void HideSceneCategoryImages ()
		{
			exerciseParametersDescriptor.TimeInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.SpawnPointInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
		}

		/// <summary>
		/// Includes ChargePositionInVehicle, the shared image that ShowVehicleIcon2 shows when any
		/// position flag is set. The image of VehicleInVehicle is not in any group.
		/// </summary>
		private void HideVehicleCategoryImages ()
		{
			exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
		}

		/// <summary>
		/// The eight rows that ShowAdvancedVehicleIcon2 redraws, each gated by its own flag from
		/// the last vehicleType.
		/// </summary>
		private void HideAdvancedVehicleCategoryImages ()
		{
			exerciseParametersDescriptor.AbsInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.AsrInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.EspInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
		}

		/// <summary>
		/// Chains and inclinometer, redrawn by ShowPickupVehicleIcon2.
		/// </summary>
		private void HidePickupVehicleCategoryImages ()
		{
			exerciseParametersDescriptor.ChainsInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
		}

		/// <summary>
		/// Breathalyzer and tiredness, redrawn by ShowUserCategoryImages.
		/// </summary>
		private void HideUserCategoryImages ()
		{
			exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			exerciseParametersDescriptor.TirednessInUser.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
		}

		/// <summary>
		/// Handles a category change. The category image takes the Icon of the paramDB category
		/// whose Id equals param.Category. It fades in even when the common atlas is missing, in
		/// which case it shows whatever sprite it already had.
		/// </summary>
		private void OnParamChange (ExerciseParam param)
		{
			// The category must exist in paramDB, otherwise Find returns null and the Icon access
			// throws. The sprite is only set once the common atlas is loaded.
			if (commonAtlas != null) {
				exerciseParametersDescriptor.CategoryImage.sprite = commonAtlas.GetSprite (paramDB.Categories.Find (x => x.Id.Equals (param.Category)).Icon);
			}
			exerciseParametersDescriptor.CategoryImage.CrossFadeAlpha (1f, 0.4f, false);
		}

		/// <summary>
		/// Handles a chosen value. It resolves a -1 value, switches the panel from hint mode to
		/// value mode, sets the texts, big picture and mini icon, and then stores the value.
		/// LoadCurrentIcon runs before SaveCurrentsParameters, so for chargeType the picture is
		/// drawn first and may then be redrawn with the tanker sprite during the store.
		/// </summary>
		private void OnParamValueChange (ExerciseParamValue paramValue)
		{
			// A Value of "-1" means: show what is already stored for this ID. GetCurrentParam
			// returns that slot's value, which replaces the message for the rest of the method. If
			// the slot is empty or the ID is unknown, the -1 message itself is used.
			if (paramValue.Value == "-1")
			{
				ExerciseParamValue currentParam = GetCurrentParam(paramValue.ID);
				if(currentParam != null)
					paramValue = currentParam;
			}

			// Leaving hint mode hides the data button that OnControlButtonChange showed.
			exerciseParametersDescriptor.ParamDataButton.SetActive (false);
			if (commonAtlas != null) {
				exerciseParametersDescriptor.HeadBackground.sprite = commonAtlas.GetSprite (paramValue.HeadBackground);
			}

			// Reactivates the rows that OnControlButtonChange deactivated when ObjectUtil reports
			// their current text as non-null. RefreshParameterInformation, called later through
			// SaveCurrentsParameters, then refills or clears those texts.
			foreach (Text label in exerciseParametersDescriptor.DescriptionsRowLabel)
			{
				if (ObjectUtil.IsNotNull (label.text)) {
					label.gameObject.SetActive (true);
				}
			}

			foreach (Text text in exerciseParametersDescriptor.DescriptionsRowText)
			{
				if (ObjectUtil.IsNotNull (text.text)) {
					text.gameObject.SetActive (true);
				}
			}


			exerciseParametersDescriptor.ParamTitle.text = Localization.Get (paramValue.Title);
			exerciseParametersDescriptor.ParamDescription.text = Localization.Get (paramValue.Description);
			// The product model and language feed the single special case below;
			// RefreshParameterInformation reads the same pair again for its header.
			string configurationModel;
			_configuration.TryGetValue ("Configuration_ProductModel", out configurationModel);
			string configurationLanguage;
			_configuration.TryGetValue ("Configuration_Language", out configurationLanguage);

			// Remembers the localized title of the latest vehicle type. The switch statements in
			// this class match IDs exactly, but this test and the next ignore case.
			if (paramValue.ID.ToLower ().Equals ("vehicletype")) {
				vehicle = Localization.Get (paramValue.Title);
			}

			// The special charge-type title applies only when the model is st, the language is
			// es-mx and the remembered vehicle title, lower-cased, is exactly c. reparto. Because
			// vehicle holds a localized title, the match depends on the active localization.
			// Before any vehicle type has passed through here, vehicle is null and the override is
			// skipped.
			if (paramValue.ID.ToLower ().Equals ("chargetype")
				&& ObjectUtil.IsNotNull (vehicle)
				&& configurationModel.ToLower ().Equals ("st")
				&& configurationLanguage.ToLower ().Equals ("es-mx")
				&& vehicle.ToLower ().Equals ("c. reparto")) {
				exerciseParametersDescriptor.ParamTitle.text = Localization.Get ("Locution_0624");
				exerciseParametersDescriptor.ParamDescription.text = Localization.Get ("Locution_0625");
				exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get ("Locution_0624");
			}

			// Draws the big picture for this ID, or parks the value until both atlases exist.
			LoadCurrentIcon (exerciseParametersDescriptor.ParamSprite, paramValue);

			// A null or empty MiniIcon fades the mini icon out. Otherwise the sprite name is the
			// MiniIcon itself, except for weatherIntensity, where it is the stored weather type's
			// MiniIcon followed by the intensity's MiniIcon. If no weather type is stored, the
			// sprite is left unchanged but still fades in.
			if (!string.IsNullOrEmpty (paramValue.MiniIcon)) {
				if (commonAtlas != null) {
					if (paramValue.ID.Equals ("weatherIntensity")) {
						if (exerciseParametersDescriptor.WeatherInScene.parameterValue != null) {
							exerciseParametersDescriptor.ParamMiniSprite.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + paramValue.MiniIcon);
						}
					} else {
						exerciseParametersDescriptor.ParamMiniSprite.sprite = commonAtlas.GetSprite (paramValue.MiniIcon);
					}
					exerciseParametersDescriptor.ParamMiniSprite.CrossFadeAlpha (1f, 1.8f, false);
				}
			} else {
				exerciseParametersDescriptor.ParamMiniSprite.CrossFadeAlpha (0f, 0.4f, false);
			}

			// Stored last, after the texts above are set. RefreshParameterInformation, reached
			// from here, overwrites the header that OnControlButtonChange wrote.
			SaveCurrentsParameters (paramValue);
		}

		/// <summary>
		/// Refresh path: the same -1 resolution as OnParamValueChange, then only the store. Icon
		/// groups and description rows update, but the title, description, big picture and mini
		/// icon are left as they are.
		/// </summary>
		private void OnParamValueRefresh(RefreshParamValues pValue)
        {
			// The RefreshParamValues message is used as an ExerciseParamValue, so
			// SaveCurrentsParameters may keep this very object in a descriptor slot.
			ExerciseParamValue paramValue = pValue;
			if (paramValue.Value == "-1")
			{
				ExerciseParamValue currentParam = GetCurrentParam(paramValue.ID);
				if (currentParam != null)
					paramValue = currentParam;
			}

			SaveCurrentsParameters(paramValue);
		}

		/// <summary>
		/// Returns the value stored in the descriptor slot for an ID, or null for an unknown ID or
		/// an empty slot. It covers the same 30 IDs as SaveCurrentsParameters and LoadCurrentIcon,
		/// matched exactly and with case. vehicleType sits among the scene keys but reads the
		/// vehicle slot.
		/// </summary>
		private ExerciseParamValue GetCurrentParam(string key)
        {
			ExerciseParamValue parameterValue = null;

			switch (key)
			{
				// Scene category.
				case "scenario": parameterValue = exerciseParametersDescriptor.SceneInScene.parameterValue; break;
				case "vehicleType": parameterValue = exerciseParametersDescriptor.VehicleInVehicle.parameterValue; break;
				case "spawnPoint": parameterValue = exerciseParametersDescriptor.SpawnPointInScene.parameterValue; break;
				case "sessionTime": parameterValue = exerciseParametersDescriptor.TimeInScene.parameterValue; break;

				case "dayTime": parameterValue = exerciseParametersDescriptor.DayTimeInScene.parameterValue; break;
				case "transmissionType": parameterValue = exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue; break;

				case "weatherType": parameterValue = exerciseParametersDescriptor.WeatherInScene.parameterValue; break;
				case "weatherIntensity": parameterValue = exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue; break;
                
				// weightCharge reads the ChargeLevel slot. positionCharge reads the longitudinal
				// slot, and latPositionCharge and verPositionCharge read the lateral and vertical
				// slots.
				case "weightCharge": parameterValue = exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue; break;
				case "chargeViscosity": parameterValue = exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue; break;
				case "positionCharge": parameterValue = exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue; break;
				case "latPositionCharge": parameterValue = exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue; break;
				case "verPositionCharge": parameterValue = exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue; break;
				case "chargeType": parameterValue = exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue; break;
                
                // Ambient category.
				case "windDirection": parameterValue = exerciseParametersDescriptor.WindDirectionInScene.parameterValue; break;
				case "windIntensity": parameterValue = exerciseParametersDescriptor.WindIntensityInScene.parameterValue; break;
				case "snowThickness": parameterValue = exerciseParametersDescriptor.SnowThicknessInScene.parameterValue; break;
				case "trafficIntensity": parameterValue = exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue; break;

					// Vehicle Category
				case "abs": parameterValue = exerciseParametersDescriptor.AbsInVehicle.parameterValue; break;
				case "asr": parameterValue = exerciseParametersDescriptor.AsrInVehicle.parameterValue; break;
				case "esp": parameterValue = exerciseParametersDescriptor.EspInVehicle.parameterValue; break;
				case "parkingSensor": parameterValue = exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue; break;
				case "blindSpotSensor": parameterValue = exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue; break;
				case "cruiseSpeed": parameterValue = exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue; break;
				case "speedLimiter": parameterValue = exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue; break;
				case "brakeAssistant": parameterValue = exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue; break;

					// PICKUP Vehicle Category
				case "chains": parameterValue = exerciseParametersDescriptor.ChainsInVehicle.parameterValue; break;
				case "inclinometer": parameterValue = exerciseParametersDescriptor.InclinometerInVehicle.parameterValue; break;

					// User Category.
				case "breathalyzer": parameterValue = exerciseParametersDescriptor.BreathalyzerInUser.parameterValue; break;
				case "tiredness": parameterValue = exerciseParametersDescriptor.TirednessInUser.parameterValue; break;

				default: break;
			}

			return parameterValue;
		}

		/// <summary>
		/// Sets the big picture. Only scenario and vehicleType show the value's own Icon. Every
		/// other ID shows the Icon of the stored scenario (from the common atlas) or of the stored
		/// vehicle (from the vehicles atlas), and leaves the picture unchanged when that owner is
		/// not stored yet. For example, a dayTime value chosen after a scenario shows that
		/// scenario's icon.
		/// </summary>
		private void LoadCurrentIcon (Image paramSprite, ExerciseParamValue paramValue)
		{
			// Both atlases are required, even for IDs that use only one of them. The value is
			// parked, and HandleOnAtlasReady or OnSceneAtlasReady draws it later.
			if (vehiclesAtlas == null || commonAtlas == null)
			{
				loadParamSprite = paramValue;
				return;
			}

			switch (paramValue.ID)
			{
				// Scene category.
				case "scenario":
					paramSprite.sprite = commonAtlas.GetSprite (paramValue.Icon);
					break;
				// Vehicle pictures come from the vehicles atlas; scenario pictures come from the
				// common atlas.
				case "vehicleType":
					paramSprite.sprite = vehiclesAtlas.GetSprite (paramValue.Icon);
					break;
				case "spawnPoint":
					if(exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;
				case "sessionTime":
					if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;

				case "dayTime":
					if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;
				// transmissionType is listed among the scene cases but shows the vehicle picture.
				case "transmissionType":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;

				case "weatherType":
					if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;
				case "weatherIntensity":
					if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;
				case "windIntensity":
					if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;
				case "windDirection":
					if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;
				case "snowThickness":
					if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;
				case "trafficIntensity":
					if (exerciseParametersDescriptor.SceneInScene.parameterValue != null)
						paramSprite.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SceneInScene.parameterValue.Icon);
					break;

				// Vehicle Category.
				case "chargeType":
					// Every vehicle, advanced, pickup and user ID shows the stored vehicle's
					// picture. That includes an Icon replaced by the chargeType case of
					// SaveCurrentsParameters.
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "weightCharge":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "chargeViscosity":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "positionCharge":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "latPositionCharge":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "verPositionCharge":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "abs":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "asr":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "esp":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "blindSpotSensor":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "cruiseSpeed":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "speedLimiter":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "brakeAssistant":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "parkingSensor":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "inclinometer":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "chains":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;

				// User Category.
				case "breathalyzer":
					// User IDs also show the vehicle picture, not a scene one.
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;
				case "tiredness":
					if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue != null)
						paramSprite.sprite = vehiclesAtlas.GetSprite (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon);
					break;

				// An unknown ID leaves the picture as it is.
				default: break;
			}
		}

		/// <summary>
		/// Stores a value in its descriptor slot and redraws the category display. Each case stores
		/// the value, hides the other five icon groups, shows its own group and refills the
		/// description rows. Scene and ambient IDs refill from the stored scenario and all others
		/// from the stored vehicle. RefreshParameterInformation reads AdditionalInfo from that
		/// owner, so a null owner throws NullReferenceException.
		/// </summary>
		private void SaveCurrentsParameters (ExerciseParamValue paramValue)
		{
			// IDs are matched exactly and with case; an unknown ID stores nothing and changes
			// nothing.
			switch (paramValue.ID) {
			// Scene category.
			case "scenario":
				// The new object created for an empty slot is replaced on the next line. The slot
				// ends up holding paramValue itself, so later edits to the stored value, such as
				// the Icon and MiniIcon changes below, act on the message object.
				if (exerciseParametersDescriptor.SceneInScene.parameterValue == null) {
					exerciseParametersDescriptor.SceneInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.SceneInScene.parameterValue = paramValue;
				// hasTraffic is recomputed for each scenario by exact comparison with "1". It
				// gates the traffic row the next time ShowAmbientIcon2 runs.
				hasTraffic = exerciseParametersDescriptor.SceneInScene.parameterValue.HasTraffic.Equals("1");

				// Scene IDs hide every group except their own. ShowSceneIcon2 then fades spawn
				// point and session time in or out.
				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideAmbientCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowSceneIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;
			case "spawnPoint":
				if (exerciseParametersDescriptor.SpawnPointInScene.parameterValue == null) {
					exerciseParametersDescriptor.SpawnPointInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.SpawnPointInScene.parameterValue = paramValue;

				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideAmbientCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowSceneIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;
			case "sessionTime":
				if (exerciseParametersDescriptor.TimeInScene.parameterValue == null) {
					exerciseParametersDescriptor.TimeInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.TimeInScene.parameterValue = paramValue;

				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideAmbientCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowSceneIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;

			// Ambient IDs hide the scene group instead, and ShowAmbientIcon2 redraws weather, day
			// time, wind, snow and traffic.
			case "dayTime":
				if (exerciseParametersDescriptor.DayTimeInScene.parameterValue == null) {
					exerciseParametersDescriptor.DayTimeInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.DayTimeInScene.parameterValue = paramValue;

				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideSceneCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAmbientIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;
			case "windIntensity":
				if (exerciseParametersDescriptor.WindIntensityInScene.parameterValue == null) {
					exerciseParametersDescriptor.WindIntensityInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.WindIntensityInScene.parameterValue = paramValue;

				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideSceneCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAmbientIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;
			case "windDirection":
				if (exerciseParametersDescriptor.WindDirectionInScene.parameterValue == null) {
					exerciseParametersDescriptor.WindDirectionInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.WindDirectionInScene.parameterValue = paramValue;

				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideSceneCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAmbientIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;
			case "snowThickness":
				if (exerciseParametersDescriptor.SnowThicknessInScene.parameterValue == null)
				{
					exerciseParametersDescriptor.SnowThicknessInScene.parameterValue = new ExerciseParamValue();
				}
				exerciseParametersDescriptor.SnowThicknessInScene.parameterValue = paramValue;

				HideVehicleCategoryImages();
				HideAdvancedVehicleCategoryImages();
				HideSceneCategoryImages();
				HideUserCategoryImages();
				HidePickupVehicleCategoryImages();
				ShowAmbientIcon2();
				RefreshParameterInformation(paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;
			case "trafficIntensity":
				if (exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue == null) {
					exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue = paramValue;

				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideSceneCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAmbientIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;

			case "weatherType":
				if (exerciseParametersDescriptor.WeatherInScene.parameterValue == null) {
					exerciseParametersDescriptor.WeatherInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.WeatherInScene.parameterValue = paramValue;

				// Chains availability follows the weather type, so the chains row in
				// ShowPickupVehicleIcon2 uses the most recently stored weather.
				hasChainsAvailable = exerciseParametersDescriptor.WeatherInScene.parameterValue.AllowsChains.Equals("1");

				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideSceneCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAmbientIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;
			case "weatherIntensity":
				if (exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue == null) {
					exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue = paramValue;

				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideSceneCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAmbientIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.SceneInScene.parameterValue);
				break;

			// Vehicle Category.
			case "vehicleType":
				// Storing a vehicle type is the only place where the vehicle capability flags are
				// computed. Each flag does its own GetByMenuKey lookup with the vehicle value's
				// Value as the key.
				if (exerciseParametersDescriptor.VehicleInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.VehicleInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.VehicleInVehicle.parameterValue = paramValue;

				// The charge rows need both a vehicle that allows a load type and an exercise
				// template with WEIGHT_CHARGE. A vehicle that allows a load type in an exercise
				// without WEIGHT_CHARGE gives false, so both charge type and charge level stay
				// hidden.
				chargeTypeVisible = exerciseWithLoadParams && vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).AllowableLoadType ();
				blindSpotVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).BlindSpotOnBoardOnBoard();
				cruiseSpeedVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).CruiseSpeedOnBoard();
				parkingSensorVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).ParkingSensorOnBoard();
				brakeAssistantVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).BrakeAssistantDevice();
				limiterSpeed = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).SpeedLimiterOnBoard ();
				chargeViscosityVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).AllowableLoadViscosity ();
				snowThickness = vehicleDb.GetByMenuKey(exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).HasSnowThickness();

				longitudinalPositionVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).LongitudinalLoadPosition ();
				verticalPositionVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).VerticalLoadPosition ();
				lateralPositionVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).LateralLoadPosition ();

				absVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).ABS();
				asrVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).ASR();
				espVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).ESP();
				// The transmission row is shown only when the vehicle lists at least one
				// transmission type.
				transmissionTypeVisible = vehicleDb.GetByMenuKey (exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value).TransmissionTypeList().Count > 0;

				// Vehicle IDs hide the scene, ambient, advanced, user and pickup groups;
				// ShowVehicleIcon2 redraws the vehicle group with the new flags. The new
				// snowThickness flag takes effect the next time an ambient value is stored.
				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "transmissionType":
				if (exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "weightCharge":
				if (exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "chargeViscosity":
				if (exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "positionCharge":
				if (exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "latPositionCharge":
				if (exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "verPositionCharge":
				if (exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			// Besides the usual store, a charge type can change the stored vehicle's picture.
			case "chargeType":
				if (exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue = paramValue;

				// When the stored vehicle's Value is TANKER_TRUCK, a DANGEROUS_LIQUID or LIQUID
				// charge type sets the vehicle value's Icon to a fixed sprite name. It then
				// redraws the big picture through the vehicleType case of LoadCurrentIcon. Other
				// charge types leave the Icon as last set. Because the slot holds the shared
				// object, the new Icon also applies to every later picture drawn from the vehicle.
				if (ObjectUtil.IsNotNull (exerciseParametersDescriptor.VehicleInVehicle.parameterValue)) {
					if ((exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Value == "TANKER_TRUCK")) {
						if (paramValue.Value.Equals ("DANGEROUS_LIQUID")) {
							exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon = "GP_CamArtCistPeligroso2";
							LoadCurrentIcon (exerciseParametersDescriptor.ParamSprite, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
						} else if (paramValue.Value.Equals ("LIQUID")) {
							exerciseParametersDescriptor.VehicleInVehicle.parameterValue.Icon = "GP_CamArtCist";
							LoadCurrentIcon (exerciseParametersDescriptor.ParamSprite, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
						}
					}
				}
				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			// Advanced IDs hide the vehicle group and show ShowAdvancedVehicleIcon2. Their rows
			// still depend on the flags from the last vehicleType.
			case "abs":
				if (exerciseParametersDescriptor.AbsInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.AbsInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.AbsInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAdvancedVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "asr":
				if (exerciseParametersDescriptor.AsrInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.AsrInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.AsrInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAdvancedVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "esp":
				if (exerciseParametersDescriptor.EspInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.EspInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.EspInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAdvancedVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "speedLimiter":
				if (exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue == null) {
					exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAdvancedVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "brakeAssistant":
				if (exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue == null) {
					exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAdvancedVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "parkingSensor":
				if (exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue == null) {
					exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAdvancedVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "cruiseSpeed":
				if (exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue == null) {
					exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAdvancedVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "blindSpotSensor":
				if (exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue == null) {
					exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowAdvancedVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			// Pickup IDs hide the advanced group along with the others and redraw chains and
			// inclinometer.
			case "chains":
				if (exerciseParametersDescriptor.ChainsInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.ChainsInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.ChainsInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				ShowPickupVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "inclinometer":
				if (exerciseParametersDescriptor.InclinometerInVehicle.parameterValue == null) {
					exerciseParametersDescriptor.InclinometerInVehicle.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.InclinometerInVehicle.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideUserCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				ShowPickupVehicleIcon2 ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;

			// User Category.
			case "breathalyzer":
				// User IDs refill the description rows from the vehicle, as the vehicle IDs do.
				if (exerciseParametersDescriptor.BreathalyzerInUser.parameterValue == null) {
					exerciseParametersDescriptor.BreathalyzerInUser.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.BreathalyzerInUser.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowUserCategoryImages ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;
			case "tiredness":
				if (exerciseParametersDescriptor.TirednessInUser.parameterValue == null) {
					exerciseParametersDescriptor.TirednessInUser.parameterValue = new ExerciseParamValue ();
				}
				exerciseParametersDescriptor.TirednessInUser.parameterValue = paramValue;

				HideSceneCategoryImages ();
				HideAmbientCategoryImages ();
				HideVehicleCategoryImages ();
				HideAdvancedVehicleCategoryImages ();
				HidePickupVehicleCategoryImages ();
				ShowUserCategoryImages ();
				RefreshParameterInformation (paramValue, exerciseParametersDescriptor.VehicleInVehicle.parameterValue);
				break;

			default: break;
			}
		}

		/// <summary>
		/// Redraws the vehicle group. A row fades in over 1.8 s, with the sprite named by its
		/// stored MiniIcon plus _icon2, only when its slot holds a value, the common atlas exists
		/// and its flag is set. Otherwise it fades out over 0.4 s. For example, a charge type whose
		/// MiniIcon is M shows the sprite M_icon2.
		/// </summary>
		private void ShowVehicleIcon2 ()
		{
			// The footer uses the fixed GP_Divfooter1 sprite and fades out if the atlas lacks it.
			// Without the atlas, the footer is left as it is.
			if (commonAtlas != null) {
				Sprite backGround = commonAtlas.GetSprite("GP_Divfooter1");
				if (ObjectUtil.IsNotNull(backGround))
				{
					exerciseParametersDescriptor.FootBackground.sprite = backGround;
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (1f, 0.4f, false);
				}
				else
				{
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (0f, 0.4f, false);
				}
			}

			// Viscosity also toggles ignoreLayout on its LayoutElement, so a hidden viscosity icon
			// drops out of the layout instead of leaving a gap. Among the vehicle rows, only this
			// one and ChargePosition toggle layout; the others only fade.
			if (exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue != null && commonAtlas != null && chargeViscosityVisible) {
				exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.gameObject.GetComponent<LayoutElement> ().ignoreLayout = false;
				exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
				exerciseParametersDescriptor.ChargeViscosityInVehicle.parameterImage.gameObject.GetComponent<LayoutElement> ().ignoreLayout = true;
			}

			// The shared charge-position image needs no value and no atlas. It shows when any of
			// the three position flags is set, and it also toggles ignoreLayout.
			if (longitudinalPositionVisible || verticalPositionVisible || lateralPositionVisible) {
				exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.gameObject.GetComponent<LayoutElement> ().ignoreLayout = false;
				exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.CrossFadeAlpha (1f, 0.4f, false);
			} else {
				exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.gameObject.GetComponent<LayoutElement> ().ignoreLayout = true;
				exerciseParametersDescriptor.ChargePositionInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			// Each position row checks its own flag. A vehicle with only lateral positions
			// therefore shows the shared image plus the lateral row.
			if (exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue != null && commonAtlas != null && longitudinalPositionVisible) {
				exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.LongitudinalChargePositionInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue != null && commonAtlas != null && lateralPositionVisible) {
				exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.LateralChargePositionInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue != null && commonAtlas != null && verticalPositionVisible) {
				exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.VerticalChargePositionInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			// Charge level is gated by chargeTypeVisible, the same flag as charge type.
			if (exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue != null && commonAtlas != null && chargeTypeVisible) {
				exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.ChargeLevelInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.ChargeLevelInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue != null && commonAtlas != null  && transmissionTypeVisible) {
				exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.TransmissionTypeInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue != null && commonAtlas != null && chargeTypeVisible) {
				exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.ChargeTypeInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.ChargeTypeInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}
		}

		/// <summary>
		/// Chains need hasChainsAvailable from the stored weather type. The inclinometer has no
		/// flag and shows whenever a value and the atlas exist. Unlike the other Show methods, this
		/// one does not update the footer.
		/// </summary>
		private void ShowPickupVehicleIcon2 ()
		{
			if (exerciseParametersDescriptor.ChainsInVehicle.parameterValue != null && commonAtlas != null && hasChainsAvailable) {
				exerciseParametersDescriptor.ChainsInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.ChainsInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.ChainsInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.ChainsInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.InclinometerInVehicle.parameterValue != null && commonAtlas != null) {
				exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.InclinometerInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.InclinometerInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}
		}

		/// <summary>
		/// Redraws the eight advanced rows with the same fade and naming rules as ShowVehicleIcon2,
		/// each gated by its own flag from the last vehicleType; the speed limiter row uses
		/// limiterSpeed.
		/// </summary>
		private void ShowAdvancedVehicleIcon2 ()
		{
			// The implicit bool of a UnityEngine.Object is false for null or destroyed objects,
			// which matches the != null checks used elsewhere.
			if (commonAtlas)
			{
				Sprite backGround = commonAtlas.GetSprite("GP_Divfooter1");
				if (ObjectUtil.IsNotNull(backGround))
				{
					exerciseParametersDescriptor.FootBackground.sprite = backGround;
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha(1f, 0.4f, false);
				}
				else
				{
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (0f, 0.4f, false);
				}
			}

			if (exerciseParametersDescriptor.AbsInVehicle.parameterValue != null && commonAtlas != null && absVisible) {
				exerciseParametersDescriptor.AbsInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.AbsInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.AbsInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.AbsInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.AsrInVehicle.parameterValue != null && commonAtlas != null && asrVisible) {
				exerciseParametersDescriptor.AsrInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.AsrInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.AsrInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.AsrInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.EspInVehicle.parameterValue != null && commonAtlas != null && espVisible) {
				exerciseParametersDescriptor.EspInVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.EspInVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.EspInVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.EspInVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue != null && commonAtlas != null && blindSpotVisible) {
				exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.BlindSpotInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue != null && commonAtlas != null && parkingSensorVisible) {
				exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.ParkingSensorInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue != null && commonAtlas != null && brakeAssistantVisible) {
				exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.BrakeAssistantInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue != null && commonAtlas != null && limiterSpeed) {
				exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.SpeedLimiterInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue != null && commonAtlas != null && cruiseSpeedVisible) {
				exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.CruiseSpeedInAdvVehicle.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}
		}

		/// <summary>
		/// Spawn point and session time have no visibility flags; they show whenever a value is
		/// stored and the atlas exists.
		/// </summary>
		private void ShowSceneIcon2 ()
		{
			if (commonAtlas != null) {
				Sprite backGround = commonAtlas.GetSprite("GP_Divfooter1");
				if (ObjectUtil.IsNotNull(backGround))
				{
					exerciseParametersDescriptor.FootBackground.sprite = backGround;
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (1f, 0.4f, false);
				}
				else
				{
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (0f, 0.4f, false);
				}
			}

			if (exerciseParametersDescriptor.SpawnPointInScene.parameterValue != null && commonAtlas != null) {
				exerciseParametersDescriptor.SpawnPointInScene.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.SpawnPointInScene.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.SpawnPointInScene.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.SpawnPointInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.TimeInScene.parameterValue != null && commonAtlas != null) {
				exerciseParametersDescriptor.TimeInScene.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.TimeInScene.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.TimeInScene.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.TimeInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}
		}

		/// <summary>
		/// Breathalyzer and tiredness follow the same rule as the scene rows: a stored value and
		/// the atlas are enough.
		/// </summary>
		private void ShowUserCategoryImages ()
		{
			if (commonAtlas != null) {
				Sprite backGround = commonAtlas.GetSprite ("GP_Divfooter1");
				if (ObjectUtil.IsNotNull(backGround))
				{
					exerciseParametersDescriptor.FootBackground.sprite = backGround;
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (1f, 0.4f, false);
				}
				else
				{
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (0f, 0.4f, false);
				}
			}

			if (exerciseParametersDescriptor.BreathalyzerInUser.parameterValue != null && commonAtlas != null) {
				exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.BreathalyzerInUser.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.BreathalyzerInUser.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.TirednessInUser.parameterValue != null && commonAtlas != null) {
				exerciseParametersDescriptor.TirednessInUser.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.TirednessInUser.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.TirednessInUser.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.TirednessInUser.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}
		}

		/// <summary>
		/// Weather, day time, wind intensity and wind direction need only a value and the atlas.
		/// Snow also needs the vehicle's snowThickness flag, and traffic needs the scenario's
		/// hasTraffic.
		/// </summary>
		private void ShowAmbientIcon2 ()
		{
			if (commonAtlas != null) {
				Sprite backGround = commonAtlas.GetSprite("GP_Divfooter1");
				if (ObjectUtil.IsNotNull(backGround))
				{
					exerciseParametersDescriptor.FootBackground.sprite = backGround;
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (1f, 0.4f, false);
				}
				else
				{
					exerciseParametersDescriptor.FootBackground.CrossFadeAlpha (0f, 0.4f, false);
				}
			}

			if (exerciseParametersDescriptor.WeatherInScene.parameterValue != null && commonAtlas != null) {
				// When the weather type has HasIntensity "1" and an intensity is stored, the
				// sprite name is the weather MiniIcon, then the intensity MiniIcon, then _icon2;
				// otherwise it is the weather MiniIcon plus _icon2. An intensity stored under an
				// earlier weather type is still used if the new type has HasIntensity "1".
				if (exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue != null && exerciseParametersDescriptor.WeatherInScene.parameterValue.HasIntensity.Equals ("1")) {
					exerciseParametersDescriptor.WeatherInScene.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + exerciseParametersDescriptor.WeatherIntensityInScene.parameterValue.MiniIcon + "_icon2");
				} else {
					exerciseParametersDescriptor.WeatherInScene.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.WeatherInScene.parameterValue.MiniIcon + "_icon2");
				}
				exerciseParametersDescriptor.WeatherInScene.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.WeatherInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.DayTimeInScene.parameterValue != null && commonAtlas != null) {
				exerciseParametersDescriptor.DayTimeInScene.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.DayTimeInScene.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.DayTimeInScene.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.DayTimeInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.WindIntensityInScene.parameterValue != null && commonAtlas != null) {
				exerciseParametersDescriptor.WindIntensityInScene.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.WindIntensityInScene.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.WindIntensityInScene.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.WindIntensityInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			if (exerciseParametersDescriptor.WindDirectionInScene.parameterValue != null && commonAtlas != null) {
				exerciseParametersDescriptor.WindDirectionInScene.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.WindDirectionInScene.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.WindDirectionInScene.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				exerciseParametersDescriptor.WindDirectionInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}

			// Snow is the only row that also switches its GameObject's active state. It fades in
			// over 0.4 s rather than 1.8 s and is deactivated when hidden.
			if (exerciseParametersDescriptor.SnowThicknessInScene.parameterValue != null && commonAtlas != null && snowThickness)
			{
				exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.sprite = commonAtlas.GetSprite(exerciseParametersDescriptor.SnowThicknessInScene.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.gameObject.SetActive(true);
                exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.CrossFadeAlpha(1f, 0.4f, false);
			}
			else
			{
				if (ObjectUtil.IsNotNull(exerciseParametersDescriptor.SnowThicknessInScene.parameterImage))
				{
					exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.CrossFadeAlpha(0f, 0.4f, false);
					exerciseParametersDescriptor.SnowThicknessInScene.parameterImage.gameObject.SetActive(false);
				}
			}

			// When traffic is hidden, the stored traffic value's MiniIcon is overwritten with
			// GP_Traffic00. If a later scenario sets hasTraffic and another ambient value is
			// stored without a new traffic value, the row shows GP_Traffic00_icon2.
			if (exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue != null && commonAtlas != null && hasTraffic) {
				exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.sprite = commonAtlas.GetSprite (exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue.MiniIcon + "_icon2");
				exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.CrossFadeAlpha (1f, 1.8f, false);
			} else {
				if (ObjectUtil.IsNotNull(exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue))
				{
					exerciseParametersDescriptor.TrafficIntensityInScene.parameterValue.MiniIcon = "GP_Traffic00";
				}
				exerciseParametersDescriptor.TrafficIntensityInScene.parameterImage.CrossFadeAlpha (0f, 0.4f, false);
			}
		}

		/// <summary>
		/// Sets the header and the description rows for a stored value. paramValue supplies the
		/// header. currentVehicleOrScene supplies the rows through its AdditionalInfo key and value
		/// pairs, each localized and upper-cased.
		/// </summary>
		private void RefreshParameterInformation (ExerciseParamValue paramValue, ExerciseParamValue currentVehicleOrScene)
		{
			exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get (paramValue.Title).ToUpper ();
			string configurationModel;
			_configuration.TryGetValue ("Configuration_ProductModel", out configurationModel);
			string configurationLanguage;
			_configuration.TryGetValue ("Configuration_Language", out configurationLanguage);

			// The same st, es-mx and c. reparto case as in OnParamValueChange, applied here to the
			// upper-cased header.
			if (paramValue.ID.ToLower ().Equals ("chargetype")
				&& ObjectUtil.IsNotNull (vehicle)
				&& configurationModel.ToLower ().Equals ("st")
				&& configurationLanguage.ToLower ().Equals ("es-mx")
				&& vehicle.ToLower ().Equals ("c. reparto")) {
				exerciseParametersDescriptor.DescriptionRowHeaderLabel.text = Localization.Get ("Locution_0624").ToUpper ();
			}

			// Row i shows AdditionalInfo entry i of the current scene or vehicle. For example, 2
			// entries and 4 rows fill rows 0 and 1 and clear rows 2 and 3. Rows with a null key
			// keep their previous text. Rows past the end of DescriptionsRowText have only their
			// label cleared.
			for (int i = 0; i < exerciseParametersDescriptor.DescriptionsRowLabel.Length; i++) {
				if (currentVehicleOrScene.AdditionalInfo.Length > i) {
					if (ObjectUtil.IsNotNull (currentVehicleOrScene.AdditionalInfo [i].key)) {
						exerciseParametersDescriptor.DescriptionsRowLabel [i].text = Localization.Get (currentVehicleOrScene.AdditionalInfo [i].key).ToUpper ();
						// Row text is written only when the entry's value is non-null. With a null
						// value the label changes but the text keeps its earlier content.
						if ((i < exerciseParametersDescriptor.DescriptionsRowText.Length)
							&& (currentVehicleOrScene.AdditionalInfo [i].value != null)) {
							
							exerciseParametersDescriptor.DescriptionsRowText [i].text = Localization.Get (currentVehicleOrScene.AdditionalInfo [i].value).ToUpper ();
						}
					}
				} else {
					exerciseParametersDescriptor.DescriptionsRowLabel [i].text = string.Empty;
					if (i < exerciseParametersDescriptor.DescriptionsRowText.Length) {
						exerciseParametersDescriptor.DescriptionsRowText [i].text = string.Empty;
					}
				}
			}
		}

		/// <summary>
		/// Atlas callback: it may run after values were already chosen. It retries the parked
		/// picture, and LoadCurrentIcon parks it again if the other atlas is still missing.
		/// loadParamSprite is cleared before the retry, so a value parked again by it stays
		/// parked.
		/// </summary>
		private void HandleOnAtlasReady(Object atlas)
        {
			// Object here is UnityEngine.Object, since the file imports UnityEngine and not
			// System. The cast throws if the callback delivers anything other than a SpriteAtlas.
			vehiclesAtlas = (SpriteAtlas)atlas;

			//Load Menu Option Sprite if exists
			if (loadParamSprite != null) {
				ExerciseParamValue parked = loadParamSprite;
				loadParamSprite = null;
				LoadCurrentIcon (exerciseParametersDescriptor.ParamSprite, parked);
			}
        }

		/// <summary>
		/// Common-atlas counterpart of HandleOnAtlasReady, with the same parked-value retry.
		/// Whichever atlas arrives second draws the parked picture, because the first retry parks
		/// it again.
		/// </summary>
		private void OnSceneAtlasReady (Object atlas)
		{
			commonAtlas = (SpriteAtlas)atlas;

			//Load Menu Option Sprite if exists
			if (loadParamSprite != null) {
				ExerciseParamValue parked = loadParamSprite;
				loadParamSprite = null;
				LoadCurrentIcon (exerciseParametersDescriptor.ParamSprite, parked);
			}
		}

		/// <summary>
		/// Unity calls this when the component is disabled. It removes all four handlers and clears
		/// subscribed. Nothing in this class subscribes again on re-enable; subscribing happens
		/// only in PostInject.
		/// </summary>
		private void OnDisable ()
		{
			_eventHub.UnSubscribe<ExerciseParam> (paramValueSubscription);
			_eventHub.UnSubscribe<ExerciseParamValue> (subsParamValueSubscription);
			_eventHub.UnSubscribe<RefreshParamValues>(paramOptionValueSubscription);
			_eventHub.UnSubscribe<ButtonDescriptionInfo> (controlButtonsSubscription);

			subscribed = false;
		}

		/// <summary>
		/// Used only in the vehicleType case of SaveCurrentsParameters to read the capability
		/// flags.
		/// </summary>
		[Inject] private Services.IVehicleDatabaseService vehicleDb;
		/// <summary>
		/// Read for Configuration_ProductModel and Configuration_Language, which drive the special
		/// charge-type title.
		/// </summary>
		[Inject] private IConfiguration _configuration;
		[Inject] private Services.IContextService _context;
		/// <summary>
		/// Set in InitializeComponent; holds the UI elements and the per-ID slots where chosen
		/// values are stored.
		/// </summary>
		private HDES_ExerciseParameters exerciseParametersDescriptor;
		private IEventHUB _eventHub;

		/// <summary>
		/// True from the point PostInject subscribes until OnDisable unsubscribes.
		/// </summary>
		private bool subscribed;
		private Subscription<ExerciseParamValue> subsParamValueSubscription;
		private Subscription<RefreshParamValues> paramOptionValueSubscription;
		private Subscription<ExerciseParam> paramValueSubscription;
        private Subscription<ButtonDescriptionInfo> controlButtonsSubscription;

		/// <summary>
		/// Assigned in PostInject; OnParamChange looks categories up in it by Id.
		/// </summary>
		private ParamDB paramDB;
		/// <summary>
		/// Localized title of the last vehicleType value, compared case-insensitively with c.
		/// reparto.
		/// </summary>
		private string vehicle;
	}
}
