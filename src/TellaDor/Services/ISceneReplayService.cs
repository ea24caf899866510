/*
 * Scene replay service that starts, pauses, stops and seeks a replay by index, time or normalized
 * time. It reports position in each of those forms and raises progress, play, pause and
 * graphic-vehicle events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    public interface ISceneReplayService : ISceneService
    {
        /// <summary>
        /// Progress arrives through ReplayProgress as a normalized index.
        /// </summary>
        event ReplayProgress OnReplayProgress;
        event System.Action OnReplayPause;
        event System.Action OnReplayPlay;
        event System.Action OnGraphicVehicleReplay;

        SessionInfo CurrentReplayHeader { get; }
        int CurrentReplayIndex { get; }
        int LastReplayIndex { get; }
        int TimeToIndex(float time);
        float CurrentReplayNormalized { get; }
        bool IsPlaying { get; }

        float ReplayStep { get; }
        float CurrentReplayTime { get; }
        float LastReplayTime { get; }
        float GetRealTimeCurrentPositionSlider(float normalizedTime);
        /// <summary>
        /// The two StartReplay overloads differ only by int versus float, so a literal 3 picks the
        /// index form and 3f the normalized form.
        /// </summary>
        void StartReplay(int index);
        void StartReplay(float normalizedTime);
        void PauseReplay();
        void StopReplay();
        void GoToIndex(float time);
        void RewindToIndex(float timeNormalized);
        /// <summary>
        /// Returns an IEnumerator, the form Unity's StartCoroutine accepts.
        /// </summary>
        IEnumerator CacheReplayFile();

        List<GameObject> GraphicVehicles { get; set; }
        GameObject GetReplayObjectById(int id);
        float GetPercentageFromCurrentIndex();

        /// <summary>
        /// With UnityEngine imported and no System using, Object here resolves to
        /// UnityEngine.Object.
        /// </summary>
        T FindReplayObjectOfType<T>() where T : Object;
    }

    public delegate void ReplayProgress(float replayIndexNormalized);
}
