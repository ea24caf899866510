/*
 * Builds the exercise confirmation panel by turning each name/value pair of the exercise
 * parameters into an info row, placed in a scenery grid or a vehicle grid according to the
 * parameter's category. ShowComponent drives it. CreateParamsHUDElement creates one row per pair,
 * hides rows that the chosen vehicle, scenario, weather or product configuration does not support,
 * fills the visible rows with localized titles and values, and then forces a layout pass.
 * InitializeComponent must run first, because every step reads the descriptor it stores, and the
 * injected services supply the parameter database, translations and vehicle capabilities. Once the
 * rows are built, the accept button, or failing that the cancel button, receives UI focus.
 */
using System.Collections.Generic;
using UnityEngine;
using TellaDor.Services;
using TellaDor.Configuration;
using UnityEngine.UI;
using Zenject;
using System;
using UnityEngine.EventSystems;

namespace TellaDor.HUD
{
    public class HCOM_ExerciseConfirm : AbstractHComponent
    {
        private IConfiguration configuration;
        private ILocalizationService localization;
        private IVehicleDatabaseService vehicleDb;
        private ParamDB _paramDB;

        /// <summary>
        /// Zenject calls this after construction. The parameter database is read once here from
        /// OriginalSimParametersDB and reused for every later show.
        /// </summary>
        [Inject]
        void OnInject(IConfiguration configuration, ILocalizationService localization, IVehicleDatabaseService vehicleDatabase)
        {
            this.configuration = configuration;
            this.localization = localization;
            this.vehicleDb = vehicleDatabase;
            this._paramDB = this.configuration.OriginalSimParametersDB;
        }

        private bool hasTraffic = false;

        /// <summary>
        /// Holds the grids and buttons. InitializeComponent sets it with an as cast, so a
        /// descriptor of another type leaves it null, and ShowComponent and firtSelectedObject then
        /// fail when they dereference it.
        /// </summary>
        protected HDES_ExerciseConfirm ScenaryAmbientDescriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            ScenaryAmbientDescriptor = descriptor as HDES_ExerciseConfirm;
        }


        public override void ShowComponent(object screenData)
        {
            // Data of another type, or null, produces no rows, but focus is still set below.
            HUDExerciseConfirmScreenData paramsScreenData = screenData as HUDExerciseConfirmScreenData;
            if (paramsScreenData != null)
            {
                CreateParamsHUDElement(paramsScreenData);
            }

            // Gives keyboard or gamepad navigation a starting point.
            EventSystem.current.SetSelectedGameObject(firtSelectedObject);
        }

        private void CreateParamsHUDElement(HUDExerciseConfirmScreenData paramsScreenData)
        {
            // Loaded once and reused as the template for every row.
            GameObject resourceGameObject = Resources.Load<GameObject>("XMLParamsInfoButton");

            // The vehicle lookups below use this menu key to decide which vehicle-specific rows
            // apply.
            string vehicleKey = ObjectUtil.IsNotNull(paramsScreenData.Params["VEHICLE_TYPE"]) ? paramsScreenData.Params["VEHICLE_TYPE"] : string.Empty;

            // Both flags start true, so traffic and weather intensity rows show unless an earlier
            // SCENARIO or WEATHER_TYPE pair turns them off. The result depends on the enumeration
            // order of Params: a controlling pair that comes after its intensity pair has no
            // effect on it.
            bool hasIntensity = true;

            bool hasTraffic = true;

            foreach (KeyValuePair<string, string> pair in paramsScreenData.Params)
            {
                ExerciseParam param = _paramDB.GetParamByID(pair.Key);
                // These three categories go to the scenery grid, and every other category goes to
                // the vehicle grid.
                if (param.Category.Equals("PracticeCategory") || param.Category.Equals("AmbientPresetCategory") || param.Category.Equals("UserCategory"))
                {
                    // The row is added before any visibility check, so hidden rows stay in the
                    // grid as inactive children.
                    GameObject instanciatedParam = HUDTools.AddChild(ScenaryAmbientDescriptor.gridScenaryParameters.gameObject, resourceGameObject);

                    HDES_InfoParam hDES_InfoParam = instanciatedParam.GetComponent<HDES_InfoParam>();

                    if (hDES_InfoParam != null)
                    {
                        if (pair.Key.Equals("SCENARIO"))
                        {
                            // The scenario value's HasTraffic flag is compared against the string
                            // "1". For example, a scenario whose flag is "0" hides a later
                            // TRAFFIC_INTENSITY row.
                            hasTraffic = param.GetValue(pair.Value).HasTraffic.Equals("1");
                        }

                        if (pair.Key.Equals("WEATHER_TYPE"))
                        {
                            hasIntensity = param.GetValue(pair.Value).HasIntensity.Equals("1");
                        }

                        // Each branch hides a row that the current scenario, weather or vehicle
                        // does not support. A hidden row keeps the template's title and value.
                        if (pair.Key.Equals("TRAFFIC_INTENSITY") && !hasTraffic)
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else if (pair.Key.Equals("WEATHER_INTENSITY") && !hasIntensity)
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else if(pair.Key.Equals("SNOW_THICKNESS") && !vehicleDb.GetByMenuKey(vehicleKey).HasSnowThickness())
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else if (pair.Key.Equals("WIND_DIRECTION") && !vehicleDb.GetByMenuKey(vehicleKey).HasWindDirection())
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else if (pair.Key.Equals("WIND_INTENSITY") && !vehicleDb.GetByMenuKey(vehicleKey).HasWindIntensity())
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else
                        {
                            bool isVisible;
                            if (pair.Key.Equals("BREATHALYZER_LEVEL"))
                            {
                                // The row is shown only when the configuration has this key and
                                // its value is true, so a missing key also hides it. The continue
                                // skips filling the title and value.
                                if (!configuration.TryGetValue("Product_Has_BreathalyzerLevel", out isVisible) || !isVisible)
                                {
                                    instanciatedParam.SetActive(false);
                                    continue;
                                }
                            }
                            if (pair.Key.Equals("TIREDNESS_LEVEL"))
                            {
                                if (!configuration.TryGetValue("Product_Has_TirednessLevel", out isVisible) || !isVisible)
                                {
                                    instanciatedParam.SetActive(false);
                                    continue;
                                }
                            }
                            // Both title and value go through localization. A parameter value with
                            // no matching entry is shown as "-".
                            hDES_InfoParam.m_Title.text = localization.Get(param.Title);
                            if (param.GetValue(pair.Value) != null)
                            {
                                hDES_InfoParam.SetParamValue(localization.Get(param.GetValue(pair.Value).ShowValueAs));
                            }
                            else
                            {
                                hDES_InfoParam.SetParamValue("-");
                            }
                        }
                    }
                }
                else
                {
                    GameObject instanciatedParam = HUDTools.AddChild(ScenaryAmbientDescriptor.gridVehicleParameters.gameObject, resourceGameObject);

                    HDES_InfoParam hDES_InfoParam = instanciatedParam.GetComponent<HDES_InfoParam>();

                    if (hDES_InfoParam != null)
                    {
                        // CHARGE_TYPE is hidden here separately from the chain below, which starts
                        // again with TRANSMISSION_TYPE. A vehicle with an empty transmission list
                        // hides that row.
                        if(pair.Key.Equals("CHARGE_TYPE") && !vehicleDb.GetByMenuKey(vehicleKey).AllowableLoadType())
                        {
                            instanciatedParam.SetActive(false);
                        }

                        if (pair.Key.Equals("TRANSMISSION_TYPE") && vehicleDb.GetByMenuKey(vehicleKey).TransmissionTypeList().Count <= 0)
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else if (pair.Key.Equals("POSITION_CHARGE") && !vehicleDb.GetByMenuKey(vehicleKey).LongitudinalLoadPosition())
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else if (pair.Key.Equals("LAT_POSITION_CHARGE") && !vehicleDb.GetByMenuKey(vehicleKey).LateralLoadPosition())
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else if (pair.Key.Equals("VERT_POSITION_CHARGE") && !vehicleDb.GetByMenuKey(vehicleKey).VerticalLoadPosition())
                        {
                            instanciatedParam.SetActive(false);
                        }
                        else
                        {
                            // Both load rows, type and weight, are hidden when the vehicle allows
                            // no load type, and the continue leaves them unfilled.
                            if(pair.Key.Equals("CHARGE_TYPE") || pair.Key.Equals("WEIGHT_CHARGE"))
                            {
                                if(!vehicleDb.GetByMenuKey(vehicleKey).AllowableLoadType()) 
                                {
                                    instanciatedParam.SetActive(false);
                                    continue;
                                }
                            }
                            // Each driver-aid and equipment row maps to one vehicle capability
                            // check, and a false result hides the row.
                            if (pair.Key.Equals("BLIND_SPOT_SENSOR") && !vehicleDb.GetByMenuKey(vehicleKey).BlindSpotOnBoardOnBoard())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("CHARGE_VISCOSITY") && !vehicleDb.GetByMenuKey(vehicleKey).AllowableLoadViscosity())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("SPEED_LIMITER") && !vehicleDb.GetByMenuKey(vehicleKey).SpeedLimiterOnBoard())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("CRUISE_SPEED") && !vehicleDb.GetByMenuKey(vehicleKey).CruiseSpeedOnBoard())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("PARKING_SENSOR") && !vehicleDb.GetByMenuKey(vehicleKey).ParkingSensorOnBoard())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("CHAINS") && !vehicleDb.GetByMenuKey(vehicleKey).HasChainsAvailable())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("ABS") && !vehicleDb.GetByMenuKey(vehicleKey).ABS())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("ASR") && !vehicleDb.GetByMenuKey(vehicleKey).ASR())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("ESP") && !vehicleDb.GetByMenuKey(vehicleKey).ESP())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("INCLINOMETER") && !vehicleDb.GetByMenuKey(vehicleKey).Inclinometer())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else if (pair.Key.Equals("BRAKE_ASSISTANT") && !vehicleDb.GetByMenuKey(vehicleKey).BrakeAssistantDevice())
                            {
                                instanciatedParam.SetActive(false);
                            }
                            else
                            {
                                // Same fill as the scenery branch: a localized title, then a
                                // localized display value, or "-" when the value is not found.
                                hDES_InfoParam.m_Title.text = localization.Get(param.Title);
                                if (param.GetValue(pair.Value) != null)
                                {
                                    hDES_InfoParam.SetParamValue(localization.Get(param.GetValue(pair.Value).ShowValueAs));
                                }
                                else
                                {
                                    hDES_InfoParam.SetParamValue("-");
                                }
                            }
                        }
                    }
                }
            }

            // Forces the layout groups to arrange the newly added rows now rather than at the next
            // layout rebuild.
            ScenaryAmbientDescriptor.gridScenaryParameters.SetLayoutHorizontal();
            ScenaryAmbientDescriptor.gridScenaryParameters.SetLayoutVertical();

            ScenaryAmbientDescriptor.gridVehicleParameters.SetLayoutHorizontal();
            ScenaryAmbientDescriptor.gridVehicleParameters.SetLayoutVertical();

            // Releases assets that are no longer referenced, then forces a full garbage
            // collection. Both are costly, and they run once per show after all rows are built.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        /// <summary>
        /// The object given the initial UI selection: the accept button if the descriptor has one,
        /// otherwise the cancel button, otherwise this component's own GameObject.
        /// </summary>
        public GameObject firtSelectedObject
        {
            get
            {
                if (ScenaryAmbientDescriptor.acceptButton != null)
                {
                    return ScenaryAmbientDescriptor.acceptButton;
                }
                else if (ScenaryAmbientDescriptor.cancelButton != null)
                {
                    return ScenaryAmbientDescriptor.cancelButton;
                }
                else
                {
                    return gameObject;
                }
            }
        }
    }
}
