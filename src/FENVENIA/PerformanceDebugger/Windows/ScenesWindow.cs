/*
 * Shows the names of all loaded scenes, including additively loaded ones, reading SceneManager
 * afresh on every draw so the list follows loads and unloads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class ScenesWindow : BaseWindow
    {
        private Vector2 scroll = new Vector2(250, 162);
        private Vector2 size = new Vector2(250, 200);

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            GUILayout.BeginVertical();
            GUILayout.Label("Scenes loaded:");
            // Indexes 0 to sceneCount - 1 are the range GetSceneAt accepts.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                GUILayout.Label("-> " + SceneManager.GetSceneAt(i).name);
            }
            GUILayout.EndVertical();
            GUILayout.EndScrollView();
        }
    }
}
