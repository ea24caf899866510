using System.Collections;
using System.Collections.Generic;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Audio
{
    /// <summary>
    /// The program's audio, played by the Wwise sound engine. At start-up it takes the common bank
    /// (Product_CommonAudiobank) and the product's bank (Product_Audiobank, which may be unset) as
    /// loaded. It posts every event played to the engine, hands out its playing id and forgets it
    /// when the event is stopped; an event played with a callback ends on the next frame. A state
    /// or switch name is its group and its value joined by the last '_' (Door_Bus_Close).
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

            uint playingId = AkSoundEngine.PostEvent(audio, obj);
            if (playingId == 0)
            {
                return null;
            }
            PlayingAudioId playing = new PlayingAudioId(playingId, audio);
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
            if (audio != null && _playing.Remove(audio))
            {
                AkSoundEngine.StopPlayingID(audio.PlayingId);
            }
        }

        public void StopAll()
        {
            _playing.Clear();
            AkSoundEngine.StopAll();
        }

        public void SetState(AudioGroupID state)
        {
            int split = state.Name.LastIndexOf('_');
            AkSoundEngine.SetState(state.Name.Substring(0, split), state.Name.Substring(split + 1));
        }

        public void SetSwitch(AudioGroupID state, GameObject go)
        {
            int split = state.Name.LastIndexOf('_');
            SetSwitch(state.Name.Substring(0, split), state.Name.Substring(split + 1), go);
        }

        /// <summary>
        /// The switch group (the collision material's) and the value to set on the object.
        /// </summary>
        public void SetSwitch(string collisionMaterial, string go, GameObject gameObject)
        {
            AkSoundEngine.SetSwitch(collisionMaterial, go, gameObject);
        }

        public void SetValue(AudioID variable, float value)
        {
            AkSoundEngine.SetRTPCValue(variable.Name, value);
        }

        public void SetValue(AudioID variable, float value, GameObject go)
        {
            AkSoundEngine.SetRTPCValue(variable.Name, value, go);
        }

        /// <summary>
        /// The object's send to the auxiliary bus, named as in the bank.
        /// </summary>
        public void SetAuxiliarySend(AudioGroupID auxiliary, float setValue, GameObject go)
        {
            AkAuxSendArray sends = new AkAuxSendArray();
            sends.Add(AkSoundEngine.GetIDFromString(auxiliary.Name), setValue);
            AkSoundEngine.SetGameObjectAuxSendValues(go, sends, 1);
        }
    }
}
