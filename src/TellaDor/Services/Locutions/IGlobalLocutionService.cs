/*
 * Declares a global speech service that loads locutions, speaks or stops them, and raises events
 * when speaking starts and completes.
 */
using Crosstales.RTVoice.Model;
using System;

namespace TellaDor.Services.Locutions
{
    public interface IGlobalLocutionService : IGlobalService
    {
        event Action OnSpeakStarted;
        event Action OnSpeakCompleted;
        Voice LoadedVoice { get; }
        bool IsSpeaking { get; }
        /// <summary>
        /// Loading and speaking each accept either an id string or a Locution object.
        /// </summary>
        void LoadLocution(string locutionId);
        void LoadLocution(Locution locution);
        void ClearLocutions();
        void Speak(string locutionId);
        void Speak(Locution locution);
        void Stop();
        void SetLanguague(string languague);
        void SetLocutionRate(float locutionRate);
    }
}
