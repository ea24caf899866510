/*
 * Speaks localized messages through the RTVoice Speaker: locutions are cached by alias, missing
 * text is fetched from the localization service, and speech uses the loaded voice and configured
 * rate. GlobalInitialization prepares everything before use: it empties the cache, rewires the
 * Speaker start and complete events to this service's own events, picks a voice from the
 * configured TTS language, reads the locution rate and raises OnServiceReady.
 */
using Crosstales.RTVoice.Model;
using TellaDor.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Locutions
{
    public class GlobalLocutionService : MonoBehaviour, IGlobalLocutionService
    {
        #region fields
        /// <summary>
        /// Alias-to-locution cache; each load for an alias replaces its entry rather than adding a
        /// second one.
        /// </summary>
        readonly Dictionary<string, Locution> locutions = new Dictionary<string, Locution>();
        readonly string logTag = typeof(IGlobalLocutionService).Name;
        [Inject] IConfiguration configuration;
        [Inject] ILocalizationService localizationService;
        #endregion

        /// <summary>
        /// Rate passed to every Speak call; comes from configuration or from SetLocutionRate.
        /// </summary>
        float LocutionRate;

        #region Properties
        /// <summary>
        /// Check if the voice is speaking
        /// </summary>
        public bool IsSpeaking { get { return Crosstales.RTVoice.Speaker.isSpeaking; } }

        public string ServiceName { get => GetType().ToString(); }

        /// <summary>
        /// Check if the service is correctly initialized
        /// </summary>
        public bool IsServiceReady { get; private set; }

        public Voice LoadedVoice { get; private set; }
        #endregion

        #region Events
        public event Action OnSpeakStarted;

        public event Action OnSpeakCompleted;

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        #endregion

        #region Methods
        public void GlobalInitialization()
        {
            locutions.Clear();
            // Removing the handlers before adding them keeps one subscription each when
            // initialization runs more than once.
            Crosstales.RTVoice.Speaker.OnSpeakStart -= OnSpeakStart;
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= OnSpeakComplete;
            Crosstales.RTVoice.Speaker.OnSpeakStart += OnSpeakStart;
            Crosstales.RTVoice.Speaker.OnSpeakComplete += OnSpeakComplete;

            string ttsLanguage;
            configuration.TryGetValue("Configuration_TTS_Language", out ttsLanguage);
            SetLanguague(ttsLanguage);

            configuration.TryGetValue("Product_LocutionRate", out LocutionRate);

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// The static Speaker events outlive this component, so the handlers are detached here and
        /// again in the finalizer.
        /// </summary>
        private void OnDestroy()
        {
            Crosstales.RTVoice.Speaker.OnSpeakStart -= OnSpeakStart;
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= OnSpeakComplete;
        }

        ~GlobalLocutionService()
        {
            Crosstales.RTVoice.Speaker.OnSpeakStart -= OnSpeakStart;
            Crosstales.RTVoice.Speaker.OnSpeakComplete -= OnSpeakComplete;
        }

        public void LoadLocution(string locutionId)
        {
            LoadLocution(LoadLocutionFromLocalization(locutionId));
        }

        /// <summary>
        /// A locution with null or empty text is replaced by one built from localization under the
        /// same alias, then stored, overwriting any cached entry.
        /// </summary>
        public void LoadLocution(Locution locution)
        {
            if (string.IsNullOrEmpty(locution.Text))
            {
                locution = LoadLocutionFromLocalization(locution.Alias);
            }

            locutions[locution.Alias] = locution;
        }

        private Locution LoadLocutionFromLocalization(string locutionId)
        {
            return new Locution(locutionId, localizationService.Get(locutionId));
        }


        /// <summary>
        /// Only the first call per alias reads localization; later calls reuse the cached text
        /// until the cache is cleared.
        /// </summary>
        public void Speak(string locutionId)
        {
            if (!IsLocutionLoaded(locutionId))
            {
                LoadLocution(locutionId);
            }

            Crosstales.RTVoice.Speaker.Speak(locutions[locutionId].Text, null, LoadedVoice, true, LocutionRate, 1, 1, "", true);
        }

        /// <summary>
        /// Always reloads, so the given text replaces whatever was cached for that alias before
        /// speaking.
        /// </summary>
        public void Speak(Locution locution)
        {
            LoadLocution(locution);
            Speak(locution.Alias);
        }

        private void OnSpeakStart(Wrapper wrapper)
        {
            OnSpeakStarted?.Invoke();
        }

        private void OnSpeakComplete(Wrapper wrapper)
        {
            OnSpeakCompleted?.Invoke();
        }

        private bool IsLocutionLoaded(string locutionId)
        {
            return locutions.ContainsKey(locutionId);
        }

        public void Stop()
        {
            Crosstales.RTVoice.Speaker.Silence();
            OnSpeakCompleted?.Invoke();
        }

        /// <summary>
        /// Picks the first voice whose culture contains the language, ignoring case; failing that,
        /// if the language has a hyphen, the first voice for the part before it, so an unmatched
        /// es-MX falls back to es. If nothing matches, LoadedVoice keeps its previous value, and
        /// the log shows the Speaker default voice name when it is null.
        /// </summary>
        public void SetLanguague(string ttsLanguage)
        {
            var voices = Crosstales.RTVoice.Speaker.Voices.Where(v => v.Culture.ToLowerInvariant().Contains(ttsLanguage.ToLowerInvariant()));

            if (voices.Any())
            {
                LoadedVoice = voices.ElementAt(0);
            }
            else if (ttsLanguage.IndexOf("-") != -1)
            {
                var voiceCultureTemp = Crosstales.RTVoice.Speaker.VoicesForCulture(ttsLanguage.Substring(0, ttsLanguage.IndexOf("-")), false);

                if (voiceCultureTemp.Any())
                {
                    LoadedVoice = voiceCultureTemp.ElementAt(0);
                }
            }
            string loadedVoiceName = LoadedVoice != null ? LoadedVoice.ToString() : Crosstales.RTVoice.Speaker.DefaultVoiceName;
            Debug.Log($"{logTag} TTS Voice: " + loadedVoiceName);
        }

        public void SetLocutionRate(float locutionRate)
        {
            LocutionRate = locutionRate;
        }

        public void ClearLocutions()
        {
            locutions.Clear();
        }
        #endregion
    }
}
