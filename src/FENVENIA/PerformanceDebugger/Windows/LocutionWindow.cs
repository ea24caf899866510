/*
 * Lists each active AudioSource that is playing a clip, as its object name and clip name,
 * searching the scene anew every time the window is drawn.
 */
using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// The audio sources playing a clip right now (the locutions among them).
    /// </summary>
    public class LocutionWindow : BaseWindow
    {
        private Vector2 _scroll;

        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 300);
        }

        protected override void PrintWindow()
        {
            _scroll = GUILayout.BeginScrollView(_scroll);
            // Sources without a clip are skipped because the label reads clip.name.
            foreach (var source in FindObjectsOfType<AudioSource>().Where(s => s.isPlaying && s.clip != null))
            {
                GUILayout.Label(source.name + " : " + source.clip.name);
            }
            GUILayout.EndScrollView();
        }
    }
}
