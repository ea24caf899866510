/*
 * Builds a two-level results screen from the exercise result stored in the context service.
 * ShowComponent tallies infraction logs into security and efficiency counts, collects goals and TM
 * variables, writes them into the configured ResultsParam objects, then calls ShowMainResults to
 * create one selection button per parameter in GridLevel1. Event hub messages drive the second
 * level: a ResultsParam event records the current parameter, and a ResultsParamValue[] event fills
 * GridLevel2 with its detail rows. The back button returns to level one. A once-per-second
 * countdown started in InitializeComponent drains a time bar and digit sprites.
 */
using Infraction = TellaDor.Services.Infraction;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.ZMS;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_Results : AbstractHComponent
    {
        [Inject] private IContextService _context;
        [Inject] private IStatisticService _statisticService;
        [Inject] private IConfiguration _configuration;
        [Inject] private IEventHUB _eventHub;

        protected HDES_Results resultsDescriptor;
        private ExerciseResult exerciseResult;
        /// <summary>
        /// Per-show buckets keyed by infraction id (errors, infractions) or by title (goals,
        /// tmVariables). ShowComponent clears them each time so values from an earlier showing are
        /// not carried over.
        /// </summary>
        private Dictionary<string, ResultsParamValue> errors;
        private Dictionary<string, ResultsParamValue> infractions;
        private Dictionary<string, ResultsParamValue> goals;
        private Dictionary<string, ResultsParamValue> tmVariables;

        /// <summary>
        /// Set by the ResultsParam event and read by ShowMenuLevel2 for the subtitle text and
        /// colour, so that event must arrive before the matching ResultsParamValue[] event.
        /// </summary>
        private ResultsParam _currentParam;

        /// <summary>
        /// Total countdown length read from configuration. It is also the divisor for the time bar
        /// fill amount.
        /// </summary>
        private float _responseTime;
        private float _currentShowTime;
        private float _initialTime;

        private SpriteAtlas atlas;
        private SpriteAtlas inGameAtlas;

        /// <summary>
        /// Kept so OnDisable can unsubscribe both handlers from the event hub.
        /// </summary>
        private Subscription<ResultsParamValue[]> paramValueSubscription;
        private Subscription<ResultsParam> paramSubscription;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            resultsDescriptor = (HDES_Results)descriptor;

            exerciseResult = _context.GetVariableValue<ExerciseResult>("ExerciseResults");
            atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", OnCommonAtlas);
            inGameAtlas = _guiService.GetSpriteAtlas("HUD_IG_Atlas.spriteatlas", OnInGameAtlas);

            errors = new Dictionary<string, ResultsParamValue>();
            infractions = new Dictionary<string, ResultsParamValue>();
            goals = new Dictionary<string, ResultsParamValue>();
            tmVariables = new Dictionary<string, ResultsParamValue>();

            resultsDescriptor.GridLevel1.SetLayoutHorizontal();
            resultsDescriptor.GridLevel1.SetLayoutVertical();
            resultsDescriptor.GridLevel2.SetLayoutHorizontal();
            resultsDescriptor.GridLevel2.SetLayoutVertical();

            paramValueSubscription = _eventHub.Subscribe<ResultsParamValue[]>(ShowMenuLevel2);
            paramSubscription = _eventHub.Subscribe<ResultsParam>(OnCurrentResultsParam);

            (resultsDescriptor.BackButton as Button).onClick.AddListener(ShowMenuLevel1);

            _configuration.TryGetValue("Product_ResultsTime", out _responseTime);
             if (_responseTime.IsNotNull())
            {
                _initialTime = Time.time;
                InvokeRepeating("UpdateShowTime", 0f, 1f);
            }
        }

        void OnCommonAtlas(Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
        }

        void OnInGameAtlas(Object igAtlas)
        {
            inGameAtlas = (SpriteAtlas)igAtlas;
        }

        public override void ShowComponent(object screenData)
        {
            HUDInfoScreenData data = screenData as HUDInfoScreenData;
            AddStatisticsInformation(data.statsScreenData.Stats);

            // Statistics are filled in before this check, so they are updated even when the
            // exercise data is missing.
            if (_configuration.IsNull() || _configuration.ResultsParametersDB.IsNull() || exerciseResult.IsNull())
            {
                return;
            }

            infractions.Clear();
            errors.Clear();
            goals.Clear();
            tmVariables.Clear();

            // These ResultsParam objects come from the configuration database and persist between
            // showings. Their counts are reset to "0" here so a category with no entries shows
            // zero instead of the previous run's count.
            ResultsParam securityParameter = _configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_SECURITY_ERROR"));
            int securityErrors = 0;
            securityParameter.value = securityErrors.ToString();
            ResultsParam efficiencyParameter = _configuration.ResultsParametersDB.Parameters.Find(x => x.key.Equals("RESULTS_EFFICIENCY_ERROR"));
            int efficiencyErrors = 0;
            efficiencyParameter.value = efficiencyErrors.ToString();

            // Every log entry adds one to its category's total, even when it repeats an id. The
            // per-id row keeps only the highest InfractionErrorCounter seen for that id.
            foreach (HistoryLog history in exerciseResult.Infractions)
            {
                // Categories are compared by enum name. Entries that are neither Security nor
                // Efficiency are ignored.
                if (history.InfractionErrorCategory == Infraction.Category.Security.ToString())
                {
                    securityErrors++;
                    securityParameter.value = securityErrors.ToString();

                    if (infractions.ContainsKey(history.InfractionErrorId))
                    {
                        ResultsParamValue currentValue = infractions[history.InfractionErrorId];
                        // Keeps the maximum counter for this id. For example, entries with
                        // counters 2, 5, then 3 leave "5", while securityErrors ends at 3.
                        currentValue.Value = history.InfractionErrorCounter > int.Parse(currentValue.Value) ? history.InfractionErrorCounter.ToString() : currentValue.Value;
                    }
                    else
                    {
                        // The first entry for an id takes its row template from the parameter. The
                        // stored counter is the starting point for later max comparisons.
                        ResultsParamValue error = securityParameter.GetValue(history.InfractionErrorId);
                        error.Value = history.InfractionErrorCounter.ToString();
                        infractions.Add(history.InfractionErrorId, error);
                    }
                }
                else
                {
                    if (history.InfractionErrorCategory == Infraction.Category.Efficiency.ToString())
                    {
                        efficiencyErrors++;
                        efficiencyParameter.value = efficiencyErrors.ToString();

                        if (errors.ContainsKey(history.InfractionErrorId))
                        {
                            ResultsParamValue currentValue = errors[history.InfractionErrorId];
                            currentValue.Value = history.InfractionErrorCounter > int.Parse(currentValue.Value) ? history.InfractionErrorCounter.ToString() : currentValue.Value;
                        }
                        else
                        {
                            ResultsParamValue error = efficiencyParameter.GetValue(history.InfractionErrorId);
                            error.Value = history.InfractionErrorCounter.ToString();
                            errors.Add(history.InfractionErrorId, error);
                        }
                    }
                }
            }

            // Replaces the parameter's detail rows with one row per distinct id, ready to be sent
            // with the ResultsParamValue[] event when that parameter is chosen.
            securityParameter.Values = infractions.Values.ToArray();
            efficiencyParameter.Values = errors.Values.ToArray();

            if (exerciseResult.Goals.IsNotNull())
            {
                foreach (Goal goal in exerciseResult.Goals)
                {
                    ResultsParamValue newValue = new ResultsParamValue();
                    newValue.Title = goal.Name;
                    // Shown as repetitions over required, for example 2 of 3 gives "2/3".
                    // Dictionary.Add throws if two goals share a name.
                    newValue.Value = goal.GoalRepetitions + "/" + goal.Required;
                    newValue.Category = "OBJECTIVES";
                    goals.Add(newValue.Title, newValue);
                }
            }

            if (exerciseResult.TMVariables.IsNotNull())
            {
                foreach (TMVariable tmValues in exerciseResult.TMVariables)
                {
                    ResultsParamValue newValue = new ResultsParamValue();
                    newValue.Title = tmValues.Key;
                    newValue.Value = tmValues.Value;
                    newValue.Category = "TM_VARIABLES";
                    // Keyed by variable key, so a repeated key makes Dictionary.Add throw.
                    tmVariables.Add(newValue.Title, newValue);
                }
            }

            ShowMainResults();
        }

        public override void HideComponent()
        {
            base.HideComponent();
            // Stops the countdown so UpdateShowTime does not keep running while the screen is
            // hidden.
            CancelInvoke();
        }

        void UpdateShowTime()
        {
            // Remaining time is the configured length minus the time elapsed since initialization.
            // For example, a length of 30 started at time 100 gives 18 at time 112, and
            // SetShowTime fills the bar to 0.6.
            _currentShowTime = _responseTime - (Time.time - _initialTime);
            if (_currentShowTime < 0)
            {
                // Once the remaining time goes negative the repeat is cancelled without a final
                // SetShowTime, so the display keeps the last positive value.
                CancelInvoke();
                return;
            }
            SetShowTime(_currentShowTime);
        }

        public void SetShowTime(float showTime)
        {
            // The fill amount is the fraction of time left, from 1 at the start down toward 0.
            resultsDescriptor.TimeBar.fillAmount = showTime / this._responseTime;

            string minutesOneDigit, minutesTenDigit, secondsOneDigit, secondsTenDigit;
            // TimeUtils returns sprite names for each digit, prefixed with "IG_". These names are
            // looked up in the in-game atlas below.
            TimeUtils.GetSpritesNameForTime(showTime, out minutesOneDigit, out minutesTenDigit,
                                                       out secondsOneDigit, out secondsTenDigit, "IG_");
            // The digits are skipped until the in-game atlas has loaded.
            if (inGameAtlas != null)
            {
                resultsDescriptor.TenMinute.sprite = inGameAtlas.GetSprite(minutesOneDigit);
                resultsDescriptor.UnitMinute.sprite = inGameAtlas.GetSprite(minutesTenDigit);
                resultsDescriptor.TenSecond.sprite = inGameAtlas.GetSprite(secondsOneDigit);
                resultsDescriptor.UnitSecond.sprite = inGameAtlas.GetSprite(secondsTenDigit);
            }

        }

        private void OnCurrentResultsParam(ResultsParam result)
        {
            _currentParam = result;
        }

        private void AddStatisticsInformation(Dictionary<string, string> stats)
        {
            // Mutates the values of the ResultsParam returned by the statistic service in place.
            // The RESULTS_STATISTICS button built later presumably shows these values.
            ResultsParam paramsStatistics = _statisticService.GetResultsOfStatistics();

            if (paramsStatistics.IsNull())
            {
                return;
            }

            foreach (ResultsParamValue param in paramsStatistics.Values)
            {
                string value;
                // A stat id missing from the dictionary leaves value null, and that row keeps its
                // earlier value.
                stats.TryGetValue(param.ID, out value);
                if (value.IsNotNull())
                {
                    // Parsing uses the invariant culture, so "3.14159" reads the same in every
                    // locale and becomes "3.14". The output format uses the current culture.
                    param.Value = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture).ToString("0.00");
                }
                
            }
        }

        private void ShowMenuLevel1()
        {
            // Unity's Destroy takes effect at the end of the frame, so the removed rows still
            // exist until then.
            foreach (Transform child in resultsDescriptor.GridLevel2.transform)
            {
                Destroy(child.gameObject);
            }
            resultsDescriptor.GridLevel2.gameObject.SetActive(false);
            resultsDescriptor.BackButton.gameObject.SetActive(false);

            resultsDescriptor.GridLevel1.gameObject.SetActive(true);
            resultsDescriptor.AcceptButton.gameObject.SetActive(true);
            resultsDescriptor.SubtittleText.gameObject.SetActive(false);

            // Gives controller or keyboard focus back to the accept button after returning to
            // level one.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(resultsDescriptor.AcceptButton.gameObject);

        }

        public void ShowMainResults()
        {
            resultsDescriptor.SubtittleText.gameObject.SetActive(false);
            resultsDescriptor.GridLevel1.gameObject.SetActive(true);
            resultsDescriptor.GridLevel2.gameObject.SetActive(false);
            resultsDescriptor.AcceptButton.gameObject.SetActive(true);
            resultsDescriptor.BackButton.gameObject.SetActive(false);

            // Removes the buttons from any earlier showing before new ones are created for the
            // current data.
            foreach (Transform child in resultsDescriptor.GridLevel1.transform)
            {
                Destroy(child.gameObject);
            }

            HWidget prevButton = null;
            HWidget firstButton = null;
            Button firstButtonUI = null;
            Button lastButton = null;
            foreach (ResultsParam result in _configuration.ResultsParametersDB.Parameters)
            {
                // OBJECTIVES is shown only when at least one goal exists, and TM_VARIABLES only
                // when at least one variable exists. Every other configured parameter always gets
                // a button.
                if ((!result.key.Equals("OBJECTIVES")) || goals.Values.Any())
                {
                    if ((!result.key.Equals("TM_VARIABLES")) || tmVariables.Values.Any())
                    {
                        HWidget button = _guiService.CreateHUDElement(HWID.HWID_ResultsParameterHSelectionButton.ToString(), resultsDescriptor.GridLevel1.gameObject);
                        button.ParentComponent = this;

                        // Navigation is a struct, so each assignment below copies it. That is why
                        // one local can be reused for two different targets. The first button
                        // links up to the accept button, and the accept button links down to the
                        // first button.
                        if (firstButton == null)
                        {
                            firstButton = button;
                            firstButtonUI = button.GetComponent<Button>();
                            Navigation navigation = new Navigation();
                            navigation.mode = Navigation.Mode.Explicit;

                            navigation.selectOnDown = button.GetComponent<Button>();
                            navigation.selectOnUp = null;
                            resultsDescriptor.AcceptButton.navigation = navigation;

                            navigation.selectOnDown = null;
                            navigation.selectOnUp = resultsDescriptor.AcceptButton;
                            button.GetComponent<Button>().navigation = navigation;
                            button.KeyNavegation = navigation;
                        }
                        else
                        {
                            // Rewrites the previous button so Down reaches the new one, keeping
                            // its existing Up target. The new button then points Up to the
                            // previous one, building a vertical chain.
                            Navigation navigation = new Navigation();
                            navigation.mode = Navigation.Mode.Explicit;

                            navigation.selectOnDown = button.GetComponent<Button>();
                            navigation.selectOnUp = prevButton.GetComponent<Button>().navigation.selectOnUp;
                            prevButton.GetComponent<Button>().navigation = navigation;
                            prevButton.KeyNavegation = navigation;

                            navigation.selectOnDown = null;
                            navigation.selectOnUp = prevButton.GetComponent<Button>();
                            button.GetComponent<Button>().navigation = navigation;
                            button.KeyNavegation = navigation;

                        }

                        if (result.key.Equals("RESULTS_STATISTICS"))
                        {
                            // The statistics parameter shows no summary value. Its rows were
                            // filled by AddStatisticsInformation.
                            result.value = string.Empty;
                        }                      
                        else
                        {
                            if (result.key.Equals("OBJECTIVES"))
                            {
                                // The summary for objectives is total repetitions over required
                                // goals, and its detail rows are the goal rows built in
                                // ShowComponent.
                                result.value = exerciseResult.RepetitionsOfGoals + "/" + exerciseResult.RequiredGoals;
                                result.Values = goals.Values.ToArray();
                            }
                            else
                            {
                                if (result.key.Equals("TM_VARIABLES"))
                                {
                                    result.value = tmVariables.Count().ToString();
                                    result.Values = tmVariables.Values.ToArray();
                                }
                            }
                        }

                        button.ApplyData(result);
                        prevButton = button;
                        lastButton = button.GetComponent<Button>();
                    }
                }
            }

            // Closes the chain into a loop: the last button's Down goes to the accept button, and
            // the accept button's Up goes to the last button. With a single button B, both
            // directions between B and the accept button lead to each other.
            if (prevButton != null)
            {
                Navigation prevBtnNavigation = new Navigation();
                prevBtnNavigation.mode = Navigation.Mode.Explicit;

                prevBtnNavigation.selectOnDown = resultsDescriptor.AcceptButton;
                prevBtnNavigation.selectOnUp = prevButton.GetComponent<Button>().navigation.selectOnUp;
                prevButton.GetComponent<Button>().navigation = prevBtnNavigation;

                // Reads the accept button's existing Down link (the first button) so the link set
                // earlier is kept.
                prevBtnNavigation.selectOnDown = resultsDescriptor.AcceptButton.navigation.selectOnDown;
                prevBtnNavigation.selectOnUp = prevButton.GetComponent<Button>();
                resultsDescriptor.AcceptButton.navigation = prevBtnNavigation;
            }

            if (firstButtonUI != null && atlas != null)
            {
                Button button = firstButtonUI.GetComponent<Button>();
                // Chooses FIRST when the configuration lists more than one parameter, and ALONE
                // otherwise.
                if (_configuration.ResultsParametersDB.Parameters.Count > 1)
                {
                    HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.FIRST, atlas);
                }
                else
                {
                    HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.ALONE, atlas);
                }
            }

            if (lastButton != null && atlas != null)
            {
                Button button = lastButton.GetComponent<Button>();
                // With a single button the first and last are the same, so the ALONE sprite chosen
                // above is not overwritten.
                if (lastButton != firstButtonUI)
                {
                    HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.LAST, atlas);
                }

            }

            // Forces the grid to lay out the new children now rather than waiting for the next
            // layout pass.
            resultsDescriptor.GridLevel1.SetLayoutHorizontal();
            resultsDescriptor.GridLevel1.SetLayoutVertical();
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(resultsDescriptor.AcceptButton.gameObject);

        }

        public void ShowMenuLevel2(ResultsParamValue[] resultsParam)
        {
            // Relies on _currentParam having been set by an earlier ResultsParam event. The title
            // is a localization key and the colour is an HTML colour string.
            resultsDescriptor.SubtittleText.text = Localization.Get(_currentParam.Title);

            Color titleColor = new Color();
            ColorUtility.TryParseHtmlString(_currentParam.Color, out titleColor);
            resultsDescriptor.SubtittleText.color = titleColor;
            resultsDescriptor.SubtittleText.gameObject.SetActive(true);

            resultsDescriptor.GridLevel1.gameObject.SetActive(false);
            resultsDescriptor.GridLevel2.gameObject.SetActive(true);
            resultsDescriptor.AcceptButton.gameObject.SetActive(false);
            resultsDescriptor.BackButton.gameObject.SetActive(true);
            HWidget prevButton = null;
            HWidget firstButton = null;
            Button firstButtonUI = null;
            Button lastButton = null;

            // Builds the same looping Up/Down chain as ShowMainResults, with the back button in
            // place of the accept button. An empty array creates no rows and leaves the back
            // button's navigation unchanged.
            foreach (ResultsParamValue resultParam in resultsParam)
            {
                HWidget button = _guiService.CreateHUDElement(HWID.HWID_ResultsParameterHSelectionButton.ToString(), resultsDescriptor.GridLevel2.gameObject);
                button.ParentComponent = this;

                if (firstButton == null)
                {
                    firstButton = button;
                    firstButtonUI = button.GetComponent<Button>();
                    Navigation navigation = new Navigation();
                    navigation.mode = Navigation.Mode.Explicit;

                    navigation.selectOnDown = button.GetComponent<Button>();
                    navigation.selectOnUp = null;
                    resultsDescriptor.BackButton.navigation = navigation;

                    navigation.selectOnDown = null;
                    navigation.selectOnUp = resultsDescriptor.BackButton;
                    button.GetComponent<Button>().navigation = navigation;
                    button.KeyNavegation = navigation;
                }
                else
                {
                    Navigation navigation = new Navigation();
                    navigation.mode = Navigation.Mode.Explicit;

                    navigation.selectOnDown = button.GetComponent<Button>();
                    navigation.selectOnUp = prevButton.GetComponent<Button>().navigation.selectOnUp;
                    prevButton.GetComponent<Button>().navigation = navigation;
                    prevButton.KeyNavegation = navigation;

                    navigation.selectOnDown = null;
                    navigation.selectOnUp = prevButton.GetComponent<Button>();
                    button.GetComponent<Button>().navigation = navigation;
                    button.KeyNavegation = navigation;
                }

                // Each detail row gets its ResultsParamValue, such as an infraction id with its
                // highest counter.
                button.ApplyData(resultParam);
                prevButton = button;
                lastButton = button.GetComponent<Button>();
            }

            if (prevButton != null)
            {
                Navigation prevBtnNavigation = new Navigation();
                prevBtnNavigation.mode = Navigation.Mode.Explicit;

                prevBtnNavigation.selectOnDown = resultsDescriptor.BackButton;
                prevBtnNavigation.selectOnUp = prevButton.GetComponent<Button>().navigation.selectOnUp;
                prevButton.GetComponent<Button>().navigation = prevBtnNavigation;

                prevBtnNavigation.selectOnDown = resultsDescriptor.BackButton.navigation.selectOnDown;
                prevBtnNavigation.selectOnUp = prevButton.GetComponent<Button>();
                resultsDescriptor.BackButton.navigation = prevBtnNavigation;
            }

            if (firstButtonUI != null && atlas != null)
            {
                // Unlike level one, this decides by the number of rows actually passed in.
                if (resultsParam.Length > 1)
                {
                    HSelectionButton.ChangeSprite(firstButtonUI, BUTTON_POSITION_SPRITE.FIRST, atlas);
                }
                else
                {
                    HSelectionButton.ChangeSprite(firstButtonUI, BUTTON_POSITION_SPRITE.ALONE, atlas);
                }
            }

            if (lastButton != null && atlas != null)
            {
                if (lastButton != firstButtonUI)
                {
                    HSelectionButton.ChangeSprite(lastButton, BUTTON_POSITION_SPRITE.LAST, atlas);
                }
            }

            resultsDescriptor.GridLevel2.SetLayoutHorizontal();
            resultsDescriptor.GridLevel2.SetLayoutVertical();

            // Focus starts on the back button, and the navigation loop leads down into the rows
            // from there.
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(resultsDescriptor.BackButton.gameObject);

        }

        private void OnDisable()
        {
            // Removing both handlers stops hub events from reaching this component after it is
            // disabled.
            _eventHub.UnSubscribe(paramSubscription);
            _eventHub.UnSubscribe(paramValueSubscription);
        }
    }
}
