using System.Collections;
using System.Collections.Generic;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// The program's audio. At start-up it takes the common bank (Product_CommonAudiobank) and the
    /// product's bank (Product_Audiobank, which may be unset) as loaded. It hands out a handle for
    /// every event played and forgets it when the event is stopped. There is no sound output here,
    /// so an event played with a callback ends on the next frame, and switches, states and values
    /// change nothing that can be heard.
    /// </summary>
    public class GlobalAudioService : MonoBehaviour, IGlobalAudioService
    {
        private const string CommonBankKey = "Product_CommonAudiobank";
        private const string ProductBankKey = "Product_Audiobank";

        [Inject] private IConfiguration _configuration;

        private readonly HashSet<PlayingAudioId> _playing = new HashSet<PlayingAudioId>();
        private string _commonBank;
        private string _productBank;
        private bool _bankLoaded;
        private uint _lastPlayingId;

        public string ServiceName => GetType().ToString();
        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
#pragma warning disable 67
        public event ServiceInitializationFailed OnServiceFailed;
#pragma warning restore 67

        public void GlobalInitialization()
        {
            if (_configuration != null)
            {
                _configuration.TryGetValue(CommonBankKey, out _commonBank);
                _configuration.TryGetValue(ProductBankKey, out _productBank);
            }
            _bankLoaded = true;

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public bool IsBankLoaded()
        {
            return _bankLoaded;
        }

        /// <summary>
        /// The product's bank, or the common bank when the product has none.
        /// </summary>
        public string CurrentAudioBank()
        {
            return string.IsNullOrEmpty(_productBank) ? _commonBank : _productBank;
        }

        public PlayingAudioId PlayEvent(AudioID audio, GameObject obj)
        {
            return audio == null ? null : PlayEvent(audio.Name, obj);
        }

        /// <summary>
        /// Null while no bank is loaded: nothing plays.
        /// </summary>
        public PlayingAudioId PlayEvent(string audio, GameObject obj)
        {
            if (!_bankLoaded || string.IsNullOrEmpty(audio))
            {
                return null;
            }

            PlayingAudioId playing = new PlayingAudioId(++_lastPlayingId, audio);
            _playing.Add(playing);
            return playing;
        }

        /// <summary>
        /// The callback gets the end of the event on the next frame, unless the event is stopped
        /// first.
        /// </summary>
        public PlayingAudioId PlayEventWithCallback(string audio, GameObject obj, AkCallbackManager.EventCallback callback)
        {
            PlayingAudioId playing = PlayEvent(audio, obj);
            if (playing != null && callback != null)
            {
                StartCoroutine(EndOfEvent(playing, callback));
            }
            return playing;
        }

        private IEnumerator EndOfEvent(PlayingAudioId playing, AkCallbackManager.EventCallback callback)
        {
            yield return null;
            if (_playing.Remove(playing))
            {
                callback(null, AkCallbackType.AK_EndOfEvent, new AkCallbackInfo());
            }
        }

        public void StopEvent(PlayingAudioId audio)
        {
            if (audio != null)
            {
                _playing.Remove(audio);
            }
        }

        public void StopAll()
        {
            _playing.Clear();
        }

        public void SetState(AudioGroupID state)
        {
        }

        public void SetSwitch(AudioGroupID state, GameObject go)
        {
        }

        public void SetSwitch(string collisionMaterial, string go, GameObject gameObject)
        {
        }

        public void SetValue(AudioID variable, float value)
        {
        }

        public void SetValue(AudioID variable, float value, GameObject go)
        {
        }

        public void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go)
        {
        }
    }
}
