/*
 * Builds and maintains a free-practice menu with one widget per parameter of the exercise
 * template, grouped under category headers and linked by explicit Up/Down navigation. PostInject
 * subscribes to the event hub and prepares a working ParamDB. ShowComponent then narrows each
 * parameter's values to the template, derives the vehicle, weather, scene and snow state, and
 * records each widget's baseline navigation. Value-change events update that shared state and call
 * the Refresh methods, which show or hide dependent widgets, reset hidden ones to fixed values,
 * and rewrite navigation so Up and Down skip hidden entries. OnDestroy removes both subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Uses _configuration, _guiService, MenuGrid and exerciseConfiguration from its base class.
    /// Every Refresh method walks exerciseParameters and branches on each parameter key, so a key
    /// missing from the template is never handled. Any key that a branch looks up in menuButtons
    /// must have a widget, or the lookup throws.
    /// </summary>
    public class HCOM_FreePracticeMenu : AbstractParametersHComponent
    {
        /// <summary>
        /// Maps each parameter key to the widget built for it in ShowComponent. The Refresh methods
        /// index it directly, so reading a key that was not shown throws KeyNotFoundException, and
        /// Add throws if the template lists a key twice. OnParamValueChange checks its count to
        /// ignore events until the menu has been shown.
        /// </summary>
        private Dictionary<string, HWidget> menuButtons;

        /// <summary>
        /// Parameters of the current exercise template in display order. That order fixes the order
        /// of widgets and headers, the baseline Up/Down chain and the order in which state flags
        /// are derived, and every Refresh method walks it again.
        /// </summary>
        private Param[] exerciseParameters;

        /// <summary>
        /// Full CHARGE_TYPE value list from the original DB. RefreshComponent filters it by
        /// chargeTypeParam whenever charge is offered, so the charge widget follows the selected
        /// vehicle.
        /// </summary>
        private List<ExerciseParamValue> allChargeTypes;

        /// <summary>
        /// Full TRANSMISSION_TYPE list from the original DB. ShowComponent reverses it when its
        /// first entry differs from the template's first, and RefreshComponent later filters this
        /// possibly reversed list, so the same orientation carries over to later vehicle changes.
        /// </summary>
        private List<ExerciseParamValue> allTransmissionTypes;

        /// <summary>
        /// Transmission values narrowed to the template. A transmission is offered only when its
        /// value is both in this list and in transmissionTypeByVehicle.
        /// </summary>
        private List<ExerciseParamValue> allTransmissionTypesExercise;

        /// <summary>
        /// Full SNOW_THICKNESS list from the original DB. RefreshWeatherComponents puts it back on
        /// the parameter whenever the weather allows snow depth, and picks the "0.0" entry from it
        /// otherwise.
        /// </summary>
        private List<ExerciseParamValue> allThicknessOfSnow;

        private List<ExerciseParamValue> allTrafficLevels;

        /// <summary>
        /// Scenarios listed by the template, in template order and including OffRoadLand.
        /// RefreshScenario offers this list only to the OFF_ROAD and MILITARY vehicle categories.
        /// </summary>
        private List<ExerciseParamValue> allScenarios;

        /// <summary>
        /// The same scenarios without OffRoadLand and with empty slots removed. RefreshScenario
        /// offers this list to every other vehicle category.
        /// </summary>
        private List<ExerciseParamValue> filteredScenarios;

        /// <summary>
        /// Value strings of the load types the selected vehicle allows, or the single
        /// "DIVISIBLE_SOLID" when no charge is offered. The CHARGE_TYPE filtering in ShowComponent
        /// and RefreshComponent reads it.
        /// </summary>
        private List<string> chargeTypeParam;
        private List<string> thicknessOfSnowParam;
        /// <summary>
        /// Transmission value strings the selected vehicle supports. Each vehicle selection
        /// rebuilds it from the vehicle database before TRANSMISSION_TYPE is filtered.
        /// </summary>
        private List<string> transmissionTypeByVehicle;

        /// <summary>
        /// Whether TRAFFIC_INTENSITY is shown. Both the scenario selection and the snow selection
        /// overwrite it, so whichever ran last decides. It also steers the DAYTIME, WIND_DIRECTION
        /// and VEHICLE_TYPE links around the traffic widget.
        /// </summary>
        private bool trafficParameterVisibility;
        /// <summary>
        /// Comes from the weather value's HasIntensity flag. It controls whether WEATHER_INTENSITY
        /// is visible and how WEATHER_TYPE and DAYTIME link past it.
        /// </summary>
        private bool weatherIntensity;
        /// <summary>
        /// Comes from the weather value's AllowsChains flag. It is combined with the vehicle's
        /// chains capability into hasChainsForCurrentWeather.
        /// </summary>
        private bool weatherAllowsChains;

        /// <summary>
        /// Vehicle capability flags, refreshed from the vehicle database in
        /// selectionLogicTypeOfVehicle. RefreshComponent uses them to hide widgets and to pick
        /// navigation targets. hasChargeType is also false whenever the template lacks
        /// WEIGHT_CHARGE.
        /// </summary>
        private bool hasChargeType;
        private bool hasSpeedLimiter;
        private bool hasParkingSensor;
        private bool hasBrakeAssistant;
        private bool hasCruiseSpeed;
        private bool hasBlindSpot;
        private bool hasChargeViscosity;
        /// <summary>
        /// False only for the weather whose value is "ICY". In that case RefreshWeatherComponents
        /// limits snow thickness to the "0.0" entry.
        /// </summary>
        private bool hasThicknessOfSnow;
        private bool hasChainsAvailable;
        private bool hasInclinometer;
        /// <summary>
        /// Depends on one vehicle input and one weather input, so both selectionLogicTypeOfVehicle
        /// and selectionLogicWeatherType recompute it. It gates the CHAINS widget and several Down
        /// links.
        /// </summary>
        private bool hasChainsForCurrentWeather;
        
        /// <summary>
        /// Category of the selected vehicle. RefreshScenario offers OffRoadLand only for OFF_ROAD
        /// and MILITARY, and OnParamValueChange compares the old category with the new one to
        /// decide whether the scenario list must be rebuilt.
        /// </summary>
        private VehicleType _vehicleType;

        /// <summary>
        /// Load position flags. Initialize sets them to true, and each vehicle selection replaces
        /// them from the vehicle database. They decide which position widgets are shown and where
        /// the charge block's links point.
        /// </summary>
        private bool hasChargeVerticalPosition;
        private bool hasChargeLongitudinalPosition;
        private bool hasChargeLateralPosition;
        /// <summary>
        /// True when the template contains WEIGHT_CHARGE. Without it no charge widgets are offered,
        /// whatever the vehicle allows.
        /// </summary>
        private bool exerciseWithLoadParams;

        /// <summary>
        /// Keeps PostInject from subscribing a second time if it runs again.
        /// </summary>
        private bool subscribed;

        /// <summary>
        /// Makes the setup in Initialize run only once.
        /// </summary>
        private bool initialized;

        /// <summary>
        /// Source DB whose value lists are used complete. The full lists cached above and the
        /// per-template narrowing in ShowComponent are read from it.
        /// </summary>
        ParamDB _originalParamDB;

        /// <summary>
        /// Working DB built by CreateSimulationParameters. ShowComponent and the Refresh methods
        /// replace its parameters' Values with narrowed arrays, and the widgets are given these
        /// parameters.
        /// </summary>
        ParamDB _paramDB;


        /// <summary>
        /// Values last applied for vehicle, scene, snow and weather. OnParamValueChange compares
        /// incoming values against them, so a repeat of the current value changes nothing.
        /// </summary>
        private string currentVehicleType;
        private string currentScene;
        private string currentThicknessOfSnow;
        private string currentWeatherType;

        /// <summary>
        /// Cast from the object passed to ShowComponent. It supplies the exercise configuration and
        /// its template.
        /// </summary>
        private FreePracticeScreenData freePracticeScreenData;
        /// <summary>
        /// Supplies the grid that holds the widgets and the Cancel and Accept buttons at either end
        /// of the navigation chain.
        /// </summary>
        private HDES_FreePracticeMenu freePracticeDescriptor;

        private IEventHUB _eventHub;
        /// <summary>
        /// Kept so OnDestroy can remove exactly these two subscriptions.
        /// </summary>
        private Subscription<ExerciseParamValue> paramValueSubscription;
        private Subscription<HWID_ExerciseParameterHSelectionButton> subsExerParamHSelectionButton;
        /// <summary>
        /// Looked up by vehicle menu key for transmissions, load types, onboard devices, chains and
        /// vehicle category.
        /// </summary>
        [Inject] private IVehicleDatabaseService vehicleDb;
        /// <summary>
        /// The header sprites are swapped only when this is non-null by the time ShowComponent
        /// reaches that step.
        /// </summary>
        private SpriteAtlas atlas;
        private ScrollRect _cachedUIDragScrollView;

        /// <summary>
        /// Full name of the runtime type. It appears in the log lines of ShowComponent.
        /// </summary>
        public override string ComponentID { get { return GetType().ToString(); } }

        /// <summary>
        /// Awake this instance.
        /// </summary>
        void Awake()
        {
            _cachedUIDragScrollView = GetComponent<ScrollRect>();
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        void Initialize()
        {
            // Initialize is reached each time PostInject runs. The flag makes the DB build, the
            // collection creation and the atlas request happen only once.
            if (!initialized)
            {
                initialized = true;

                // Must be set before CreateSimulationParameters runs, since that method reads
                // _originalParamDB.
                _originalParamDB = _configuration.OriginalSimParametersDB;
                
                _paramDB = CreateSimulationParameters();

                // ShowComponent and selectionLogicTypeOfVehicle clear and refill these
                // collections, so they must exist before the first ShowComponent. That holds only
                // if injection has already happened.
                menuButtons = new Dictionary<string, HWidget>();

                chargeTypeParam = new List<string>();
                transmissionTypeByVehicle = new List<string>();
                allTransmissionTypesExercise = new List<ExerciseParamValue>();

                thicknessOfSnowParam = new List<string>();


                // All three load positions count as available until a vehicle is selected.
                hasChargeVerticalPosition = hasChargeLongitudinalPosition = hasChargeLateralPosition = true;

                // The atlas can arrive now through the return value or later through
                // HandleOnAtlasReady. Both write the same field, and whichever writes last wins.
                atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
            }
        }
		
		/// <summary>
		/// Creates the simulation parameters given the original item.
		/// </summary>
		/// <returns>The simulation parameters.</returns>
		ParamDB CreateSimulationParameters()
		{
			// Builds a new ParamDB from the original one. For each original parameter it takes the
			// item GetClonedParamByID returns for that key, registers it with AddParameter and
			// also lists it in the same order.
			var paramDB = new ParamDB ();

			var parameters = new List<ExerciseParam> ();

			foreach (var item in _originalParamDB.Parameters)
			{
				var itemCopy = _originalParamDB.GetClonedParamByID (item.key);

				paramDB.AddParameter (itemCopy);

				parameters.Add (itemCopy);
			}

			// Parameters is assigned once after the loop, so its array order matches the original
			// DB's order.
			paramDB.Parameters = parameters.ToArray ();

			return paramDB;
		}

        /// <summary>
        /// Posts the inject.
        /// </summary>
        /// <param name="eventHub">Event hub.</param>
        [Inject]
        void PostInject(IEventHUB eventHub)
        {
            // Zenject calls this after injection. The flag keeps the two subscriptions from being
            // repeated. Initialize is called every time but has its own guard.
            if (!subscribed)
            {
                subscribed = true;
                _eventHub = eventHub;
                // Value changes from parameter widgets arrive here. OnParamValueChange acts only
                // on vehicle type, weather, scenario and snow thickness IDs.
                paramValueSubscription = _eventHub.Subscribe<ExerciseParamValue>(OnParamValueChange);
                // Any published selection-button event moves focus to the Accept button.
                subsExerParamHSelectionButton = _eventHub.Subscribe<HWID_ExerciseParameterHSelectionButton>(OnClickFromOkButton);
            }

            Initialize();
        }

        /// <summary>
        /// Callback for the atlas request. It replaces whatever GetSpriteAtlas returned, so a later
        /// load still reaches the sprite code in ShowComponent.
        /// </summary>
        private void HandleOnAtlasReady(UnityEngine.Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
        }

        /// <summary>
        /// Initializes the component.
        /// </summary>
        /// <param name="screen">Screen.</param>
        /// <param name="descriptor">Descriptor.</param>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            freePracticeDescriptor = (HDES_FreePracticeMenu)descriptor;

            MenuGrid = freePracticeDescriptor.GridGameObject;

            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();

            freePracticeDescriptor.AcceptButton.GetComponent<HButtonAcceptExerciseAction>().ExerciseParametersComponent = this;
        }

        /// <summary>
        /// Shows the component.
        /// </summary>
        /// <param name="screenData">Screen data.</param>
        public override void ShowComponent(object screenData)
        {
            // screenData must be a non-null FreePracticeScreenData. A null value fails on GetType
            // in this log line, and any other type fails on the cast below.
            Debug.Log("Showing component [" + ComponentID + "] data [" + screenData.GetType().ToString() + "]");

            freePracticeScreenData = (FreePracticeScreenData)screenData;

            exerciseConfiguration = freePracticeScreenData.ExerciseConfiguration;
            Debug.Log("ExerciseConfiguration [" + exerciseConfiguration.ToString() + "]");

            // The template's parameter order drives everything below: widgets, headers, the
            // navigation chain, and the order in which vehicle, weather, scene and snow state are
            // derived.
            exerciseParameters = freePracticeScreenData.ExerciseConfiguration.ExerciseTemplate.Parameters;

            // Only the presence of WEIGHT_CHARGE is checked. The result gates hasChargeType in
            // selectionLogicTypeOfVehicle.
            exerciseWithLoadParams = exerciseParameters.ToList().Exists(x => (x.key.Equals("WEIGHT_CHARGE")));

            // lastUnselectableButton ends up holding the Button of the last parameter widget, not
            // of a header. That button gets the LAST sprite after the loop.
            HWidget lastButton = null;
            HWidget firstButton = null;
            UnityEngine.UI.Button firstUnselectableButton = null;
            UnityEngine.UI.Button lastUnselectableButton = null;

            // Categories that already have a header. A category gets a single header, at its first
            // parameter. A later parameter of the same category placed elsewhere in the template
            // gets no new header.
            ArrayList currentButtons = new ArrayList();

            // Only the key map is reset here. This pass refills it, and Add would throw on a key
            // left over from an earlier show.
            menuButtons.Clear();
            // This local hides the currentScene field for the rest of the method. The SCENARIO
            // branch stores the first scenario here and the SPAWN_POINT branch reads it, so spawn
            // points are filtered by the selected scenario only when SCENARIO comes earlier in the
            // template.
            string currentScene = string.Empty;

            for (int z = 0; z < exerciseParameters.Length; z++)
            {
                // Parameters come from the working DB. The narrowing below reassigns Values on
                // these parameters, while the full lists are read again from _originalParamDB each
                // time.
                ExerciseParam param = _paramDB.GetParamByID(exerciseParameters[z].key);

                Debug.Log("Param [" + param.key + "] value [" + param.value + "] values [" + param.Values.Length + "]\n");

                if (currentButtons.Contains(param.Category) == false)
                {
                    // Headers are created from the HWID_ExerciseParamHUnselectableButton element
                    // name and receive the category as data. None of the explicit navigation links
                    // set in this file point at them, so Up/Down moves from widget to widget past
                    // the headers.
                    HWidget unselectableButton = _guiService.CreateHUDElement(HWID_ExerciseParamHUnselectableButton.ToString(), MenuGrid.gameObject);

                    unselectableButton.ParentComponent = this;

                    unselectableButton.ApplyData(param.Category);

                    if (firstUnselectableButton == null)
                    {
                        firstUnselectableButton = unselectableButton.GetComponent<Button>();   
                    }
                    
                    currentButtons.Add(param.Category);
                }

                // The widget element is looked up by the runtime type name of the parameter.
                // Different parameter subclasses therefore produce different widget kinds.
                HWidget widget = _guiService.CreateHUDElement(param.GetType().ToString(), MenuGrid.gameObject);

                widget.ParentComponent = this;

                // The first widget is placed below the Cancel button. Cancel keeps its Up target
                // and gains Down to this widget; the widget gets Up to Cancel and no Down yet.
                // Navigation is a struct, so changing keyNavegation after assigning it leaves the
                // stored copy untouched.
                if (firstButton == null)
                {
                    firstButton = widget;
                    Navigation keyNavegation = new Navigation();
                    
                    keyNavegation.mode = Navigation.Mode.Explicit;
                    keyNavegation.selectOnDown = widget.GetComponent<Button>();
                    keyNavegation.selectOnUp = freePracticeDescriptor.CancelButton.navigation.selectOnUp;

                    freePracticeDescriptor.CancelButton.navigation = keyNavegation;
                    
                    keyNavegation.selectOnDown = null;
                    keyNavegation.selectOnUp = freePracticeDescriptor.CancelButton;
                    widget.GetComponent<Button>().navigation = keyNavegation;
                    // KeyNavegation keeps the baseline links. The Refresh methods read it to
                    // restore links or to jump over hidden widgets, and they never overwrite it;
                    // only ShowComponent assigns it.
                    widget.KeyNavegation = keyNavegation;
                }
                else
                {
                    // Each later widget is appended. The previous widget keeps its Up, gains Down
                    // to this one and stores that as its baseline. This widget gets Up to the
                    // previous one and no Down until the next widget or the Accept button fills
                    // it.
                    Navigation keyNavegation = new Navigation();
                    
                    keyNavegation.mode = Navigation.Mode.Explicit;
                    keyNavegation.selectOnDown = widget.GetComponent<Button>();
                    keyNavegation.selectOnUp = lastButton.GetComponent<Button>().navigation.selectOnUp;

                    lastButton.GetComponent<Button>().navigation = keyNavegation;
                    lastButton.KeyNavegation = keyNavegation;
                    
                    keyNavegation.selectOnDown = null;
                    keyNavegation.selectOnUp = lastButton.GetComponent<Button>();
                    widget.GetComponent<Button>().navigation = keyNavegation;
                    widget.KeyNavegation = keyNavegation;
                }
                
                
                // Values are re-read from the original parameter, kept only if the template lists
                // them, and sorted by their position in the template. For template values [B, A]
                // and original values [A, B, C] the result is [B, A]. A template value missing
                // from the original is dropped.
                List<string> exercisePossibleValues = exerciseParameters[z].values.ToList();

                param.Values = _originalParamDB.GetClonedParamByID(param.key).Values
                    .Where(exerciseParamValue => exercisePossibleValues.Contains(exerciseParamValue.Value))
                    .OrderBy(exerciseParamValue => exercisePossibleValues.IndexOf(exerciseParamValue.Value))
                    .ToArray();

                if (param.key.Equals("SCENARIO"))
                {
                    // The category comes from the working DB's first VEHICLE_TYPE value. That
                    // value is already template-narrowed only if VEHICLE_TYPE appeared earlier in
                    // the template.
                    _vehicleType = vehicleDb.GetByMenuKey(_paramDB.GetParamByID("VEHICLE_TYPE").Values[0].Value).VehicleType();
                    
                    // Both arrays are indexed by position in the template, so the results keep
                    // template order. For template values [A, OffRoadLand, B], both arrays get A
                    // at 0 and B at 2, only the second gets OffRoadLand at 1, and
                    // filteredScenarios becomes [A, B] once empty slots are dropped.
                    ExerciseParamValue[] allScenariosFiltered = new ExerciseParamValue[exercisePossibleValues.Count];
                    ExerciseParamValue[] allScenariosWithOffRoadFiltered = new ExerciseParamValue[exercisePossibleValues.Count];
                    
                    allScenarios = new List<ExerciseParamValue>(_originalParamDB.GetParamByID("SCENARIO").Values);
                    foreach (ExerciseParamValue item in allScenarios)
                    {
                        if (exercisePossibleValues.Contains(item.Value))
                        {
                            int indexSpawn = exercisePossibleValues.IndexOf(item.Value);
                            ExerciseParamValue newItem = new ExerciseParamValue();
                            
                            // The value returned by CopyExerciseParamValue is the one stored in
                            // both arrays.
                            newItem = newItem.CopyExerciseParamValue(item);
                            allScenariosWithOffRoadFiltered[indexSpawn] = newItem;
                            
                            if (!item.Value.Equals("OffRoadLand"))
                            {
                                allScenariosFiltered[indexSpawn] = newItem;
                            }
                        }
                    }

                    allScenarios = allScenariosWithOffRoadFiltered.ToList();
                    filteredScenarios = allScenariosFiltered.Where(x => x != null).ToList();

                    // The first scenario in template order becomes the initial selection.
                    // SelectionLogicScene updates the scene field and sets traffic visibility from
                    // it.
                    currentScene = param.Values[0].Value;
                    SelectionLogicScene(param.Values[0]);
                }
                else if (param.key.Equals("WEATHER_TYPE"))
                {
                    // The first weather value becomes the initial selection and sets the
                    // intensity, snow and chains flags.
                    currentWeatherType = param.Values[0].Value;
                    selectionLogicWeatherType(param.Values[0]);
                }
                else if (param.key.Equals("SPAWN_POINT"))
                {
                    // Only spawn points whose Reference equals the initially selected scenario are
                    // kept.
                    param.Values = param.Values.Where(exerciseParamValue => exerciseParamValue.Reference.Equals(currentScene)).ToArray();
                }
                else if (param.key.Equals("TRAFFIC_INTENSITY"))
                {
                    allTrafficLevels = new List<ExerciseParamValue>(_originalParamDB.GetParamByID("TRAFFIC_INTENSITY").Values);
                }
                else if (param.key.Equals("VEHICLE_TYPE"))
                {
                    // Vehicle flags must be set before TRANSMISSION_TYPE and CHARGE_TYPE are
                    // filtered, so VEHICLE_TYPE must precede them in the template. RefreshScenario
                    // also reads allScenarios and indexes menuButtons["SCENARIO"] when SCENARIO is
                    // in the template, so SCENARIO must precede VEHICLE_TYPE.
                    selectionLogicTypeOfVehicle(param.Values[0]);
                    RefreshScenario();
                }
                else if (param.key.Equals("TRANSMISSION_TYPE"))
                {
                    List<ExerciseParamValue> transmissionValues = new List<ExerciseParamValue>();

                    // The full list is reversed when its first value differs from the template's
                    // first. For a two-entry list this matches template order. Example: full list
                    // [X, Y] and template [Y, X] give [Y, X]; if the vehicle supports only X, the
                    // widget offers [X].
                    allTransmissionTypes = new List<ExerciseParamValue>(_originalParamDB.GetParamByID("TRANSMISSION_TYPE").Values);
                    allTransmissionTypesExercise = param.Values.ToList();
                        
                    if (allTransmissionTypes[0].Value != param.Values[0].Value)
                        allTransmissionTypes.Reverse();

                    foreach (ExerciseParamValue item in allTransmissionTypes)
                    {
                        if (transmissionTypeByVehicle.Contains(item.Value) && allTransmissionTypesExercise.Exists(x => x.Value == item.Value))
                        {
                            // Offered entries are new ExerciseParamValue objects built from the
                            // original's fields. MiniIcon and HeadBackground are not constructor
                            // arguments, so they are assigned separately.
                            ExerciseParamValue newItem = new ExerciseParamValue(
                                item.ID,
                                item.Title,
                                item.Description,
                                item.Value,
                                item.ShowValueAs,
                                item.Icon,
                                item.Atlas,
                                item.AdditionalInfo);

                            newItem.MiniIcon = item.MiniIcon;
                            newItem.HeadBackground = item.HeadBackground;

                            transmissionValues.Add(newItem);
                        }
                    }
                    param.Values = transmissionValues.ToArray();
                }
                else if (param.key.Equals("CHARGE_TYPE"))
                {
                    List<ExerciseParamValue> loadTypeValues = new List<ExerciseParamValue>();

                    // Keeps, in original order, the charge types whose value is in
                    // chargeTypeParam. With no charge offered, that list holds only
                    // "DIVISIBLE_SOLID", so at most that entry remains.
                    allChargeTypes = new List<ExerciseParamValue>(_originalParamDB.GetParamByID("CHARGE_TYPE").Values);

                    foreach (ExerciseParamValue item in allChargeTypes)
                    {
                        if (chargeTypeParam.Contains(item.Value))
                        {
                            ExerciseParamValue newItem = new ExerciseParamValue(
                                item.ID,
                                item.Title,
                                item.Description,
                                item.Value,
                                item.ShowValueAs,
                                item.Icon,
                                item.Atlas,
                                item.AdditionalInfo);

                            newItem.MiniIcon = item.MiniIcon;
                            newItem.HeadBackground = item.HeadBackground;

                            loadTypeValues.Add(newItem);
                        }
                    }
                    param.Values = loadTypeValues.ToArray();
                }
                else if (param.key.Equals("SNOW_THICKNESS"))
                {
                    // The snow list is cached in full; RefreshWeatherComponents narrows the widget
                    // again for icy weather. The first value also sets traffic visibility,
                    // overriding the scenario's setting when SNOW_THICKNESS comes later in the
                    // template.
                    allThicknessOfSnow = new List<ExerciseParamValue>(_originalParamDB.GetParamByID("SNOW_THICKNESS").Values);
                    selectionLogicThicknessOfSnow(param.Values[0]);
                }

                // ApplyData runs after the branch-specific narrowing, so the widget receives the
                // final list.
                widget.ApplyData(param);

                lastUnselectableButton = widget.GetComponent<Button>();
                lastButton = widget;

                // Registration comes last, so a parameter's own widget is not yet in menuButtons
                // while its branch above runs.
                menuButtons.Add(param.key, widget);
            }

            // Closes the chain. The last widget's Down goes to Accept, and Accept's Up goes back
            // to the last widget while Accept keeps its own Down. For a template [P1, P2] the
            // result is Cancel↓P1, P1↑Cancel↓P2, P2↑P1↓Accept, Accept↑P2. With an empty template
            // Cancel and Accept keep their links.
            if (lastButton != null)
            {
                Navigation keyNavegation = new Navigation();

                keyNavegation.mode = Navigation.Mode.Explicit;
                keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton;
                keyNavegation.selectOnUp = lastButton.GetComponent<Button>().navigation.selectOnUp;
                
                lastButton.GetComponent<Button>().navigation = keyNavegation;
                lastButton.KeyNavegation = keyNavegation;

                keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton.navigation.selectOnDown;
                keyNavegation.selectOnUp = lastButton.GetComponent<Button>();
                
                freePracticeDescriptor.AcceptButton.navigation = keyNavegation;
            }

            // Scene, then weather, then the remaining widgets with publish set. This order lets
            // transmission and charge widgets receive their lists and the vehicle type be
            // republished only after every flag has been derived.
            RefreshSceneComponents();
            RefreshWeatherComponents();
            RefreshComponent(true);

            // Sprites change only if the atlas is already loaded. The first header gets the FIRST
            // sprite when the template has more than one parameter, otherwise ALONE.
            if (firstUnselectableButton != null && atlas != null)
            {
                Button buttonHeadFirst = firstUnselectableButton.GetComponent<Button>();
                if (exerciseParameters.Length > 1)
                {
                    HSelectionButton.ChangeSprite(buttonHeadFirst, BUTTON_POSITION_SPRITE.FIRST, atlas);
                }
                else
                    HSelectionButton.ChangeSprite(buttonHeadFirst, BUTTON_POSITION_SPRITE.ALONE, atlas);
            }

            // The last parameter widget's button gets the LAST sprite, unless it is the same
            // button as the first header.
            if (lastUnselectableButton != null && atlas != null)
            {
                Button buttonHeadLast = lastUnselectableButton.GetComponent<Button>();
                if (lastUnselectableButton != firstUnselectableButton)
                    HSelectionButton.ChangeSprite(buttonHeadLast, BUTTON_POSITION_SPRITE.LAST, atlas);
            }

            Debug.Log("END: Showing component [" + ComponentID + "]");

            // Layout is forced again because widgets were created and some hidden since the first
            // layout pass.
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();

            // Focus starts on the first parameter widget. With an empty template nothing is
            // selected.
            if (firstButton != null)
                EventSystem.current.SetSelectedGameObject(firstButton.gameObject);

        }

        void OnParamValueChange(ExerciseParamValue paramValue)
        {
            // Events are ignored until ShowComponent has filled menuButtons. Each branch compares
            // the incoming value with the stored current value, so repeating the current value has
            // no effect.
            if (menuButtons.Count > 0)
            {
                if (paramValue.ID.Equals("vehicleType"))
                {
                    if (!paramValue.Value.Equals(currentVehicleType))
                    {
                        // Computed before selectionLogicTypeOfVehicle overwrites _vehicleType. The
                        // scenario list depends only on the vehicle category, so switching between
                        // two vehicles of the same category skips RefreshScenario.
                        bool change = (_vehicleType != vehicleDb.GetByMenuKey(paramValue.Value).VehicleType());

                        selectionLogicTypeOfVehicle(paramValue);
                        // publish is true, so transmission and charge widgets are refilled and the
                        // vehicle type is republished. If that republished value reaches this
                        // method, the equality check above ignores it.
                        RefreshComponent(true);

                        if (change)
                            RefreshScenario();
                    }

                }
                else if (paramValue.ID.Equals("weatherType"))
                {
                    if (!paramValue.Value.Equals(currentWeatherType))
                    {
                        // Weather changes intensity visibility and snow thickness options, and
                        // through hasChainsForCurrentWeather also the CHAINS widget and the links
                        // around ESP, PARKING_SENSOR, BRAKE_ASSISTANT and INCLINOMETER.
                        // RefreshComponent runs with publish false, so transmission and charge
                        // widgets are not re-applied.
                        selectionLogicWeatherType(paramValue);

                        RefreshWeatherComponents();

                        RefreshComponent(false);
                    }
                }
                else if (paramValue.ID.Equals("scenario"))
                {
                    if (!paramValue.Value.Equals(currentScene))
                    {
                        // A new scenario changes traffic visibility. Both the weather block,
                        // through the DAYTIME links, and the scene block, through
                        // TRAFFIC_INTENSITY and its neighbours, depend on it.
                        SelectionLogicScene(paramValue);

                        RefreshWeatherComponents();
                        RefreshSceneComponents();
                    }
                }
                else if (paramValue.ID.Equals("snowThickness"))
                {
                    if (!paramValue.Value.Equals(currentThicknessOfSnow))
                    {
                        // Snow thickness changes only traffic visibility, so only the scene block
                        // is refreshed.
                        selectionLogicThicknessOfSnow(paramValue);

                        RefreshSceneComponents();
                    }
                }
            }
        }

        void OnClickFromOkButton(HWID_ExerciseParameterHSelectionButton button)
        {
            // Whatever button raised the event, focus moves to Accept.
            EventSystem.current.SetSelectedGameObject(freePracticeDescriptor.AcceptButton.gameObject);
        }

        void selectionLogicThicknessOfSnow(ExerciseParamValue thicknessOfSnow)
        {
            currentThicknessOfSnow = thicknessOfSnow.Value;

            // Traffic is shown only when the thickness string is exactly "0.0". Any other value,
            // for example "0.5", hides it, even if the scenario has traffic.
            trafficParameterVisibility = currentThicknessOfSnow.Equals("0.0");
        }

        void selectionLogicWeatherType(ExerciseParamValue weatherType)
        {
            // HasIntensity and AllowsChains are strings compared with "1", so any other value
            // counts as false. hasThicknessOfSnow is false only when the weather value equals the
            // Icy enum name upper-cased, "ICY".
            currentWeatherType = weatherType.Value;

            weatherIntensity = weatherType.HasIntensity.Equals("1");
            hasThicknessOfSnow = !weatherType.Value.Equals(VehicleDynamics.WeatherGroundMaterialData.Weather.Icy.ToString().ToUpper());
            weatherAllowsChains = weatherType.AllowsChains.Equals("1");

            // Recomputed here because the weather half of the condition may have changed while the
            // vehicle half stays the same.
            hasChainsForCurrentWeather = hasChainsAvailable && weatherAllowsChains;
        }

        void selectionLogicTypeOfVehicle(ExerciseParamValue vehicleType)
        {
            currentVehicleType = vehicleType.Value;

            // A null value falls back to "RIGID_TRUCK" before any database lookup. Every flag
            // below is read from the vehicle database entry for that menu key.
            if (currentVehicleType == null)
                currentVehicleType = "RIGID_TRUCK";
            
            // Cleared and refilled so the list always matches the selected vehicle.
            transmissionTypeByVehicle.Clear();
            
            foreach(TransmissionType item in vehicleDb.GetByMenuKey(currentVehicleType).TransmissionTypeList())
            {
                transmissionTypeByVehicle.Add(item.ToString());
            }

            chargeTypeParam.Clear();

            // Charge is offered only when the template has WEIGHT_CHARGE and the vehicle allows a
            // load. Otherwise the charge list is the single "DIVISIBLE_SOLID" value, which the
            // CHARGE_TYPE filtering then uses.
            hasChargeType = exerciseWithLoadParams && vehicleDb.GetByMenuKey(currentVehicleType).AllowableLoadType();
            if (hasChargeType)
            {
                foreach (LoadTypeId item in vehicleDb.GetByMenuKey(currentVehicleType).AllowableLoadTypeList())
                {
                    chargeTypeParam.Add(item.ToString());
                }
            }
            else
                chargeTypeParam.Add("DIVISIBLE_SOLID");

            hasBlindSpot = vehicleDb.GetByMenuKey(currentVehicleType).BlindSpotOnBoardOnBoard();
            hasCruiseSpeed = vehicleDb.GetByMenuKey(currentVehicleType).CruiseSpeedOnBoard();
            hasParkingSensor = vehicleDb.GetByMenuKey(currentVehicleType).ParkingSensorOnBoard();
            hasSpeedLimiter = vehicleDb.GetByMenuKey(currentVehicleType).SpeedLimiterOnBoard();
            hasChargeViscosity = vehicleDb.GetByMenuKey(currentVehicleType).AllowableLoadViscosity();
            hasChainsAvailable = vehicleDb.GetByMenuKey(currentVehicleType).HasChainsAvailable();
            // Recomputed because the vehicle's chains capability may change while the weather flag
            // stays.
            hasChainsForCurrentWeather = hasChainsAvailable && weatherAllowsChains;
            hasInclinometer = vehicleDb.GetByMenuKey(currentVehicleType).Inclinometer();
            hasBrakeAssistant = vehicleDb.GetByMenuKey(currentVehicleType).BrakeAssistantDevice();

            // These replace the true defaults from Initialize. They are read whether or not charge
            // is offered, so position widgets can be shown even when hasChargeType is false.
            hasChargeLongitudinalPosition = vehicleDb.GetByMenuKey(currentVehicleType).LongitudinalLoadPosition();
            hasChargeLateralPosition = vehicleDb.GetByMenuKey(currentVehicleType).LateralLoadPosition();
            hasChargeVerticalPosition = vehicleDb.GetByMenuKey(currentVehicleType).VerticalLoadPosition();

            // Stored last. OnParamValueChange has already compared the old value with the new
            // category before calling this method.
            _vehicleType = vehicleDb.GetByMenuKey(currentVehicleType).VehicleType();
        }


        void SelectionLogicScene(ExerciseParamValue currentScenary)
        {
            currentScene = currentScenary.Value;

            // Traffic is shown only when the scenario's HasTraffic string is "1".
            trafficParameterVisibility = currentScenary.HasTraffic.Equals("1");
        }

        /// <summary>
        /// Walks the template and, for the weather-related keys present, sets visibility and values
        /// and rewrites Button.navigation from the stored baselines. When intensity is off, a
        /// WEATHER_INTENSITY widget must exist if WEATHER_TYPE or DAYTIME is in the template,
        /// because their links read its baseline.
        /// </summary>
        public void RefreshWeatherComponents()
        {
            for (int j = 0; j < exerciseParameters.Length; j++)
            {
                ExerciseParam param = _paramDB.GetParamByID(exerciseParameters[j].key);

                if (param.key.Equals("WEATHER_TYPE"))
                {
                    if (!weatherIntensity)
                    {
                        // With intensity off, WEATHER_TYPE's Down takes the hidden
                        // WEATHER_INTENSITY's baseline Down. That skips exactly one widget, which
                        // fits only when WEATHER_INTENSITY directly follows WEATHER_TYPE in the
                        // template.
                        var previousButton = menuButtons["WEATHER_INTENSITY"].KeyNavegation.selectOnDown;

                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnDown = previousButton;
                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                    else
                    {
                        // With intensity on, the baseline links are restored.
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                }
                else if(param.key.Equals("WEATHER_INTENSITY"))
                {
                    if (!weatherIntensity)
                    {
                        // A hidden intensity is forced to "NONE" through SetParamValue. Showing it
                        // again gives the widget the parameter's own values back.
                        menuButtons[param.key].gameObject.SetActive(false);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetParamValue(param.key, "NONE");
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetExerciseParam(param);
                    }
                }
                else if (param.key.Equals("DAYTIME"))
                {
                    // Up skips a hidden WEATHER_INTENSITY by taking its baseline Up. Down skips a
                    // hidden TRAFFIC_INTENSITY by taking its baseline Down, but only when the menu
                    // has no WIND_INTENSITY key; otherwise the baseline Down is kept.
                    Navigation keyNavegation = new Navigation();

                    keyNavegation.mode = Navigation.Mode.Explicit;

                    if (!weatherIntensity)
                        keyNavegation.selectOnUp = menuButtons["WEATHER_INTENSITY"].KeyNavegation.selectOnUp;
                    else
                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                    if (!trafficParameterVisibility && !menuButtons.ContainsKey("WIND_INTENSITY"))
                        keyNavegation.selectOnDown = menuButtons["TRAFFIC_INTENSITY"].KeyNavegation.selectOnDown;
                    else
                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;

                    menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                }
                else if(param.key.Equals("SNOW_THICKNESS"))
                {
                    // For icy weather only the first "0.0" entry is offered, as a new object.
                    // Otherwise the full original list returns. The widget is re-applied in both
                    // cases so it drops or regains the other thicknesses.
                    if (!hasThicknessOfSnow)
                    {
                        List<ExerciseParamValue> thicknessValues = new List<ExerciseParamValue>();

                        foreach (ExerciseParamValue item in allThicknessOfSnow)
                        {
                            if(item.Value == "0.0")
                            {
                                ExerciseParamValue newItem = new ExerciseParamValue(
                                    item.ID,
                                    item.Title,
                                    item.Description,
                                    item.Value,
                                    item.ShowValueAs,
                                    item.Icon,
                                    item.Atlas,
                                    item.AdditionalInfo);

                                newItem.MiniIcon = item.MiniIcon;
                                newItem.HeadBackground = item.HeadBackground;

                                thicknessValues.Add(newItem);
                                break;
                            }
                        }
                        param.Values = thicknessValues.ToArray();
                    }
                    else
                        param.Values = allThicknessOfSnow.ToArray();

                    ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).ApplyData(param);
                }
            }
        }

        /// <summary>
        /// OFF_ROAD and MILITARY vehicles get every template scenario; other categories get the
        /// list without OffRoadLand. If OffRoadLand was selected and is no longer offered, the
        /// first remaining scenario is selected, and the weather and scene blocks are refreshed
        /// because traffic visibility may change.
        /// </summary>
        public void RefreshScenario()
        {
            for (int j = 0; j < exerciseParameters.Length; j++)
            {
                ExerciseParam param = _paramDB.GetParamByID(exerciseParameters[j].key);

                if (param.key.Equals("SCENARIO"))
                {
                    param.Values = (_vehicleType == VehicleType.OFF_ROAD || _vehicleType == VehicleType.MILITARY) ? allScenarios.ToArray() : filteredScenarios.ToArray();

                    if (currentScene == "OffRoadLand" && _vehicleType != VehicleType.OFF_ROAD && _vehicleType != VehicleType.MILITARY)
                    {
                        currentScene = param.Values[0].Value;

                        SelectionLogicScene(param.Values[0]);

                        RefreshWeatherComponents();
                        RefreshSceneComponents();
                    }

                    ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).ApplyData(param);
                }
            }
        }
        /// <summary>
        /// Handles the keys that depend on trafficParameterVisibility. It hides or shows
        /// TRAFFIC_INTENSITY and makes its neighbours jump over it while hidden.
        /// </summary>
        public void RefreshSceneComponents()
        {
            for (int j = 0; j < exerciseParameters.Length; j++)
            {
                ExerciseParam param = _paramDB.GetParamByID(exerciseParameters[j].key);

                if (param.key.Equals("WIND_DIRECTION"))
                {
                    if (!trafficParameterVisibility)
                    {
                        // With traffic hidden, WIND_DIRECTION's Down takes TRAFFIC_INTENSITY's
                        // baseline Down. That skips exactly one widget, which fits only when
                        // TRAFFIC_INTENSITY directly follows WIND_DIRECTION.
                        var previousButton = menuButtons["TRAFFIC_INTENSITY"].KeyNavegation.selectOnDown;

                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnDown = previousButton;
                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                    else
                    {
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                }
                else if (param.key.Equals("TRAFFIC_INTENSITY"))
                {
                    if (!trafficParameterVisibility)
                    {
                        // A hidden traffic widget is forced to "0.00" through SetParamValue.
                        // Showing it restores the parameter's values.
                        menuButtons[param.key].gameObject.SetActive(false);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetParamValue(param.key, "0.00");
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetExerciseParam(param);
                    }
                }
                else if (param.key.Equals("VEHICLE_TYPE"))
                {
                    // With traffic hidden, VEHICLE_TYPE's Up is taken from the first key present
                    // in the listed order, starting with TRAFFIC_INTENSITY's baseline Up. If none
                    // is present, Up stays unset. The checks test key presence, not whether a
                    // widget is active.
                    if (!trafficParameterVisibility)
                    {
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                        if (menuButtons.ContainsKey("TRAFFIC_INTENSITY"))
                            keyNavegation.selectOnUp = (menuButtons["TRAFFIC_INTENSITY"].KeyNavegation.selectOnUp);
                        else if(menuButtons.ContainsKey("WIND_DIRECTION"))
                            keyNavegation.selectOnUp = (menuButtons["WIND_DIRECTION"].KeyNavegation.selectOnUp);
                        else if (menuButtons.ContainsKey("WIND_INTENSITY"))
                            keyNavegation.selectOnUp = (menuButtons["WIND_INTENSITY"].KeyNavegation.selectOnUp);
                        else if (menuButtons.ContainsKey("DAYTIME"))
                            keyNavegation.selectOnUp = (menuButtons["DAYTIME"].KeyNavegation.selectOnUp);
                        else if (menuButtons.ContainsKey("WEATHER_TYPE"))
                            keyNavegation.selectOnUp = (menuButtons["WEATHER_TYPE"].KeyNavegation.selectOnUp);
                        else if (menuButtons.ContainsKey("SPAWN_POINT"))
                            keyNavegation.selectOnUp = (menuButtons["SPAWN_POINT"].KeyNavegation.selectOnDown);
                        else if (menuButtons.ContainsKey("SESSION_TIME"))
                            keyNavegation.selectOnUp = (menuButtons["SESSION_TIME"].KeyNavegation.selectOnUp);

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                    else
                    {
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the vehicle and weather flags to the vehicle-dependent widgets. It refills the
        /// transmission and charge lists, shows or hides the charge, device and chains widgets, and
        /// rewrites Button.navigation from the baselines so Up/Down skip hidden entries. With
        /// publish false the lists are still recomputed, but the transmission and charge widgets
        /// are not re-applied and the vehicle type is not republished.
        /// </summary>
        public void RefreshComponent(bool publish)
        {
            ExerciseParam vehicleTypeParam = null;

            for (int j = 0; j < exerciseParameters.Length; j++)
            {
                ExerciseParam param = _paramDB.GetParamByID(exerciseParameters[j].key);

                if (param.key.Equals("VEHICLE_TYPE"))
                {
                    // Remembered so its publication happens after all other widgets have been
                    // updated.
                    vehicleTypeParam = param;
                }
                else if (param.key.Equals("TRANSMISSION_TYPE"))
                {
                    List<ExerciseParamValue> transmissionValues = new List<ExerciseParamValue>();

                    // Same rule as in ShowComponent. A transmission is offered only when the
                    // vehicle supports it and the template lists it, in the order of the possibly
                    // reversed full list.
                    foreach (ExerciseParamValue item in allTransmissionTypes)
                    {
                        if (transmissionTypeByVehicle.Contains(item.Value) && allTransmissionTypesExercise.Exists(x => x.Value == item.Value))
                        {
                            ExerciseParamValue newItem = new ExerciseParamValue(
                                item.ID,
                                item.Title,
                                item.Description,
                                item.Value,
                                item.ShowValueAs,
                                item.Icon,
                                item.Atlas,
                                item.AdditionalInfo);

                            newItem.MiniIcon = item.MiniIcon;
                            newItem.HeadBackground = item.HeadBackground;

                            transmissionValues.Add(newItem);
                        }
                    }
                    param.Values = transmissionValues.ToArray();

                    if (publish)
                    {
                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).ApplyData(param);
                    }

                    // Without charge, TRANSMISSION_TYPE's Down skips the whole charge block. It
                    // goes to the first present key among ABS, ASR, TC, ESP, SPEED_LIMITER,
                    // PARKING_SENSOR, BRAKE_ASSISTANT and INCLINOMETER, or else to Accept.
                    // Presence is checked by key, not by visibility.
                    if (!hasChargeType)
                    {
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        if (menuButtons.ContainsKey("ABS"))
                        {
                            keyNavegation.selectOnDown = menuButtons["ABS"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("ASR"))
                        {
                            keyNavegation.selectOnDown = menuButtons["ASR"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("TC"))
                        {
                            keyNavegation.selectOnDown = menuButtons["TC"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("ESP"))
                        {
                            keyNavegation.selectOnDown = menuButtons["ESP"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("SPEED_LIMITER"))
                        {
                            keyNavegation.selectOnDown = menuButtons["SPEED_LIMITER"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("PARKING_SENSOR"))
                        {
                            keyNavegation.selectOnDown = menuButtons["PARKING_SENSOR"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("BRAKE_ASSISTANT"))
                        {
                            keyNavegation.selectOnDown = menuButtons["BRAKE_ASSISTANT"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("INCLINOMETER"))
                        {
                            keyNavegation.selectOnDown = menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>();
                        }
                        else
                            keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton;

                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                    else
                    {
                        // With charge offered, the baseline links come back.
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                }
                else if (param.key.Equals("CHARGE_TYPE"))
                {
                    if (!hasChargeType)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);
                    }
                    else
                    {
                        // The charge list is rebuilt each time charge is offered, since
                        // chargeTypeParam changes with the vehicle.
                        List<ExerciseParamValue> loadTypeValues = new List<ExerciseParamValue>();

                        foreach (ExerciseParamValue item in allChargeTypes)
                        {
                            if (chargeTypeParam.Contains(item.Value))
                            {
                                ExerciseParamValue newItem = new ExerciseParamValue(
                                    item.ID,
                                    item.Title,
                                    item.Description,
                                    item.Value,
                                    item.ShowValueAs,
                                    item.Icon,
                                    item.Atlas,
                                    item.AdditionalInfo);

                                newItem.MiniIcon = item.MiniIcon;
                                newItem.HeadBackground = item.HeadBackground;

                                loadTypeValues.Add(newItem);
                            }
                        }
                        param.Values = loadTypeValues.ToArray();

                        menuButtons[param.key].gameObject.SetActive(true);

                        if (publish)
                        {
                            ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).ApplyData(param);
                        }
                    }
                }
                else if (param.key.Equals("WEIGHT_CHARGE"))
                {
                    // When no viscosity widget is shown, WEIGHT_CHARGE's Down goes to the first
                    // enabled load position: vertical, lateral, then longitudinal. With none
                    // enabled it skips to the first present device key or Accept. The chosen
                    // position widget must exist in the menu. With viscosity, the baseline is
                    // kept.
                    if (!hasChargeType)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (!hasChargeViscosity)
                        {
                            if (!hasChargeVerticalPosition && !hasChargeLateralPosition && !hasChargeLongitudinalPosition)
                            {
                                Navigation keyNavegation = new Navigation();
                                keyNavegation.mode = Navigation.Mode.Explicit;

                                if (menuButtons.ContainsKey("ABS"))
                                {
                                    keyNavegation.selectOnDown = menuButtons["ABS"].gameObject.GetComponent<Button>();
                                }
                                else if (menuButtons.ContainsKey("ASR"))
                                {
                                    keyNavegation.selectOnDown = menuButtons["ASR"].gameObject.GetComponent<Button>();
                                }
                                else if (menuButtons.ContainsKey("TC"))
                                {
                                    keyNavegation.selectOnDown = menuButtons["TC"].gameObject.GetComponent<Button>();
                                }
                                else if (menuButtons.ContainsKey("ESP"))
                                {
                                    keyNavegation.selectOnDown = menuButtons["ESP"].gameObject.GetComponent<Button>();
                                }
                                else if (menuButtons.ContainsKey("SPEED_LIMITER"))
                                {
                                    keyNavegation.selectOnDown = menuButtons["SPEED_LIMITER"].gameObject.GetComponent<Button>();
                                }
                                else if (menuButtons.ContainsKey("PARKING_SENSOR"))
                                {
                                    keyNavegation.selectOnDown = menuButtons["PARKING_SENSOR"].gameObject.GetComponent<Button>();
                                }
                                else if (menuButtons.ContainsKey("BRAKE_ASSISTANT"))
                                {
                                    keyNavegation.selectOnDown = menuButtons["BRAKE_ASSISTANT"].gameObject.GetComponent<Button>();
                                }
                                else
                                    keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton;

                                keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                                menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                            }
                            else
                            {
                                Navigation keyNavegation = new Navigation();
                                keyNavegation.mode = Navigation.Mode.Explicit;

                                if (hasChargeVerticalPosition)
                                {
                                    keyNavegation.selectOnDown = menuButtons["VERT_POSITION_CHARGE"].gameObject.GetComponent<Button>();
                                }
                                else if (hasChargeLateralPosition)
                                {
                                    keyNavegation.selectOnDown = menuButtons["LAT_POSITION_CHARGE"].gameObject.GetComponent<Button>();
                                }
                                else if (hasChargeLongitudinalPosition)
                                {
                                    keyNavegation.selectOnDown = menuButtons["POSITION_CHARGE"].gameObject.GetComponent<Button>();
                                }

                                keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                                menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                            }
                        }
                        else
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                            keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                            menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }

                        menuButtons[param.key].gameObject.SetActive(true);
                    }
                }
                else if (param.key.Equals("CHARGE_VISCOSITY"))
                {
                    // Shown only when both charge and viscosity are available. Its Down then
                    // follows the same rule as WEIGHT_CHARGE: the first enabled position widget,
                    // else the first present device key, else Accept.
                    if (!hasChargeType)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);
                    }
                    else if (!hasChargeViscosity)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);
                    }
                    else
                    {
                        if (!hasChargeVerticalPosition && !hasChargeLateralPosition && !hasChargeLongitudinalPosition)
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            if (menuButtons.ContainsKey("ABS"))
                            {
                                keyNavegation.selectOnDown = menuButtons["ABS"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("ASR"))
                            {
                                keyNavegation.selectOnDown = menuButtons["ASR"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("TC"))
                            {
                                keyNavegation.selectOnDown = menuButtons["TC"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("ESP"))
                            {
                                keyNavegation.selectOnDown = menuButtons["ESP"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("SPEED_LIMITER"))
                            {
                                keyNavegation.selectOnDown = menuButtons["SPEED_LIMITER"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("PARKING_SENSOR"))
                            {
                                keyNavegation.selectOnDown = menuButtons["PARKING_SENSOR"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("BRAKE_ASSISTANT"))
                            {
                                keyNavegation.selectOnDown = menuButtons["BRAKE_ASSISTANT"].gameObject.GetComponent<Button>();
                            }
                            else
                                keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton;


                            keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                            menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }
                        else
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            if (hasChargeVerticalPosition)
                            {
                                keyNavegation.selectOnDown = menuButtons["VERT_POSITION_CHARGE"].gameObject.GetComponent<Button>();
                            }
                            else if (hasChargeLateralPosition)
                            {
                                keyNavegation.selectOnDown = menuButtons["LAT_POSITION_CHARGE"].gameObject.GetComponent<Button>();
                            }
                            else if (hasChargeLongitudinalPosition)
                            {
                                keyNavegation.selectOnDown = menuButtons["POSITION_CHARGE"].gameObject.GetComponent<Button>();
                            }

                            keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                            menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }

                        menuButtons[param.key].gameObject.SetActive(true);
                    }
                }
                else if (param.key.Equals("VERT_POSITION_CHARGE"))
                {
                    if (!hasChargeVerticalPosition)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);
                    }
                    else
                    {
                        // Up goes to the baseline Down of CHARGE_TYPE, or of VEHICLE_TYPE when no
                        // charge is offered, which is the widget that directly follows that key in
                        // the template.
                        if (!hasChargeType)
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                            keyNavegation.selectOnUp = menuButtons["VEHICLE_TYPE"].KeyNavegation.selectOnDown;

                            menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }
                        else
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                            keyNavegation.selectOnUp = menuButtons["CHARGE_TYPE"].KeyNavegation.selectOnDown;

                            menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }

                        menuButtons[param.key].gameObject.SetActive(true);
                    }
                }
                else if (param.key.Equals("LAT_POSITION_CHARGE"))
                {
                    // Only visibility changes here. The lateral widget keeps the links set in
                    // ShowComponent.
                    if (!hasChargeLateralPosition)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);
                    }
                }
                else if (param.key.Equals("POSITION_CHARGE"))
                {
                    if (!hasChargeLongitudinalPosition)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);
                    }
                    else
                    {
                        // With the lateral widget hidden, Up steps back to vertical, then
                        // viscosity, then WEIGHT_CHARGE, whichever comes first by flag. With the
                        // lateral widget shown, Up goes to it.
                        if (!hasChargeLateralPosition)
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            if(hasChargeVerticalPosition)
                                keyNavegation.selectOnUp = menuButtons["VERT_POSITION_CHARGE"].gameObject.GetComponent<Button>();
                            else if(hasChargeViscosity)
                                keyNavegation.selectOnUp = menuButtons["CHARGE_VISCOSITY"].gameObject.GetComponent<Button>();
                            else
                                keyNavegation.selectOnUp = menuButtons["WEIGHT_CHARGE"].gameObject.GetComponent<Button>();

                            keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;

                            menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }
                        else
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                            keyNavegation.selectOnUp = menuButtons["LAT_POSITION_CHARGE"].gameObject.GetComponent<Button>();

                            menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }

                        menuButtons[param.key].gameObject.SetActive(true);
                    }
                }
                else if (param.key.Equals("ABS") || param.key.Equals("TC"))
                {
                    // Up points at the lowest shown widget of the charge block, checked in order:
                    // longitudinal, lateral, vertical, viscosity. Only when none of those flags is
                    // set does hasChargeType decide between WEIGHT_CHARGE and TRANSMISSION_TYPE,
                    // or VEHICLE_TYPE when the template has no transmission. Down keeps the
                    // baseline.
                    Navigation keyNavegation = new Navigation();
                    keyNavegation.mode = Navigation.Mode.Explicit;

                    if (hasChargeLongitudinalPosition)
                    {
                        keyNavegation.selectOnUp = menuButtons["POSITION_CHARGE"].gameObject.GetComponent<Button>();
                    }
                    else if (hasChargeLateralPosition)
                    {
                        keyNavegation.selectOnUp = menuButtons["LAT_POSITION_CHARGE"].gameObject.GetComponent<Button>();
                    }
                    else if (hasChargeVerticalPosition)
                    {
                        keyNavegation.selectOnUp = menuButtons["VERT_POSITION_CHARGE"].gameObject.GetComponent<Button>();
                    }
                    else if(hasChargeViscosity)
                    {
                        keyNavegation.selectOnUp = menuButtons["CHARGE_VISCOSITY"].gameObject.GetComponent<Button>();
                    }
                    else if (!hasChargeType)
                    {
                        keyNavegation.selectOnUp = (menuButtons.ContainsKey("TRANSMISSION_TYPE")) 
                            ? menuButtons["TRANSMISSION_TYPE"].gameObject.GetComponent<Button>()
                            : menuButtons["VEHICLE_TYPE"].gameObject.GetComponent<Button>();
                    }
                    else
                    {
                        keyNavegation.selectOnUp = menuButtons["WEIGHT_CHARGE"].gameObject.GetComponent<Button>();
                    }
                    keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;

                    menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                }
                else if (param.key.Equals("ESP"))
                {
                    // ESP's Down depends on which devices below it are available. With a speed
                    // limiter the baseline is kept. Otherwise the nested checks test cruise speed,
                    // blind spot, brake assistant and chains in turn to find the next target.
                    if (!hasSpeedLimiter)
                    {
                        if (!hasCruiseSpeed)
                        {
                            if (!hasBlindSpot)
                            {
                                if (!hasBrakeAssistant)
                                {
                                    // No cruise speed, blind spot, brake assistant or chains: Down
                                    // goes to PARKING_SENSOR if the vehicle has one, then
                                    // INCLINOMETER, then BREATHALYZER_LEVEL or Accept.
                                    if (!hasChainsForCurrentWeather)
                                    {
                                        Navigation keyNavegation = new Navigation();
                                        keyNavegation.mode = Navigation.Mode.Explicit;

                                        if (hasParkingSensor)
                                        {
                                            keyNavegation.selectOnDown = menuButtons["PARKING_SENSOR"].gameObject.GetComponent<Button>();
                                        }
                                        else if (hasBrakeAssistant && menuButtons.ContainsKey("BRAKE_ASSISTANT"))
                                        {
                                            keyNavegation.selectOnDown = menuButtons["BRAKE_ASSISTANT"].gameObject.GetComponent<Button>();
                                        }
                                        else if (hasInclinometer && menuButtons.ContainsKey("INCLINOMETER"))
                                        {
                                            keyNavegation.selectOnDown = menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>();
                                        }
                                        else
                                        {
                                            bool breathalyzerLevel;
                                            
                                            // When the configuration value
                                            // Product_Has_BreathalyzerLevel is read and true, Down
                                            // goes to BREATHALYZER_LEVEL, which must then be in
                                            // the menu. Otherwise Down goes to Accept.
                                            if (_configuration.TryGetValue("Product_Has_BreathalyzerLevel", out breathalyzerLevel) && breathalyzerLevel)
                                            {
                                                keyNavegation.selectOnDown = menuButtons["BREATHALYZER_LEVEL"].gameObject.GetComponent<Button>();
                                            }
                                            else
                                            {
                                                keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton;
                                            }
                                        }
                                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                                    }
                                    else
                                    {
                                        // Chains available for this weather: Down prefers CHAINS
                                        // when its key is present, then INCLINOMETER, then
                                        // PARKING_SENSOR, then the breathalyzer-or-Accept choice.
                                        Navigation keyNavegation = new Navigation();
                                        keyNavegation.mode = Navigation.Mode.Explicit;

                                        if (menuButtons.ContainsKey("CHAINS"))
                                        {
                                            keyNavegation.selectOnDown = menuButtons["CHAINS"].gameObject.GetComponent<Button>();
                                        }
                                        else if (hasInclinometer && menuButtons.ContainsKey("INCLINOMETER"))
                                        {
                                            keyNavegation.selectOnDown = menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>();
                                        }
                                        else if (hasParkingSensor && menuButtons.ContainsKey("PARKING_SENSOR"))
                                        {
                                            keyNavegation.selectOnDown = menuButtons["PARKING_SENSOR"].gameObject.GetComponent<Button>();
                                        }
                                        else
                                        {
                                            bool breathalyzerLevel;
                                            
                                            if (_configuration.TryGetValue("Product_Has_BreathalyzerLevel", out breathalyzerLevel) && breathalyzerLevel)
                                            {
                                                keyNavegation.selectOnDown = menuButtons["BREATHALYZER_LEVEL"].gameObject.GetComponent<Button>();
                                            }
                                            else
                                            {
                                                keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton;
                                            }
                                        }
                                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                                    }
                                }
                                else
                                {
                                    // With a brake assistant but no cruise speed or blind spot,
                                    // Down tries PARKING_SENSOR, BRAKE_ASSISTANT, CHAINS and
                                    // INCLINOMETER in that order before the breathalyzer-or-Accept
                                    // choice.
                                    Navigation keyNavegation = new Navigation();
                                    keyNavegation.mode = Navigation.Mode.Explicit;

                                    if (hasParkingSensor && menuButtons.ContainsKey("PARKING_SENSOR"))
                                    {
                                        keyNavegation.selectOnDown = menuButtons["PARKING_SENSOR"].gameObject.GetComponent<Button>();
                                    }
                                    else if (menuButtons.ContainsKey("BRAKE_ASSISTANT"))
                                    {
                                        keyNavegation.selectOnDown = menuButtons["BRAKE_ASSISTANT"].gameObject.GetComponent<Button>();
                                    }
                                    else if (menuButtons.ContainsKey("CHAINS"))
                                    {
                                        keyNavegation.selectOnDown = menuButtons["CHAINS"].gameObject.GetComponent<Button>();
                                    }
                                    else if (hasInclinometer && menuButtons.ContainsKey("INCLINOMETER"))
                                    {
                                        keyNavegation.selectOnDown = menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>();
                                    }
                                    else
                                    {
                                        bool breathalyzerLevel;
                                            
                                        if (_configuration.TryGetValue("Product_Has_BreathalyzerLevel", out breathalyzerLevel) && breathalyzerLevel)
                                        {
                                            keyNavegation.selectOnDown = menuButtons["BREATHALYZER_LEVEL"].gameObject.GetComponent<Button>();
                                        }
                                        else
                                        {
                                            keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton;
                                        }
                                    }
                                    keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                                    menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                                }
                            }
                            else
                            {
                                Navigation keyNavegation = new Navigation();
                                keyNavegation.mode = Navigation.Mode.Explicit;

                                // Blind spot without cruise speed: Down takes PARKING_SENSOR's
                                // baseline Up, the widget directly above the parking sensor in the
                                // template.
                                keyNavegation.selectOnDown = menuButtons["PARKING_SENSOR"].KeyNavegation.selectOnUp;
                                keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                                menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                            }
                        }
                        else
                        {
                            if (!hasBlindSpot)
                            {
                                Navigation keyNavegation = new Navigation();
                                keyNavegation.mode = Navigation.Mode.Explicit;

                                // Cruise speed without blind spot: Down takes Accept's current Up,
                                // which ShowComponent set to the last parameter widget.
                                keyNavegation.selectOnDown = freePracticeDescriptor.AcceptButton.navigation.selectOnUp;
                                keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                                menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                            }
                            else
                            {
                                Navigation keyNavegation = new Navigation();
                                keyNavegation.mode = Navigation.Mode.Explicit;

                                // Cruise speed with blind spot: Down takes BLIND_SPOT_SENSOR's
                                // baseline Up, the widget directly above it in the template.
                                keyNavegation.selectOnDown = menuButtons["BLIND_SPOT_SENSOR"].KeyNavegation.selectOnUp;
                                keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                                menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                            }
                        }
                    }
                    else
                    {
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                        keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                        menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                }
                else if (param.key.Equals("SPEED_LIMITER"))
                {
                    // A hidden device is set to "DEACTIVATE" through SetParamValue, and showing it
                    // restores the parameter's values. CRUISE_SPEED, BLIND_SPOT_SENSOR,
                    // PARKING_SENSOR, CHAINS and INCLINOMETER follow the same pattern.
                    if (!hasSpeedLimiter)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);
                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetParamValue(param.key, "DEACTIVATE");
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);
                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetExerciseParam(param);
                    }
                }
                else if (param.key.Equals("CRUISE_SPEED"))
                {
                    if (!hasCruiseSpeed)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetParamValue(param.key, "DEACTIVATE");
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetExerciseParam(param);
                    }
                }
                else if (param.key.Equals("BLIND_SPOT_SENSOR"))
                {
                    if (!hasBlindSpot)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetParamValue(param.key, "DEACTIVATE");
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetExerciseParam(param);
                    }
                }
                else if (param.key.Equals("PARKING_SENSOR"))
                {
                    if (!hasParkingSensor)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetParamValue(param.key, "DEACTIVATE");
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetExerciseParam(param);
                    }
                    // Links are rewritten whether or not the parking sensor is visible. Starting
                    // from the baseline, Up is replaced when there is no blind spot. It then steps
                    // back by flag through cruise speed and speed limiter, then by key through
                    // ESP, ASR, TC, ABS, POSITION_CHARGE and TRANSMISSION_TYPE, else VEHICLE_TYPE.
                    Navigation keyNavegation = new Navigation();
                    keyNavegation.mode = Navigation.Mode.Explicit;

                    keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                    keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                    if (!hasBlindSpot)
                    {
                        if(hasCruiseSpeed)
                            keyNavegation.selectOnUp = menuButtons["CRUISE_SPEED"].gameObject.GetComponent<Button>();
                        else if(hasSpeedLimiter)
                            keyNavegation.selectOnUp = menuButtons["SPEED_LIMITER"].gameObject.GetComponent<Button>();
                        else if (menuButtons.ContainsKey("ESP"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ESP"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("ASR"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ASR"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("TC"))
                        {
                            keyNavegation.selectOnUp = menuButtons["TC"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("ABS"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ABS"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("POSITION_CHARGE"))
                        {
                            keyNavegation.selectOnUp = menuButtons["POSITION_CHARGE"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("TRANSMISSION_TYPE"))
                        {
                            keyNavegation.selectOnUp = menuButtons["TRANSMISSION_TYPE"].gameObject.GetComponent<Button>();
                        }
                        else
                            keyNavegation.selectOnUp = menuButtons["VEHICLE_TYPE"].gameObject.GetComponent<Button>();
                    }

                    // Without a brake assistant, Down goes to CHAINS, INCLINOMETER,
                    // BREATHALYZER_LEVEL or TIREDNESS_LEVEL, whichever is first available. If none
                    // applies, the baseline Down stays.
                    if (!hasBrakeAssistant)
                    {
                        if (hasChainsForCurrentWeather)
                        {
                            keyNavegation.selectOnDown = menuButtons["CHAINS"].gameObject.GetComponent<Button>();
                        }
                        else if (hasInclinometer)
                        {
                            keyNavegation.selectOnDown = menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("BREATHALYZER_LEVEL"))
                        {
                            keyNavegation.selectOnDown = menuButtons["BREATHALYZER_LEVEL"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("TIREDNESS_LEVEL"))
                        {
                            keyNavegation.selectOnDown = menuButtons["TIREDNESS_LEVEL"].gameObject.GetComponent<Button>();
                        }
                    }

                    menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                }
                else if (param.key.Equals("BRAKE_ASSISTANT"))
                {
                    // This method only rewrites the links of BRAKE_ASSISTANT and never changes its
                    // visibility. Without a parking sensor above, Up walks back by flag through
                    // blind spot, cruise speed and speed limiter, then by key through ESP, ASR,
                    // TC, ABS, POSITION_CHARGE and TRANSMISSION_TYPE, else VEHICLE_TYPE.
                    Navigation keyNavegation = new Navigation();
                    keyNavegation.mode = Navigation.Mode.Explicit;

                    keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                    keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                    if (!hasParkingSensor)
                    {
                        if(hasBlindSpot)
                            keyNavegation.selectOnUp = menuButtons["BLIND_SPOT_SENSOR"].gameObject.GetComponent<Button>();
                        else if(hasCruiseSpeed)
                            keyNavegation.selectOnUp = menuButtons["CRUISE_SPEED"].gameObject.GetComponent<Button>();
                        else if(hasSpeedLimiter)
                            keyNavegation.selectOnUp = menuButtons["SPEED_LIMITER"].gameObject.GetComponent<Button>();
                        else if(menuButtons.ContainsKey("ESP"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ESP"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("ASR"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ASR"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("TC"))
                        {
                            keyNavegation.selectOnUp = menuButtons["TC"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("ABS"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ABS"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("POSITION_CHARGE"))
                        {
                            keyNavegation.selectOnUp = menuButtons["POSITION_CHARGE"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("TRANSMISSION_TYPE"))
                        {
                            keyNavegation.selectOnUp = menuButtons["TRANSMISSION_TYPE"].gameObject.GetComponent<Button>();
                        }
                        else
                            keyNavegation.selectOnUp = menuButtons["VEHICLE_TYPE"].gameObject.GetComponent<Button>();
                    }

                    // Without chains for the current weather, Down skips CHAINS to INCLINOMETER,
                    // BREATHALYZER_LEVEL or TIREDNESS_LEVEL. If none applies, the baseline Down
                    // stays.
                    if (!hasChainsForCurrentWeather)
                    {
                        if (hasInclinometer)
                        {
                            keyNavegation.selectOnDown = menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("BREATHALYZER_LEVEL"))
                        {
                            keyNavegation.selectOnDown = menuButtons["BREATHALYZER_LEVEL"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("TIREDNESS_LEVEL"))
                        {
                            keyNavegation.selectOnDown = menuButtons["TIREDNESS_LEVEL"].gameObject.GetComponent<Button>();
                        }
                    }

                    menuButtons[param.key].gameObject.GetComponent<Button>().navigation = keyNavegation;
                }
                else if (param.key.Equals("BREATHALYZER_LEVEL"))
                {
                    // Up goes to INCLINOMETER when the vehicle has one. Otherwise it goes to the
                    // first present key from BRAKE_ASSISTANT back to TRANSMISSION_TYPE, else
                    // VEHICLE_TYPE. Down keeps the baseline in both cases.
                    if (!hasInclinometer)
                    {
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;
                        if (menuButtons.ContainsKey("BRAKE_ASSISTANT"))
                        {
                            keyNavegation.selectOnUp = menuButtons["BRAKE_ASSISTANT"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("PARKING_SENSOR"))
                        {
                            keyNavegation.selectOnUp = menuButtons["PARKING_SENSOR"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("ESP"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ESP"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("ASR"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ASR"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("TC"))
                        {
                            keyNavegation.selectOnUp = menuButtons["TC"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("ABS"))
                        {
                            keyNavegation.selectOnUp = menuButtons["ABS"].gameObject.GetComponent<Button>();
                        }
                        else if(menuButtons.ContainsKey("POSITION_CHARGE"))
                        {
                            keyNavegation.selectOnUp = menuButtons["POSITION_CHARGE"].gameObject.GetComponent<Button>();
                        }
                        else if (menuButtons.ContainsKey("TRANSMISSION_TYPE"))
                        {
                            keyNavegation.selectOnUp = menuButtons["TRANSMISSION_TYPE"].gameObject.GetComponent<Button>();
                        }
                        else
                            keyNavegation.selectOnUp = menuButtons["VEHICLE_TYPE"].gameObject.GetComponent<Button>();

                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;

                        menuButtons["BREATHALYZER_LEVEL"].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                    else
                    {
                        Navigation keyNavegation = new Navigation();
                        keyNavegation.mode = Navigation.Mode.Explicit;

                        keyNavegation.selectOnUp = menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>();
                        keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;

                        menuButtons["BREATHALYZER_LEVEL"].gameObject.GetComponent<Button>().navigation = keyNavegation;
                    }
                }
                else if (param.key.Equals("CHAINS"))
                {
                    if (!hasChainsForCurrentWeather)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetParamValue(param.key, "DEACTIVATE");
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetExerciseParam(param);
                    }
                }
                else if(param.key.Equals("INCLINOMETER"))
                {
                    if (!hasInclinometer)
                    {
                        menuButtons[param.key].gameObject.SetActive(false);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetParamValue(param.key, "DEACTIVATE");
                    }
                    else
                    {
                        menuButtons[param.key].gameObject.SetActive(true);

                        ((HWID_ExerciseParameterHSelectionButton)menuButtons[param.key]).SetExerciseParam(param);

                        // With no chains shown above it, the inclinometer's Up goes to the first
                        // present key from BRAKE_ASSISTANT back to TRANSMISSION_TYPE, else
                        // VEHICLE_TYPE. With chains shown, the baseline links are kept.
                        if (!hasChainsForCurrentWeather)
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;

                            if (menuButtons.ContainsKey("BRAKE_ASSISTANT"))
                            {
                                keyNavegation.selectOnUp = menuButtons["BRAKE_ASSISTANT"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("ESP"))
                            {
                                keyNavegation.selectOnUp = menuButtons["ESP"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("ASR"))
                            {
                                keyNavegation.selectOnUp = menuButtons["ASR"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("ABS"))
                            {
                                keyNavegation.selectOnUp = menuButtons["ABS"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("POSITION_CHARGE"))
                            {
                                keyNavegation.selectOnUp = menuButtons["POSITION_CHARGE"].gameObject.GetComponent<Button>();
                            }
                            else if (menuButtons.ContainsKey("TRANSMISSION_TYPE"))
                            {
                                keyNavegation.selectOnUp = menuButtons["TRANSMISSION_TYPE"].gameObject.GetComponent<Button>();
                            }
                            else
                                keyNavegation.selectOnUp = menuButtons["VEHICLE_TYPE"].gameObject.GetComponent<Button>();

                            menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }
                        else
                        {
                            Navigation keyNavegation = new Navigation();
                            keyNavegation.mode = Navigation.Mode.Explicit;

                            keyNavegation.selectOnDown = menuButtons[param.key].KeyNavegation.selectOnDown;
                            keyNavegation.selectOnUp = menuButtons[param.key].KeyNavegation.selectOnUp;

                            menuButtons["INCLINOMETER"].gameObject.GetComponent<Button>().navigation = keyNavegation;
                        }
                    }
                }
            }


            // Republishes the vehicle type last, and only when VEHICLE_TYPE is in the template and
            // publish is true.
            if (ObjectUtil.IsNotNull(vehicleTypeParam) & publish)
            {
                ((HWID_ExerciseParameterHSelectionButton)menuButtons[vehicleTypeParam.key]).ForceParamPublication(vehicleTypeParam);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            
        }
        
        void OnDestroy()
        {
            // Removes the two subscriptions made in PostInject, using the hub stored there.
            // PostInject must therefore have run before the object is destroyed.
            _eventHub.UnSubscribe<ExerciseParamValue>(paramValueSubscription);
            _eventHub.UnSubscribe<HWID_ExerciseParameterHSelectionButton>(subsExerParamHSelectionButton);
        }

    }
}
