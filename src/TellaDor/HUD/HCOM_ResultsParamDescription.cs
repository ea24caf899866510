/*
 * Fills a results-screen description panel. On show, it writes the localized titles of the
 * vehicle, scenario and session time chosen for the exercise, plus the security and efficiency
 * error counts. After that, it reacts to three hub events (a results parameter, a parameter value
 * and a control-button description) by rewriting the title, description and icons. Icons come from
 * a shared sprite atlas that may be set later by a callback; until then LoadCurrentIcon parks the
 * requested scenario value, and OnCommonAtlasReady draws it once the atlas arrives.
 */
using System;
using TellaDor.Configuration;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.EventSystems;
using TMPro;
using Zenject;
using TellaDor.Services.Audio;
using TellaDor.Services;


namespace TellaDor.HUD {
    public class HCOM_ResultsParamDescription : AbstractParametersHComponent {
        private SpriteAtlas commonAtlas;

        //DESCRIPTOR
        private HDES_ResultsParamDescription resultsParamDescription;

        /// <summary>
        /// Scenario value whose icon was requested before the atlas existed. Only the latest
        /// request is kept, and it is cleared once drawn.
        /// </summary>
        private ExerciseParamValue loadParamSprite;

        /// <summary>
        /// Raw option keys read from the original exercise parameters in InitializeComponent.
        /// TryGetValue leaves each one null when its key is absent, and ShowComponent looks them up
        /// in the parameter database.
        /// </summary>
        private string scene;
        private string vehicle;
        private string sessionTime;


        private ParamDB _paramDB;
        private IEventHUB _eventHub;

        /// <summary>
        /// Last ResultsParam received. OnParamValueChange reads its icon, so a parameter event has
        /// to arrive before a value event.
        /// </summary>
        private ResultsParam _currentParam;
        private Subscription<ResultsParam> paramResultSubscription;
        private Subscription<ResultsParamValue> paramValueSubscription;
        private Subscription<ButtonDescriptionInfo> controlButtonsSubscription;

        [Inject]
        private IVehicleDatabaseService vehicleDb;



        [Inject]
        private void PostInject(IEventHUB eventHub) {
            _eventHub = eventHub;
            _paramDB = _configuration.OriginalSimParametersDB;
            _resultDB = _configuration.ResultsParametersDB;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
            base.InitializeComponent(screen, descriptor);

            this.resultsParamDescription = (HDES_ResultsParamDescription) descriptor;

            _context.OriginalExerciseParameteres.TryGetValue("SCENARIO", out scene);
            _context.OriginalExerciseParameteres.TryGetValue("VEHICLE_TYPE", out vehicle);
            _context.OriginalExerciseParameteres.TryGetValue("SESSION_TIME", out sessionTime);


            this.paramResultSubscription = _eventHub.Subscribe<ResultsParam>(OnParamChange);
            this.paramValueSubscription = _eventHub.Subscribe<ResultsParamValue>(OnParamValueChange);
            this.controlButtonsSubscription = _eventHub.Subscribe<ButtonDescriptionInfo>(OnControlButtonChange);

            this.commonAtlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", OnCommonAtlasReady);
        }

        /// <summary>
        /// Each label shows the localized, upper-cased Title of the option chosen for that exercise
        /// key. The scenario option also supplies the large icon.
        /// </summary>
        public override void ShowComponent(object screenData) {
            //we don't need screen data

            resultsParamDescription.DescriptionRowHeaderLabel.text = Localization.Get(this._paramDB.GetParamByID("VEHICLE_TYPE").GetValue(vehicle).Title).ToUpper();
            resultsParamDescription.DescriptionsRowSceneText.text = Localization.Get(this._paramDB.GetParamByID("SCENARIO").GetValue(scene).Title).ToUpper();
            resultsParamDescription.DescriptionsRowExerciseTimeText.text = Localization.Get(this._paramDB.GetParamByID("SESSION_TIME").GetValue(sessionTime).Title).ToUpper();
            LoadCurrentIcon(resultsParamDescription.ParamSprite, this._paramDB.GetParamByID("SCENARIO").GetValue(scene));


            // Error counts are stored as strings in the results database under fixed keys, and a
            // null value is shown as zero. For example, a stored "3" renders as "x3" and a null
            // one as "x0".
            string security = _configuration.ResultsParametersDB.Parameters.Find((x) => x.key.Equals("RESULTS_SECURITY_ERROR")).value;
            string eficciency = _configuration.ResultsParametersDB.Parameters.Find((x) => x.key.Equals("RESULTS_EFFICIENCY_ERROR")).value;
              
            resultsParamDescription.SecurityErrorText.text = "x" + (ObjectUtil.IsNull(security) ? "0" : security);
            resultsParamDescription.EfficiencyErrorText.text = "x" + (ObjectUtil.IsNull(eficciency) ? "0" : eficciency);
        }

        public void OnDisable() {

            this._eventHub.UnSubscribe(this.paramResultSubscription);
            this._eventHub.UnSubscribe(this.paramValueSubscription);
            this._eventHub.UnSubscribe(this.controlButtonsSubscription);

        }

        /// <summary>
        /// The mini icon fades in over 1.8 s when the button names one, and fades out over the same
        /// time otherwise. The large icon is replaced only when a name is given. Neither icon
        /// changes while the atlas is still missing.
        /// </summary>
        private void OnControlButtonChange(ButtonDescriptionInfo info) {
            resultsParamDescription.ParamTitle.text = Localization.Get(info.Title);
            resultsParamDescription.ParamDescription.text = Localization.Get(info.Description);

            if (this.commonAtlas != null) {
                if (ObjectUtil.IsNotNull(info.MiniIcon) && !info.MiniIcon.Equals(string.Empty)) {
                    resultsParamDescription.ParamMiniSprite.sprite = this.commonAtlas.GetSprite(info.MiniIcon);
                    resultsParamDescription.ParamMiniSprite.CrossFadeAlpha(1, 1.8f, false);

                } else {
                    resultsParamDescription.ParamMiniSprite.CrossFadeAlpha(0, 1.8f, false);
                }

                if (ObjectUtil.IsNotNull(info.Icon) && !info.Icon.Equals(string.Empty)) {
                    resultsParamDescription.ParamSprite.sprite = this.commonAtlas.GetSprite(info.Icon);
                }

            }
        }


        /// <summary>
        /// Here an empty icon fades the mini icon out faster, in 0.4 s, and that fade runs even
        /// without the atlas. The large icon is reset to the scenario icon on every parameter
        /// event.
        /// </summary>
        private void OnParamChange(ResultsParam param) {
            if (ObjectUtil.IsNull(param)) return;

            this._currentParam = param;

            resultsParamDescription.ParamTitle.text = Localization.Get(param.Title);
            resultsParamDescription.ParamDescription.text = Localization.Get(param.Description);

            if (!string.IsNullOrEmpty(param.Icon)) {
                if (this.commonAtlas != null) {
                    resultsParamDescription.ParamMiniSprite.sprite = this.commonAtlas.GetSprite(param.Icon);
                    resultsParamDescription.ParamMiniSprite.CrossFadeAlpha(1, 1.8f, false);

                }
            } else {
                resultsParamDescription.ParamMiniSprite.CrossFadeAlpha(0, 0.4f, false);
            }

            if (ObjectUtil.IsNotNull(this._paramDB.GetParamByID("SCENARIO").GetValue(scene))) {

                LoadCurrentIcon(resultsParamDescription.ParamSprite, this._paramDB.GetParamByID("SCENARIO").GetValue(scene));
            }

        }


        /// <summary>
        /// Selecting a value blanks the title and description but keeps showing the current
        /// parameter's mini icon and the scenario icon.
        /// </summary>
        private void OnParamValueChange(ResultsParamValue paramValue) {
            if (ObjectUtil.IsNull(paramValue)) return;

            resultsParamDescription.ParamTitle.text = string.Empty;
            resultsParamDescription.ParamDescription.text = string.Empty;



            if (!string.IsNullOrEmpty(_currentParam.Icon)) {
                if (this.commonAtlas != null) {
                    resultsParamDescription.ParamMiniSprite.sprite = this.commonAtlas.GetSprite(_currentParam.Icon);
                    resultsParamDescription.ParamMiniSprite.CrossFadeAlpha(1, 1.8f, false);

                }
            } else {
                resultsParamDescription.ParamMiniSprite.CrossFadeAlpha(0, 0.4f, false);
            }

            LoadCurrentIcon(resultsParamDescription.ParamSprite, this._paramDB.GetParamByID("SCENARIO").GetValue(scene));

        }

        private void LoadCurrentIcon(Image paramSprite, ExerciseParamValue paramValue) {
            if (this.commonAtlas == null) {
                this.loadParamSprite = paramValue;
                return;
            }
            paramSprite.sprite = this.commonAtlas.GetSprite(paramValue.Icon);
        }

        private void OnCommonAtlasReady(UnityEngine.Object atlas) {
            this.commonAtlas = (SpriteAtlas) atlas;

            if (this.loadParamSprite != null) {
                LoadCurrentIcon(resultsParamDescription.ParamSprite, this.loadParamSprite);
                this.loadParamSprite = null;
            }
        }

    }
}
