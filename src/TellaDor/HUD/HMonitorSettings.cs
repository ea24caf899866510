/*
 * Lets the user adjust each monitor's screen position and scale from a popup. Show swaps UI input
 * from BabelInputModule to a StandaloneInputModule, lists monitor indices in the dropdown and
 * loads monitor 0 into the sliders. Moving a slider writes an offset into the selected HUDMonitor
 * on the root GUI service and applies it to its RectTransform at once, while changing the dropdown
 * reloads the sliders from that monitor. Sliders show absolute values and monitors store offsets.
 * Saving writes every monitor's offsets to an XML file, exiting restores the input module and the
 * previous selection, and root must be set before any of this.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HMonitorSettings : COM_Popup
    {
        /// <summary>
        /// The selected option index is used directly as the monitor index for root.GetMonitor.
        /// </summary>
        public Dropdown monitorDropdown;

        /// <summary>
        /// Position sliders show local position plus offset, scale sliders show 1 plus the scale
        /// offset. Example: local x 100 with offset 20 shows 120; scale offset 0.5 shows 1.5.
        /// </summary>
        public Slider posXSlider, posYSlider, scaleXSlider, scaleYSlider;

        public Text dropdownValueLabel;
        public Text posXValueLabel, posYValueLabel, scaleXValueLabel, scaleYValueLabel;

        /// <summary>
        /// The UI selection from before the popup opened, restored by ExitMonitorSettings.
        /// </summary>
        private GameObject selectedGameObject;

        public Button resetPosXValueButton, resetPosYValueButton, resetScaleXValueButton, resetScaleYValueButton,
            resetAllButton, resetMonitorButton;

        private PseudoSimescarGUIService root;
        private IConfiguration _configuration;

        /// <summary>
        /// Read from configuration and used only to build dropdown options; ResetAllValues counts
        /// monitors with root.numMonitors instead.
        /// </summary>
        private int _numMonitors;

        /// <summary>
        /// Each listener ignores the passed value and re-reads the control, so one handler serves
        /// both the sliders and the dropdown.
        /// </summary>
        protected void Awake()
        {
            monitorDropdown.onValueChanged.AddListener((a) => { ValueLabelChangeCheck(monitorDropdown, dropdownValueLabel); });
            posXSlider.onValueChanged.AddListener((a) => { ValueLabelChangeCheck(posXSlider, posXValueLabel); });
            posYSlider.onValueChanged.AddListener((a) => { ValueLabelChangeCheck(posYSlider, posYValueLabel); });
            scaleXSlider.onValueChanged.AddListener((a) => { ValueLabelChangeCheck(scaleXSlider, scaleXValueLabel); });
            scaleYSlider.onValueChanged.AddListener((a) => { ValueLabelChangeCheck(scaleYSlider, scaleYValueLabel); });

            resetPosXValueButton.onClick.AddListener(() => { ResetValue(resetPosXValueButton); });
            resetPosYValueButton.onClick.AddListener(() => { ResetValue(resetPosYValueButton); });
            resetScaleXValueButton.onClick.AddListener(() => { ResetValue(resetScaleXValueButton); });
            resetScaleYValueButton.onClick.AddListener(() => { ResetValue(resetScaleYValueButton); });

            resetAllButton.onClick.AddListener(() => { ResetAllValues(); });
            resetMonitorButton.onClick.AddListener(() => { ResetMonitorValue(); });
        }

        private void ResetAllValues()
        {
            // The selected monitor is reset through its sliders so their listeners update the
            // screen and labels; the others are reset by the root service directly.
            for (int monitor = 0; monitor < root.numMonitors; monitor++)
            {
                if (monitor == monitorDropdown.value)
                {
                    ResetMonitorValue(monitor);
                }
                else
                {
                    root.resetConfigurationMonitor(monitor);
                }
            }
        }

        /// <summary>
        /// Targets come from the stored configuration: position is the configured offset plus local
        /// position, scale is the configured value plus 1. Example: configured posX "15" with local
        /// x 100 sets the slider to 115, and its listener stores offset 115 - 100 = 15. float.Parse
        /// throws on text that is not a number in the current culture.
        /// </summary>
        private void ResetMonitorValue(int monitor)
        {
            posXSlider.value = float.Parse(root.GetMonitorsConfiguration(monitor.ToString()).posX) + root.GetMonitor(monitor).m_localPosition.x;
            posYSlider.value = float.Parse(root.GetMonitorsConfiguration(monitor.ToString()).posY) + root.GetMonitor(monitor).m_localPosition.y;
            scaleXSlider.value = float.Parse(root.GetMonitorsConfiguration(monitor.ToString()).scaleX) + 1;
            scaleYSlider.value = float.Parse(root.GetMonitorsConfiguration(monitor.ToString()).scaleY) + 1;
        }

        private void ResetMonitorValue()
        {
            ResetMonitorValue(monitorDropdown.value);
        }

        private void ResetValue(Selectable selectable)
        {
            // Only the four per-value reset buttons match; any other selectable changes nothing.
            if (selectable is Button)
            {
                if (selectable == resetPosXValueButton)
                {
                    posXSlider.value = float.Parse(root.GetMonitorsConfiguration(monitorDropdown.value.ToString()).posX) + root.GetMonitor(monitorDropdown.value).m_localPosition.x;
                }
                else if (selectable == resetPosYValueButton)
                {
                    posYSlider.value = float.Parse(root.GetMonitorsConfiguration(monitorDropdown.value.ToString()).posY) + root.GetMonitor(monitorDropdown.value).m_localPosition.y;
                }
                else if (selectable == resetScaleXValueButton)
                {
                    scaleXSlider.value = float.Parse(root.GetMonitorsConfiguration(monitorDropdown.value.ToString()).scaleX) + 1;
                }
                else if (selectable == resetScaleYValueButton)
                {
                    scaleYSlider.value = float.Parse(root.GetMonitorsConfiguration(monitorDropdown.value.ToString()).scaleY) + 1;
                }
            }
        }

        [Zenject.Inject]
        private void PostInject(IConfiguration configuration, IGUIService GUIService)
        {
            _configuration = configuration;
            _guiService = GUIService;
            _configuration.TryGetValue("Configuration_AvailableMonitors", out _numMonitors);

            // root is resolved now if the GUI service is ready, otherwise in OnServiceReady; the
            // popup's handlers all dereference it.
            if (_guiService.IsServiceReady)
            {
                root = _guiService.GetUIRoot().GetComponent<PseudoSimescarGUIService>();
            }
            else
            {
                _guiService.OnServiceReady += OnServiceReady;
            }
        }

        private void AddMonitors()
        {
            // Options are the strings "0" to n-1; with a count of 0 the dropdown is left empty.
            monitorDropdown.ClearOptions();
            List<string> options = new List<string>();
            for (int i = 0; i < _numMonitors; i++)
            {
                options.Add(i.ToString());
            }
            monitorDropdown.AddOptions(options);
        }

        private void OnServiceReady(IService service)
        {
            root = _guiService.GetUIRoot().GetComponent<PseudoSimescarGUIService>();
        }

        private void ValueLabelChangeCheck(Selectable selectable, Text label)
        {
            if (selectable is Slider)
            {
                Slider slider = (Slider)selectable;
                label.text = slider.value.ToString();
                // The slider's new absolute value minus the monitor's local position becomes the
                // offset, keeping the other axis. Example: posX 130 with local x 100 stores offset
                // x 30.
                if (selectable == posXSlider)
                {
                    root.GetMonitor(monitorDropdown.value).m_offsetPosition = new Vector3(posXSlider.value - root.GetMonitor(monitorDropdown.value).m_localPosition.x, root.GetMonitor(monitorDropdown.value).m_offsetPosition.y, 0);
                }
                else if (selectable == posYSlider)
                {
                    root.GetMonitor(monitorDropdown.value).m_offsetPosition = new Vector3(root.GetMonitor(monitorDropdown.value).m_offsetPosition.x, posYSlider.value - root.GetMonitor(monitorDropdown.value).m_localPosition.y, 0);
                }
                else if (selectable == scaleXSlider)
                {
                    // Scale offsets are stored relative to 1, so a slider at 1.2 stores 0.2.
                    root.GetMonitor(monitorDropdown.value).m_offsetScale = new Vector3(scaleXSlider.value - 1, root.GetMonitor(monitorDropdown.value).m_offsetScale.y, 0);
                }
                else if (selectable == scaleYSlider)
                {
                    root.GetMonitor(monitorDropdown.value).m_offsetScale = new Vector3(root.GetMonitor(monitorDropdown.value).m_offsetScale.x, scaleYSlider.value - 1, 0);
                }
                // The monitor's RectTransform then gets local plus offset for both localPosition
                // and anchoredPosition (z from the local position) and offset plus 1 for scale,
                // with z scale fixed at 1.
                root.GetMonitor(monitorDropdown.value).gameObject.GetComponent<RectTransform>().localPosition = new Vector3(root.GetMonitor(monitorDropdown.value).m_localPosition.x + root.GetMonitor(monitorDropdown.value).m_offsetPosition.x, root.GetMonitor(monitorDropdown.value).m_localPosition.y + root.GetMonitor(monitorDropdown.value).m_offsetPosition.y, root.GetMonitor(monitorDropdown.value).m_localPosition.z);
                root.GetMonitor(monitorDropdown.value).gameObject.GetComponent<RectTransform>().localScale = new Vector3(root.GetMonitor(monitorDropdown.value).m_offsetScale.x + 1, root.GetMonitor(monitorDropdown.value).m_offsetScale.y + 1, 1);
                root.GetMonitor(monitorDropdown.value).gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(root.GetMonitor(monitorDropdown.value).m_localPosition.x + root.GetMonitor(monitorDropdown.value).m_offsetPosition.x, root.GetMonitor(monitorDropdown.value).m_localPosition.y + root.GetMonitor(monitorDropdown.value).m_offsetPosition.y);
            }
            else if (selectable is Dropdown)
            {
                Dropdown dropdown = (Dropdown)selectable;
                label.text = dropdown.value.ToString();
                // Sliders are reloaded from the newly selected monitor; their listeners then
                // compute the same offsets back, unless a slider's range clamps the value.
                ValueChangeCheck(posXSlider, posXValueLabel, root.GetMonitor(dropdown.value).m_localPosition.x + root.GetMonitor(dropdown.value).m_offsetPosition.x);
                ValueChangeCheck(posYSlider, posYValueLabel, root.GetMonitor(dropdown.value).m_localPosition.y + root.GetMonitor(dropdown.value).m_offsetPosition.y);
                ValueChangeCheck(scaleXSlider, scaleXValueLabel, 1 + root.GetMonitor(dropdown.value).m_offsetScale.x);
                ValueChangeCheck(scaleYSlider, scaleYValueLabel, 1 + root.GetMonitor(dropdown.value).m_offsetScale.y);
            }
        }

        /// <summary>
        /// Only sets the value; labels change through the controls' own listeners, which Unity
        /// fires only when the value actually changes.
        /// </summary>
        private void ValueChangeCheck(Selectable selectable, Text label, float value)
        {
            if (selectable is Slider)
            {
                Slider slider = (Slider)selectable;
                slider.value = value;
            }
            else if (selectable is Dropdown)
            {
                Dropdown dropdown = (Dropdown)selectable;
                // Truncates the float toward zero for the option index.
                dropdown.value = (int)value;
            }
        }

        public override void Show(IPopupData data)
        {
            // If nothing is selected, the event system's first selected object is remembered
            // instead, and it also becomes the first selected object while the popup is open.
            selectedGameObject = (EventSystem.current.currentSelectedGameObject != null) ? EventSystem.current.currentSelectedGameObject : EventSystem.current.firstSelectedGameObject;
            EventSystem.current.firstSelectedGameObject = selectedGameObject;
            ExerciseParamsPopupData dataToused = data as ExerciseParamsPopupData;
            base.Show(dataToused);
            LoadMonitorSettings(dataToused);
        }

        public override void Show(IPopupData data, Func<string, bool> callback)
        {
            selectedGameObject = (EventSystem.current.currentSelectedGameObject != null) ? EventSystem.current.currentSelectedGameObject : EventSystem.current.firstSelectedGameObject;
            EventSystem.current.firstSelectedGameObject = selectedGameObject;
            ExerciseParamsPopupData dataToused = data as ExerciseParamsPopupData;
            base.Show(data, callback);
            LoadMonitorSettings(dataToused);
        }

        private void LoadMonitorSettings(ExerciseParamsPopupData paramsPopupData)
        {
            // Swaps input to a StandaloneInputModule, adding one only if the event system has
            // none; ExitMonitorSettings reverses this.
            EventSystem.current.gameObject.GetComponent<BabelInputModule>().enabled = false;

            if (EventSystem.current.gameObject.GetComponent<StandaloneInputModule>() == null)
            {
                EventSystem.current.gameObject.AddComponent<StandaloneInputModule>();
            }
            else
            {
                EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().enabled = true;
            }

            AddMonitors();
            // The dropdown is set first and monitor 0 is then loaded explicitly, because the
            // dropdown's listener fires only if its value actually changes.
            ValueChangeCheck(monitorDropdown, dropdownValueLabel, 0);
            ValueChangeCheck(posXSlider, posXValueLabel, root.GetMonitor(0).m_localPosition.x +
                                                            root.GetMonitor(0).m_offsetPosition.x);
            ValueChangeCheck(posYSlider, posYValueLabel, root.GetMonitor(0).m_localPosition.y +
                                                            root.GetMonitor(0).m_offsetPosition.y);
            ValueChangeCheck(scaleXSlider, scaleXValueLabel, 1 + root.GetMonitor(0).m_offsetScale.x);
            ValueChangeCheck(scaleYSlider, scaleYValueLabel, 1 + root.GetMonitor(0).m_offsetScale.y);
        }

        public void SaveMonitorSettings()
        {
            // Writes the translated offsets to ConfigurationMonitors.xml under
            // Application.dataPath, then closes the popup.
            HMonitorContainer.SaveConfigFile(MonitorParametersTranslator(), 
                Application.dataPath + "/configuration/data/ConfigurationMonitors.xml");
            ExitMonitorSettings();
        }

        /// <summary>
        /// Builds one HMonitor per monitor from root.GetMonitors, storing the offsets rather than
        /// the absolute slider values, as current-culture strings.
        /// </summary>
        private HMonitorContainer MonitorParametersTranslator()
        {
            HMonitorContainer monitorContainer = new HMonitorContainer();
            List<HMonitor> horizontalMonitorList = new List<HMonitor>();

            foreach (HUDMonitor hudMonitor in root.GetMonitors)
            {
                horizontalMonitorList.Add(new HMonitor(hudMonitor.Id.ToString(), 
                    Convert.ToString(hudMonitor.m_offsetPosition.x),
                    Convert.ToString(hudMonitor.m_offsetPosition.y),
                    Convert.ToString(hudMonitor.m_offsetScale.x),
                    Convert.ToString(hudMonitor.m_offsetScale.y)));
            }

            monitorContainer.Monitors = horizontalMonitorList;
            return monitorContainer;
        }

        public void ExitMonitorSettings()
        {
            // The popup is closed first, then input returns to BabelInputModule and the remembered
            // selection is restored; the StandaloneInputModule exists here because
            // LoadMonitorSettings ensured it.
            _guiService.CloseLastPopup();

            EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().enabled = false;
            EventSystem.current.gameObject.GetComponent<BabelInputModule>().enabled = true;

            EventSystem.current.firstSelectedGameObject = selectedGameObject;
            EventSystem.current.SetSelectedGameObject(selectedGameObject);
        }
    }
}
