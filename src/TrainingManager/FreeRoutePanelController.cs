/*
 * Edits one free route and its selected node through a Unity UI panel that also holds a script tab
 * for the route's code. Initialize caches the route under edit, builds the entity list and copies
 * the stored values into every widget. Each public Set method reads one widget, converts or clamps
 * its text and passes the value to the injected free-route manager, and some of them write the
 * stored result back into the widget. SetUIAccordingToFreeRouteLogic recomputes which widgets are
 * enabled whenever a toggle or dropdown that gates others changes. When the panel is destroyed it
 * stores or removes the route's script, ends edit mode and re-enables input.
 */
using MojoSharp.IO;
using RouteCreator;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager
{
    public class FreeRoutePanelController : PanelController, IInitializable
    {
        /// <summary>
        /// The manager owns the routes and the selected node, and nearly every setter finds its
        /// target through it. The panel keeps only the cached route under edit and one toggle
        /// snapshot as its own state.
        /// </summary>
        [Inject] TrainingManagerEditorFreeRouteManager _frManager = default;
        /// <summary>
        /// Supplies the base name used by RouteIDName and characterOptions. characterOptions maps
        /// an option id to a pair: the prefab name in Item1 and the asset type in Item2.
        /// </summary>
        [Inject] FreeRoutesInstaller.FreeRouteSettings _settings = default;
        [Inject] TrainingManagerEditorGlobalService tmGlobalService;
        [Inject] IConfiguration configuration;
        [Inject] TMRuntimeMenu tmRuntimeMenu;

        [SerializeField] protected MojoPanelController mojoPanelController = default;

        [SerializeField] TextMeshProUGUI panelTitle = default;
        [SerializeField] TMP_InputField routeNameInputField = default;
        [SerializeField] TMP_Dropdown entitytypeDropdown = default;
        [SerializeField] Image typeDropdownArrowImage = default;
        [SerializeField] TMP_Dropdown entityDropdown = default;
        [SerializeField] Image dropdownArrowImage = default;
        [SerializeField] TextMeshProUGUI lightsTitleText = default;
        [SerializeField] Toggle lightsToggle = default;
        [SerializeField] Toggle backwardsLightsToggle = default;
        [SerializeField] TMP_Dropdown blinkersDropdown = default;
        [SerializeField] Image blinkersDropdownArroWImage = default;
        [SerializeField] Toggle backwardsToggle = default;
        [SerializeField] Toggle forceSpeedToggle = default;
        [SerializeField] TMP_InputField forcedSpeedInputField = default;
        [SerializeField] TMP_InputField initialSpeedInputField = default;
        [SerializeField] TMP_InputField maxSpeedInputField = default;
        [SerializeField] TMP_InputField accelerationInputField = default;
        [SerializeField] TMP_InputField brakeIntensityInputField = default;
        [SerializeField] Toggle loopToggle = default;
        [SerializeField] Toggle chasedToggle = default;
        [SerializeField] Toggle passiveToggle = default;
        [SerializeField] TextMeshProUGUI nameDisplay = default;
        [SerializeField] TextMeshProUGUI extraEntitiesTitleText = default;
        [SerializeField] Toggle extraEntitiesRandomizeToggle = default;
        [SerializeField] Toggle extraEntitiesToggle = default;
        [SerializeField] TMP_InputField extraEntitySecondsInputField = default;
        [SerializeField] TMP_InputField extraEntityRndSecPercentageInputField = default;
        [SerializeField] TMP_Dropdown extraEntitiesRandomizationListDropdown = default;
        [SerializeField] Image extraEntitiesRandomizationListArrowImage = default;

        bool manyEntities;
        GameObject currentRepeatPanel;
        private bool _panelAdjusted = false;

        [Inject]
        ILocalizationService localization;

        /// <summary>
        /// Keys that GetField maps to input fields, so SetField can enable one field and recolour
        /// its siblings.
        /// </summary>
        private enum InputFieldType
        {
            routeNameInputField, entityNameInputFieldType, forcedSpeedInputField, initialSpeedInputField, maxSpeedInputField, accelerationInputField, brakeIntensityInputField, extraEntitySecondsInputField, extraEntityRndSecPercentageInputField
        };
        private enum ToggleFieldType
        {
            lightsToggle, backwardsLights, brakeLights, backwardsToggle, forceSpeedToggle, loopToggle, chasedToggle, extraEntitiesToggle, extraEntitiesRandomizeToggle, passiveToggle
        };
        /// <summary>
        /// Selects the colour role in GetColor. Only the placeholder role gets its own colour while
        /// enabled.
        /// </summary>
        private enum TextType
        {
            label, textBoxPlaceHolder, textBoxTextComponent
        };

        /// <summary>
        /// Fetched once in Initialize. The display, the name label and the read-backs use it, while
        /// most setters query the manager again for their target.
        /// </summary>
        private RouteCreator.FreeRouteController _underEditionRoute;
        /// <summary>
        /// Holds the last randomize value that was forwarded. SetExtraEntitiesRandomize uses it so
        /// the manager is called only when the toggle value actually changes, not on repeated
        /// events with the same value.
        /// </summary>
        private bool _extraEntitiesRandomizeTogglePreviousValue;

        public void Validate()
        {
            // Validates the scripts in every tab of the script panel.
            mojoPanelController.ValidateScriptsInTabs();
        }

        public bool IsScriptsCodeOK()
        {
           return mojoPanelController.IsScriptsCodeOk();
        }

        public void OpenWithNotepad()
        {
            // Opens the script under the route's composed name, so the external editor and the
            // panel refer to the same script.
            mojoPanelController.OpenWithNotepad(RouteIDName);
        }

        public void Refresh()
        {
            mojoPanelController.Refresh(RouteIDName);
        }

        /// <summary>
        /// Joins the base name and the id of the selected node's route with an underscore. A base
        /// name B and route id 3 give B_3.
        /// </summary>
        string RouteIDName => $"{_settings.routeDefaultSettings.baseName}_{_frManager.GetRouteIdFromSelectedNode()}";


        /// <summary>
        /// Marked [Inject], so Zenject calls it after the fields above are injected. The route must
        /// be cached first, because the entity list is built from its character type and
        /// UpdateDataDisplay reads it.
        /// </summary>
        [Inject]
        public void Initialize()
        {
            _underEditionRoute = _frManager.GetUnderEditModeRoute();
            UpdateEntityDropdownOptions(_underEditionRoute.character.type);

            string productFile;
            // TryGetValue leaves the string null when the key is absent, and that value is passed
            // to Load unchanged.
            configuration.TryGetValue("Configuration_TMBaseProduct", out productFile);

            string countryFile;
            configuration.TryGetValue("Configuration_Country", out countryFile);

            IProductModel module = ProductModelFromFile.Load(productFile, countryFile);
            Param param;
            module.ProductConfigParameters.TryGetValue("Product_Root", out param);

            // When the product root is LOGSIM (compared case-insensitively), the Ball and Animal
            // entity types are removed. Single throws unless exactly one option carries each
            // label.
            if (param != null && param.value.Equals("LOGSIM", StringComparison.OrdinalIgnoreCase))
            {
                entitytypeDropdown.options.Remove(entitytypeDropdown.options.Single(item => item.text == "Ball"));
                entitytypeDropdown.options.Remove(entitytypeDropdown.options.Single(item => item.text == "Animal"));
            }
            // Seeded from the stored data, so a first toggle event that carries the same value is
            // ignored.
            _extraEntitiesRandomizeTogglePreviousValue = _underEditionRoute.routeData.extraEntityRandomize;
            
            // The widgets must hold the stored values before the enable logic runs, because that
            // logic reads the passive, force speed, extra entities and randomize toggles.
            UpdateDataDisplay();
            SetUIAccordingToFreeRouteLogic();
            _tmSceneService.ItemOptionsPanel = this;
        }

        private void Start()
        {
            // Each gating toggle or dropdown re-runs the enable logic. The randomization-list
            // dropdown is the exception: it rebuilds the selected route's extra entities instead.
            forceSpeedToggle.onValueChanged.AddListener((a) => SetUIAccordingToFreeRouteLogic());
            entitytypeDropdown.onValueChanged.AddListener((a) => SetUIAccordingToFreeRouteLogic());

            extraEntitiesRandomizationListDropdown.onValueChanged.AddListener((a) => _frManager.GetSelectedRoute().SetExtraEntitiesForTMModePlayRoute());
            extraEntitiesToggle.onValueChanged.AddListener((a) => SetUIAccordingToFreeRouteLogic());
            extraEntitiesRandomizeToggle.onValueChanged.AddListener((a) => SetUIAccordingToFreeRouteLogic());
            // Turning passive on first copies the previous node's data into the selected node and
            // reloads the widgets. The enable logic then runs, so the greyed-out fields show the
            // inherited values.
            passiveToggle.onValueChanged.AddListener((a) =>
            {
                if (passiveToggle.isOn)
                {
                    SetSelectedDataAsPreviousNode();
                }
                SetUIAccordingToFreeRouteLogic();
            });
            // Fills the script tab and turns the keyboard map off while the panel is open.
            // OnDestroy turns the input maps back on.
            FillProgrammingPanel();
            SetKeyboardMapEnabled(false);
        }

        private void FillProgrammingPanel()
        {
            // The first script tab is filled only when the manager holds script text for the
            // selected node's route.
            if (_frManager._routeIdsWithMojoScripts.ContainsKey(_frManager.GetRouteIdFromSelectedNode()))
            {
                int id = _frManager.GetRouteIdFromSelectedNode();
                string scriptText = _frManager._routeIdsWithMojoScripts[id];
                // Only the route's first script entry is used, and ElementAt(0) throws if the list
                // is empty.
                TMScript scriptData = _frManager.GetSelectedRoute().routeData.Scripts.ElementAt(0);
                string scriptPath = FileIO.PathTo(Path.GetFileName(tmGlobalService.ExercisePath), scriptData.FileName);
                // The file on disk replaces the cached text only when a previous hash is recorded
                // and differs from the current one. The new hash is stored, so the next open
                // compares against it. A missing file, no recorded hash or an equal hash all fall
                // through to the cached text.
                if (File.Exists(scriptPath))
                {
                    string currentHash = ScriptHashChecker.StringHashCode(scriptPath);
                    if (_frManager.ScriptLastHashes.ContainsKey(id))
                    {
                        string lastHash = _frManager.ScriptLastHashes[id];
                        if (lastHash != currentHash)
                        {
                            _frManager.ScriptLastHashes[id] = currentHash;
                            mojoPanelController.getTabs.ElementAt(0).Value.text = FileIO.ReadScript(scriptPath);
                            return;
                        }
                    }
                }
                mojoPanelController.getTabs.ElementAt(0).Value.text = scriptText;
            }
        }

        public void SetRouteName()
        {
            // An empty field is ignored, so the route keeps its previous name.
            if(!string.IsNullOrEmpty(routeNameInputField.text))
            {
                SetRouteName(routeNameInputField.text);
            }
        }

        private void SetRouteName(string name)
        {
            _frManager.SetRouteName(_frManager.GetFrcFromSelectedNodeTransform(), name);
            // The label shows the name read back from the route under edit, not the typed text.
            nameDisplay.text = _underEditionRoute.routeData.name;
        }

        /// <summary>
        /// Called when the entity dropdown changes, and from
        /// UpdateEntityDropdownAccordingToSelectedType after the option list is rebuilt.
        /// </summary>
        public void SetEntityFromDropDownSelection()
        {
            string id = entityDropdown.options[entityDropdown.value].text;
            // True when the chosen prefab differs from the current character, so the entity is
            // only replaced on a real change.
            bool entityChanged = (PrefabNameFromId(id) != _frManager.GetSelectedRoute().character.gameObject.name);
            if (!string.IsNullOrEmpty(id) && entityChanged)
            {
                // A vehicle's coroutines are stopped before its character is replaced.
                if (_frManager.GetSelectedRoute().character.isVehicle)
                {
                    _frManager.GetSelectedRoute().character.StopAllCoroutines();
                }
                SetEntityName(PrefabNameFromId(id));
                // With extra entities on, the spawned extras are rebuilt so they match the new
                // entity.
                if (extraEntitiesToggle.isOn)
                {
                    _frManager.GetSelectedRoute().SetExtraEntitiesForTMModePlayRoute();
                }
            } 
        }

        private void SetEntityName(string entityName)
        {
            _frManager.SetEntity(_frManager.GetFrcFromSelectedNodeTransform(), entityName);
        }

        public void SetLights()
        {
            // Lights, backwards lights, blinkers, backwards and force speed find their route
            // through the selected node's route id. The speed, loop, chased, passive and
            // extra-entity setters use the route under edit instead.
            SetLights(lightsToggle.isOn);
        }

        private void SetLights(bool value)
        {
            _frManager.SetLights(_frManager.GetFrcFromRouteId(_frManager.GetRouteIdFromSelectedNode()), value);
        }

        public void SetBackwardsLights()
        {
            SetBackwardsLights(backwardsLightsToggle.isOn);
        }

        private void SetBackwardsLights(bool value)
        {
            _frManager.SetBackwardsLights(_frManager.GetFrcFromRouteId(_frManager.GetRouteIdFromSelectedNode()), value);
        }

        public void SetBlinkerLights()
        {
            // The blinker value passed on is the dropdown index, unchanged.
            SetBlinkerLights(blinkersDropdown.value);
        }

        private void SetBlinkerLights(int value)
        {
            _frManager.SetBlinkerLights(_frManager.GetFrcFromRouteId(_frManager.GetRouteIdFromSelectedNode()), value);
        }

        public void SetBackwards()
        {
            SetBackwards(backwardsToggle.isOn);
        }

        private void SetBackwards(bool value)
        {
            _frManager.SetBackwards(_frManager.GetFrcFromRouteId(_frManager.GetRouteIdFromSelectedNode()), value);
        }

        public void SetForceSpeedBool()
        {
            SetForceSpeedBool(forceSpeedToggle.isOn);
        }

        private void SetForceSpeedBool(bool value)
        {
            _frManager.SetForceSpeedBool(_frManager.GetFrcFromRouteId(_frManager.GetRouteIdFromSelectedNode()), value);
        }

        public void SetForcedSpeed()
        {
            if(!string.IsNullOrEmpty(forcedSpeedInputField.text))
            {
                // The comma is replaced by a dot and the text is parsed with the invariant
                // culture, so "12,5" and "12.5" both read as 12.5. Text that is still not a number
                // makes float.Parse throw.
                string clickmSpeedInput = forcedSpeedInputField.text.Replace(',', '.');
                SetForcedSpeed(float.Parse(clickmSpeedInput, CultureInfo.InvariantCulture));
            }
        }

        private void SetForcedSpeed(float kmhspeed)
        {
            // Converts km/h to m/s by multiplying by 1/3.6, so 36 km/h is stored as 10.
            // UpdateDataDisplay multiplies by 3.6 to show 36 again.
            _frManager.SetForcedSpeed(_frManager.GetFrcFromRouteId(_frManager.GetRouteIdFromSelectedNode()), kmhspeed * 0.2777778f);
        }

        public void SetInitialSpeed()
        {
            if (!string.IsNullOrEmpty(initialSpeedInputField.text))
            {
                string clickmSpeedInput = initialSpeedInputField.text.Replace(',', '.');
                SetInitialSpeed(float.Parse(clickmSpeedInput, CultureInfo.InvariantCulture));
            }
        }

        private void SetInitialSpeed(float initialKmhSpeed)
        {
            // Initial speed belongs to the whole route. The display reads routeData.initialSpeed,
            // not a node value.
            _frManager.SetInitialSpeed(_frManager.GetUnderEditModeRoute(), initialKmhSpeed * 0.2777778f);
        }

        public void SetMaxSpeed()
        {
            if (!string.IsNullOrEmpty(maxSpeedInputField.text))
            {
                string clickmSpeedInput = maxSpeedInputField.text.Replace(',', '.');
                SetMaxSpeed(float.Parse(clickmSpeedInput, CultureInfo.InvariantCulture));
            }
        }

        private void SetMaxSpeed(float maxKmhSpeed)
        {
            _frManager.SetMaxSpeed(_frManager.GetUnderEditModeRoute(), maxKmhSpeed * 0.2777778f);
        }

        public void SetAcceleration()
        {
            if (!string.IsNullOrEmpty(accelerationInputField.text))
            {
                string acceleration = accelerationInputField.text.Replace(',', '.');
                SetAcceleration(float.Parse(acceleration, CultureInfo.InvariantCulture));
            }
        }

        private void SetAcceleration(float acceleration)
        {
            // Acceleration is passed without unit conversion, and the display shows
            // AccelerationInms2 unchanged.
            _frManager.SetAcceleration(_frManager.GetUnderEditModeRoute(), acceleration);
        }

        public void SetBrakeIntensity()
        {
            if (!string.IsNullOrEmpty(brakeIntensityInputField.text))
            {
                float intensity = float.Parse(brakeIntensityInputField.text.Replace(",", "."), CultureInfo.InvariantCulture);
                // Clamped to the range 0 to 10, so "12,5" sends 10 and "-3" sends 0.
                float clampedIntensity = intensity < 0 ? 0 : intensity > 10 ? 10 : intensity;
                SetBrakeIntensity(clampedIntensity);
            }
        }

        private void SetBrakeIntensity(float brakeIntensity)
        {
            _frManager.SetBrakeIntensity(_frManager.GetUnderEditModeRoute(), brakeIntensity);
            // Rewrites the field from the selected node's stored brake intensity, so the user sees
            // the value the manager kept.
            brakeIntensityInputField.text = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].BrakeIntensity.ToString();
        }

        public void SetLoop()
        {
            SetLoop(loopToggle.isOn);
        }

        private void SetLoop(bool value)
        {
            _frManager.SetLoop(_frManager.GetUnderEditModeRoute(), value);
        }

        public void SetChased()
        {
            SetChased(chasedToggle.isOn);
        }

        private void SetChased(bool value)
        {
            _frManager.SetChased(_frManager.GetUnderEditModeRoute(), value);
        }

        public void SetExtraEntitiesRandomize()
        {
            // Forwards only a real change and updates the snapshot first, so a later event with
            // the same value stops here.
            if (_extraEntitiesRandomizeTogglePreviousValue != extraEntitiesRandomizeToggle.isOn)
            {
                _extraEntitiesRandomizeTogglePreviousValue = extraEntitiesRandomizeToggle.isOn;
                SetExtraEntitiesRandomize(extraEntitiesRandomizeToggle.isOn);
            }
        }

        private void SetExtraEntitiesRandomize(bool value)
        {
            _frManager.SetExtraEntitiesRandomize(_frManager.GetUnderEditModeRoute(), value);
        }

        public void SetExtraEntity()
        {
            SetExtraEntity(extraEntitiesToggle.isOn);
        }

        private void SetExtraEntity(bool value)
        {
            // Extra entities require looping. Turning them on sets loop both in the route data and
            // on the toggle, while turning them off leaves loop as it was. The enable logic also
            // greys out the loop toggle while extra entities are on.
            if (value)
            {
                SetLoop(value);
                loopToggle.isOn = value;
            }
            _frManager.SetExtraEntity(_frManager.GetUnderEditModeRoute(), value);
        }

        public void SetExtraEntitySeconds()
        {
            if (!string.IsNullOrEmpty(extraEntitySecondsInputField.text))
            {
                float seconds = float.Parse(extraEntitySecondsInputField.text.Replace(",", "."), CultureInfo.InvariantCulture);
                // Negative seconds become 0. There is no upper bound.
                float clampedSeconds = seconds < 0 ? 0 : seconds;
                SetExtraEntitySeconds(clampedSeconds);
            }
        }

        private void SetExtraEntitySeconds(float entitySeconds)
        {
            _frManager.SetExtraEntitySeconds(_frManager.GetUnderEditModeRoute(), entitySeconds);
            // Rewrites the field with the stored route-level seconds.
            extraEntitySecondsInputField.text = _underEditionRoute.routeData.extraEntitySeconds.ToString();
        }

        public void SetExtraEntitiesSecRandomize()
        {
            if (!string.IsNullOrEmpty(extraEntityRndSecPercentageInputField.text))
            {
                // Parsed as a whole number, so "12.5" makes int.Parse throw. A cap of 100 applies
                // only through AddTenToRandoPercentage.
                int percentage = int.Parse(extraEntityRndSecPercentageInputField.text);
                SetExtraEntitiesSecRandomizePercentage(percentage);
            }
        }

        private void SetExtraEntitiesSecRandomizePercentage(int value)
        {
            _frManager.SetExtraEntitiesSecRandomizePercentage(_frManager.GetUnderEditModeRoute(), value);
            // Rewrites the field with the stored percentage.
            extraEntityRndSecPercentageInputField.text = _underEditionRoute.routeData.extraEntitySecRandomizePercentage.ToString();
        }

        public void SetExtraEntitiesRandomizationListOption()
        {
            // The dropdown index is forwarded unchanged.
            int dropDownOption = extraEntitiesRandomizationListDropdown.value;
            SetExtraEntitiesRandomizationListOption(dropDownOption);
        }

        private void SetExtraEntitiesRandomizationListOption(int value)
        {
            _frManager.SetExtraEntitiesRandomizationListOption(_frManager.GetUnderEditModeRoute(), value);
        }

        public void SetPassive()
        {
            SetPassive(passiveToggle.isOn);
        }

        private void SetPassive(bool value)
        {
            // Passive is stored through the route under edit.
            _frManager.SetPassive(_frManager.GetUnderEditModeRoute(), value);
        }


        public void DeleteNode()
        {
            RouteCreator.FreeRouteController route = _frManager.GetFrcFromRouteId(_frManager.GetRouteIdFromSelectedNode());          
            // A route with exactly two nodes cannot lose one. A localized popup is shown instead
            // and nothing is deleted.
            if(route.routeData.nodes.NodeCount==2)
            {
                string title = localization.Get("hud_not_available_title");
                string text = localization.Get("locution_1931");
                _frManager.ShowPopUp(title, text);
                return;
            }
            _frManager.AllSelectedRouteNodesPartOfRenderPath(); //needed when running the route.
            // The route removes the node from its data, and the node's GameObject is destroyed
            // next.
            route.DeleteNode(_frManager._selectedNode);

            // Unity defers Destroy to the end of the frame, so the selected node's Id can still be
            // read below.
            Destroy(_frManager._selectedNode.gameObject);
            // When node 0 or 1 is removed, the route resets the character's start position and
            // rotation, with null passed in.
            if (_frManager._selectedNode.Id == 0 || _frManager._selectedNode.Id == 1)
            {
                _frManager.GetSelectedRoute().SetCharacterInitPosAndRot(null);
            }
            // Clears the selection so no later call acts on the deleted node.
            _frManager._selectedNode = null;

        }

        public void DeleteRoute()
        {
            // Removes the whole route that owns the selected node.
            _frManager.DeleteFreeRoute(_frManager.GetFrcFromRouteId(_frManager.GetRouteIdFromSelectedNode()));
        }

        //Methods to add or substract to input field numeric values

        public void AddUnitToBrakeIntensity()
        {
            // Brake intensity steps by 1, capped at 10. Subtracting uses the default floor of 0.
            AddToInputField(brakeIntensityInputField, SetBrakeIntensity, 1f, 10);
        }

        public void SubstractUnitToBrakeIntensity()
        {
            SubstractToInputField(brakeIntensityInputField, SetBrakeIntensity, 1f);
        }

        public void AddUnitToEntitySeconds()
        {
            // Entity seconds step by 1 with no cap. Subtracting stops at 1.
            AddToInputField(extraEntitySecondsInputField, SetExtraEntitySeconds, 1f);
        }
        public void SubstractUnitToEntitySeconds()
        {
            SubstractToInputField(extraEntitySecondsInputField, SetExtraEntitySeconds, 1f, 1);
        }
        public void AddTenToRandoPercentage()
        {
            // These setters take an int, so the int overloads run. The percentage steps by 10, is
            // capped at 100 and floors at 0.
            AddToInputField(extraEntityRndSecPercentageInputField, SetExtraEntitiesSecRandomizePercentage, 10, 100);
        }
        public void SubstractTenToRandomPercentage()
        {
            SubstractToInputField(extraEntityRndSecPercentageInputField, SetExtraEntitiesSecRandomizePercentage, 10);
        }

        /// <summary>
        /// Adds the quantity to the field's number, rounds half away from zero and caps the result
        /// at max. A max of 0 means no cap. Example: "9.5" plus 1 with max 10 gives 10.5, which
        /// rounds to 11 and is capped to 10. An empty field sends the quantity itself.
        /// </summary>
        private void AddToInputField(TMP_InputField inputField, Action<float> action, float quantity = 1f, int max = 0)
        {
            if (!string.IsNullOrEmpty(inputField.text))
            {
                double baseNumber = Math.Round(double.Parse(inputField.text) + quantity, 0, MidpointRounding.AwayFromZero);
                if(max!=0)
                {
                    baseNumber = baseNumber > max ? max : baseNumber;
                }
                action((float)baseNumber);
            }
            else
            {
                action(quantity);
            }
        }
        /// <summary>
        /// Mirrors the add path but floors at min. Example: "1.4" minus 1 with min 1 gives 0.4,
        /// which rounds to 0 and is raised to 1. An empty field sends 0 whatever the min is.
        /// </summary>
        private void SubstractToInputField(TMP_InputField inputField, Action<float> action, float quantity = 1f, int min = 0)
        {
            if (!string.IsNullOrEmpty(inputField.text))
            {
                double baseNumber = Math.Round(double.Parse(inputField.text) - quantity, 0, MidpointRounding.AwayFromZero);
                baseNumber = baseNumber < min ? min : baseNumber;
                action((float)baseNumber);
            }
            else
            {
                action(0f);
            }
        }
        /// <summary>
        /// The integer overload uses the same rounding and then converts to int. Example: "95" plus
        /// 10 with max 100 gives 105, which is capped to 100.
        /// </summary>
        private void AddToInputField(TMP_InputField inputField, Action<int> action, int quantity = 1, int max = 0)
        {
            if (!string.IsNullOrEmpty(inputField.text))
            {
                int baseNumber = (int)Convert.ChangeType(Math.Round(double.Parse(inputField.text) + quantity, 0, MidpointRounding.AwayFromZero), typeof(int));
                if (max != 0)
                {
                    baseNumber = baseNumber > max ? max : baseNumber;
                }
                action(baseNumber);
            }
            else
            {
                action(quantity);
            }
        }

        /// <summary>
        /// The floor is fixed at 0. Example: "5" minus 10 gives -5, which becomes 0. An empty field
        /// sends 0.
        /// </summary>
        private void SubstractToInputField(TMP_InputField inputField, Action<int> action, int quantity = 1)
        {
            if (!string.IsNullOrEmpty(inputField.text))
            {
                int baseNumber = (int)Convert.ChangeType(Math.Round(double.Parse(inputField.text) - quantity, 0, MidpointRounding.AwayFromZero), typeof(int));
                baseNumber = baseNumber < 0 ? 0 : baseNumber;
                action(baseNumber);
            }
            else
            {
                action(0);
            }
        }

        private Toggle GetField(ToggleFieldType type)
        {
            // Enum values without a case here return null.
            switch (type)
            {
                case ToggleFieldType.lightsToggle:
                    return lightsToggle;
                case ToggleFieldType.backwardsLights:
                    return backwardsLightsToggle;
                case ToggleFieldType.backwardsToggle:
                    return backwardsToggle;
                case ToggleFieldType.forceSpeedToggle:
                    return forceSpeedToggle;
                case ToggleFieldType.loopToggle:
                    return loopToggle;
                case ToggleFieldType.chasedToggle:
                    return chasedToggle;
                case ToggleFieldType.extraEntitiesRandomizeToggle:
                    return extraEntitiesRandomizeToggle;
                case ToggleFieldType.extraEntitiesToggle:
                    return extraEntitiesToggle;
                case ToggleFieldType.passiveToggle:
                    return passiveToggle;
                default:
                    return null;
            }
        }

        private TMP_InputField GetField(InputFieldType type)
        {
            switch (type)
            {
                case InputFieldType.routeNameInputField:
                    return routeNameInputField;
                    case InputFieldType.forcedSpeedInputField:
                    return forcedSpeedInputField;
                    case InputFieldType.initialSpeedInputField:
                    return initialSpeedInputField;
                    case InputFieldType.maxSpeedInputField:
                    return maxSpeedInputField;
                    case InputFieldType.accelerationInputField:
                    return accelerationInputField;
                    case InputFieldType.brakeIntensityInputField:
                    return brakeIntensityInputField;
                    case InputFieldType.extraEntitySecondsInputField:
                    return extraEntitySecondsInputField;
                    case InputFieldType.extraEntityRndSecPercentageInputField:
                    return extraEntityRndSecPercentageInputField;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Sets interactability, then gives every TMP text under the dropdown's parent, and the
        /// arrow image, the label colour for that state.
        /// </summary>
        private void SetDropdownField(TMP_Dropdown dropdown,bool setAs, Image arrowImage)
        {
            dropdown.interactable = setAs;
            foreach(TextMeshProUGUI txValue in dropdown.gameObject.transform.parent.GetComponentsInChildren<TextMeshProUGUI>())
            {
                txValue.color = GetColor(TextType.label, setAs);
            }
            arrowImage.color = GetColor(TextType.label, setAs);
        }

        /// <summary>
        /// Applies the enabled state to one input field. Every TMP text under its parent gets the
        /// label colour and the placeholder gets its own colour. When the parent holds any Button,
        /// the first two buttons get the label colour.
        /// </summary>
        private void SetField(InputFieldType type,bool setAs)
        {
            GetField(type).interactable = setAs;
            foreach (TextMeshProUGUI txValue in GetField(type).gameObject.transform.parent.GetComponentsInChildren<TextMeshProUGUI>())
            {
                txValue.color = GetColor(TextType.label, setAs);
            }
            GetField(type).placeholder.color = GetColor(TextType.textBoxPlaceHolder, setAs);
            Button[] buttons = GetField(type).gameObject.transform.parent.GetComponentsInChildren<Button>();
            if (buttons.Length != 0)
            {
                buttons[0].targetGraphic.color  = GetColor(TextType.label, setAs);
                buttons[1].targetGraphic.color = GetColor(TextType.label, setAs);
            }
        }
        /// <summary>
        /// The toggle version colours the checkmark graphic, the first TMP text under the parent
        /// and the first two buttons, when buttons exist.
        /// </summary>
        private void SetField(ToggleFieldType type,bool setAs)
        {
            GetField(type).interactable = setAs;
            GetField(type).graphic.color = GetColor(TextType.label, setAs);
            GetField(type).gameObject.transform.parent.GetComponentInChildren<TextMeshProUGUI>().color = GetColor(TextType.label, setAs);
            Button[] buttons = GetField(type).gameObject.transform.parent.GetComponentsInChildren<Button>();
            if (buttons.Length != 0)
            {
                buttons[0].targetGraphic.color = GetColor(TextType.label, setAs);
                buttons[1].targetGraphic.color = GetColor(TextType.label, setAs);
            }
        }
        /// <summary>
        /// When enabled, the placeholder is mid grey and the other roles are opaque white. When
        /// disabled, every role gets the same dark grey whatever its type.
        /// </summary>
        private Color32 GetColor(TextType type, bool status)
        {
            Color32 color;
            if (status)
            {
                color = type == TextType.textBoxPlaceHolder? new Color32(101, 101, 101, 230) : new Color32(255, 255, 255, 255);
            }
            else
            {
                color = new Color32(64, 64, 64, 230);
            }
            return color;
        }

        /// <summary>
        /// Recomputes which widgets are enabled from the node's position, the character's type and
        /// the current toggles. An inner node disables the route-wide fields: name, entity type,
        /// entity, initial speed, loop and extra entities.
        /// </summary>
        private void SetUIAccordingToFreeRouteLogic()
        {
            bool isInnerNode = _frManager.IsSelectedNodeInner();
            bool isVehicle = _underEditionRoute.character.isVehicle;
            // True when more than one character option shares the current character's type. If
            // that type has a single option, the entity dropdown and the randomize toggle stay
            // disabled.
            bool manyVehicles = _settings.characterOptions.Where(option => option.Value.Item2 == _underEditionRoute.character.type).Count() > 1;

            //basic fields
            SetField(InputFieldType.routeNameInputField, !isInnerNode);
            SetDropdownField(entitytypeDropdown, !isInnerNode, typeDropdownArrowImage);
            SetDropdownField(entityDropdown, !isInnerNode && manyVehicles, dropdownArrowImage);
            SetField(ToggleFieldType.loopToggle, !isInnerNode && !extraEntitiesToggle.isOn);

            // The light, backwards and blinker fields need both a vehicle and a non-passive node.
            bool passiveVehicleFieldsBool = !passiveToggle.isOn && isVehicle;
            SetField(ToggleFieldType.lightsToggle, passiveVehicleFieldsBool);
            SetField(ToggleFieldType.backwardsToggle, passiveVehicleFieldsBool);
            lightsTitleText.color = GetColor(TextType.label, passiveVehicleFieldsBool);
            SetField(ToggleFieldType.backwardsLights, passiveVehicleFieldsBool);
            SetDropdownField(blinkersDropdown, passiveVehicleFieldsBool, blinkersDropdownArroWImage);
            SetField(InputFieldType.initialSpeedInputField, !isInnerNode);
            bool passiveCancelledStatus = !passiveToggle.isOn;
            SetField(ToggleFieldType.forceSpeedToggle, passiveCancelledStatus);
            // While the node is not passive, force speed enables either the single forced speed
            // field or the max speed, acceleration and brake fields, never both. A passive node
            // disables all four.
            SetField(InputFieldType.forcedSpeedInputField, passiveCancelledStatus && forceSpeedToggle.isOn);
            SetField(InputFieldType.maxSpeedInputField, passiveCancelledStatus && !forceSpeedToggle.isOn);
            SetField(InputFieldType.accelerationInputField, passiveCancelledStatus && !forceSpeedToggle.isOn);
            SetField(InputFieldType.brakeIntensityInputField, passiveCancelledStatus && !forceSpeedToggle.isOn);
            SetField(ToggleFieldType.chasedToggle, !passiveToggle.isOn);

            //extra entities

            SetField(ToggleFieldType.extraEntitiesToggle, !isInnerNode);
            extraEntitiesTitleText.color = GetColor(TextType.label, !isInnerNode && extraEntitiesToggle.isOn);
            SetField(ToggleFieldType.extraEntitiesRandomizeToggle, !isInnerNode && manyVehicles && extraEntitiesToggle.isOn);
            SetField(InputFieldType.extraEntitySecondsInputField, !isInnerNode && extraEntitiesToggle.isOn);
            SetField(InputFieldType.extraEntityRndSecPercentageInputField, !isInnerNode && extraEntitiesToggle.isOn);
            // The randomization list is enabled only when all of these hold: the node is not
            // inner, the character is a vehicle, its type has more than one option, and extra
            // entities and randomize are both on.
            bool extraEntitiesStatus = !isInnerNode && manyVehicles && isVehicle && extraEntitiesToggle.isOn && extraEntitiesRandomizeToggle.isOn;
            SetDropdownField(extraEntitiesRandomizationListDropdown, extraEntitiesStatus, extraEntitiesRandomizationListArrowImage);
            // The first node has no previous node to copy from, so passive stays disabled there.
            // SetSelectedDataAsPreviousNode skips it for the same reason.
            SetField(ToggleFieldType.passiveToggle, !_frManager.IsSelectedNodeTheFirst());
        }

        /// <summary>
        /// Copies stored values into the widgets. Node values are indexed by the selected node's
        /// id, and route values come from routeData.
        /// </summary>
        private void UpdateDataDisplay()
        {
            string title = localization.Get("locution_1925");
            string routeName = localization.Get("locution_1917");
            // An inner node shows one localized title and any other node shows the route title.
            panelTitle.text = _frManager.IsSelectedNodeInner()? title: routeName;
            routeNameInputField.text = _underEditionRoute.routeData.name;

            int entityTypeIndex = (int)_frManager.GetSelectedRoute().character.type;
            // logsimVehicle is shown under the vehicle entry, because UpdateEntityDropdownOptions
            // lists both kinds under vehicle.
            entityTypeIndex = entityTypeIndex == (int)AssetType.logsimVehicle ? (int)AssetType.vehicle : entityTypeIndex;
            entitytypeDropdown.value = entityTypeIndex;

            entityDropdown.value = IndexFromPrefabName();
            lightsToggle.isOn = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].Lights;
            backwardsLightsToggle.isOn = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].BacwardsLights;
            blinkersDropdown.value = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].BlinkerLights;
            backwardsToggle.isOn = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].Backwards;
            forceSpeedToggle.isOn = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].ForceVehicleSpeed;
            // Converts m/s back to km/h by multiplying by 3.6, so a stored 10 displays as "36".
            forcedSpeedInputField.text = (_underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].forcedSpeed * 3.6f).ToString();
            initialSpeedInputField.text = (_underEditionRoute.routeData.initialSpeed * 3.6f).ToString();
            maxSpeedInputField.text = (_underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].MaxSpeed * 3.6f).ToString();
            accelerationInputField.text = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].AccelerationInms2.ToString();
            brakeIntensityInputField.text = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].BrakeIntensity.ToString();
            loopToggle.isOn = _underEditionRoute.routeData.loop;
            chasedToggle.isOn = _underEditionRoute.routeData.chased;
            extraEntitiesRandomizeToggle.isOn = _underEditionRoute.routeData.extraEntityRandomize;
            extraEntityRndSecPercentageInputField.text = _underEditionRoute.routeData.extraEntitySecRandomizePercentage.ToString();
            extraEntitiesToggle.isOn = _underEditionRoute.routeData.extraEntities;
            extraEntitySecondsInputField.text = _underEditionRoute.routeData.extraEntitySeconds.ToString();
            extraEntitiesRandomizationListDropdown.value = (int)_underEditionRoute.routeData.extraEntitiesRandomizeList;
            passiveToggle.isOn = _underEditionRoute.routeData.nodes[_frManager.GetNodeIdFromSelectedNode()].IsPasiveNode;
            nameDisplay.text = _underEditionRoute.routeData.name;
        }

        public void UpdateEntityDropdownAccordingToSelectedType()
        {
            // Rebuilds the list for the new type and looks up the current prefab in it. The
            // selection is then applied, which replaces the entity when the chosen prefab differs
            // from the current one.
            UpdateEntityDropdownOptions((AssetType)entitytypeDropdown.value);
            entityDropdown.value = IndexFromPrefabName();
            SetEntityFromDropDownSelection();
        }

        private void UpdateEntityDropdownOptions(AssetType type)
        {
            // Options follow the dictionary's enumeration order for the chosen type. Choosing
            // vehicle also appends the logsimVehicle options after them.
            entityDropdown.options.Clear();
            _settings.characterOptions.Where(option => option.Value.Item2 == type).Select(option => option.Key).ToList().ForEach(option => entityDropdown.options.Add(new TMP_Dropdown.OptionData(option)));
            if (type == AssetType.vehicle)
            {
                //For now, this vehicle type will be included to the vehicle option
                _settings.characterOptions.Where(option => option.Value.Item2 == AssetType.logsimVehicle).Select(option => option.Key).ToList().ForEach(option => entityDropdown.options.Add(new TMP_Dropdown.OptionData(option)));
            }
        }

        private string PrefabNameFromId(string id)
        {
            // The dictionary indexer throws for an unknown id. An empty prefab name is logged but
            // still returned.
            string value = _settings.characterOptions[id].Item1;
            if (string.IsNullOrEmpty(value))
            {
                Debug.LogError("No prefab name was ound for the id: " + id);
            }
            return value;
        }

        private int IndexFromPrefabName()
        {
            string id;
            try
            {
                // First throws when no option's prefab matches the character's GameObject name,
                // which sends control to the catch below.
                id = _settings.characterOptions.First(opt => opt.Value.Item1 == _frManager.GetSelectedRoute().character.gameObject.name).Key;
            }
            catch(Exception)
            {
                //It happens when selected node is being used to indicate position to put an object
                var item = _settings.characterOptions.FirstOrDefault(opt => opt.Value.Item1 == _frManager.GetSelectedRoute().character.gameObject.name + "_TM");
                // FirstOrDefault yields a default pair with a null key when the name with "_TM"
                // also fails, and the check below logs it.
                id = item.Key; 
            }
            if(string.IsNullOrEmpty(id))
            {
                Debug.LogError("id not found for prefab name: " + _frManager.GetSelectedRoute().character.gameObject.name);
            }
            // Returns -1, after logging an error, when the id is not among the current options.
            int index = entityDropdown.options.FindIndex(option => option.text == id);
            if(index < 0)
            {
                Debug.LogError("index not found for option id: " + id);
            }
            return index;
        }

        private void SetSelectedDataAsPreviousNode()
        {
            // Does nothing on the first node. Otherwise the manager copies the previous node's
            // data and the widgets are reloaded.
            if (!_frManager.IsSelectedNodeTheFirst())
            {
                _frManager.SetSelectedDataAsPreviousNode();
                UpdateDataDisplay();
            }
        }

        public virtual void ShowMoveGizmo()
        {
            // Makes the node's UI unclickable before the move gizmo attaches to the node's
            // GameObject.
            _frManager._selectedNode.SetNodeUIClickable(false);
            _tmSceneService.ShowMoveGizmo(_frManager._selectedNode.gameObject);
        }

        private void OnDestroy()
        {
            // Runs when the panel is destroyed. It saves or removes the script, ends edit mode,
            // restores input and marks the menu's item panel as closed.
            FreeRouteController route = _frManager.GetUnderEditModeRoute();
            if (ObjectUtil.IsNotNull(route))
            {
                bool exists = _frManager._routeIdsWithMojoScripts.ContainsKey(_underEditionRoute.routeData.id);
                // Non-empty tab text is pushed to the manager. An empty tab for a route that had a
                // script schedules the script file for removal and drops its cached text and hash,
                // so FillProgrammingPanel will not reload it.
                if (!string.IsNullOrEmpty(mojoPanelController.getTabs.ElementAt(0).Value.text))
                {
                    _frManager.UpdateMojoScriptsInManager(_frManager.GetUnderEditModeRoute(), mojoPanelController.getTabs.ElementAt(0).Value.text);
                }
                else if (exists)
                {
                    string scriptFileName = _underEditionRoute.routeData.Scripts.ElementAt(0).FileName;
                    tmGlobalService.AddScriptToRemove(scriptFileName);
                    _frManager._routeIdsWithMojoScripts.Remove(_underEditionRoute.routeData.id);
                    _frManager.ScriptLastHashes.Remove(_underEditionRoute.routeData.id);
                }
                // Takes the route out of edit mode.
                _frManager.GetUnderEditModeRoute().EditionStatus = false;
            }
            SetInputMapsEnabled(true);
            tmRuntimeMenu.ItemPanelOpen = false;
        }

        public void AdjustEditItemPanelToScreen()
        {
            // Keeps the panel on screen. If the right edge passes Screen.width, the local x
            // becomes minus the width. If the bottom is below 0, the panel is raised. Example: x
            // 1800, width 300 and a 1920 screen give local x -300; y 100 with height 250 gives
            // local y 150.
            Vector3 localPosition = panel.transform.localPosition;
            Vector3 position = panel.transform.position;
            Rect selfRect = (transform as RectTransform).rect;
            Rect panelRect = (panel.transform as RectTransform).rect;

            if (position.x + panelRect.width > Screen.width)
            {
                localPosition.x = -panelRect.width;
            }
            if (position.y - panelRect.height < 0)
            {
                localPosition.y = panelRect.height - position.y;
            }
            panel.transform.localPosition = localPosition;
        }

        public void PlayRouteUnderEdition()
        {
            _underEditionRoute.Play();
            // Hides the route line while the route plays. StopRouteUnderEdition shows it again.
            _frManager.SetRouteLineRendererEnabled(_underEditionRoute, false);

        }

        public void StopRouteUnderEdition()
        {
            // Stops the route, passing null, and shows the line again.
            _underEditionRoute.Stop(null);
            _frManager.SetRouteLineRendererEnabled(_underEditionRoute, true);

        }

        public void CopyNameToClipboard()
        {
            // Puts the route name on the system clipboard.
            GUIUtility.systemCopyBuffer = _underEditionRoute.routeData.name;
        }


    }
 }
