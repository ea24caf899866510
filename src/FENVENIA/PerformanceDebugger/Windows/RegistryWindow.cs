/*
 * Lists the names of the game objects held in the registry service's network, replay and training
 * manager registries, each in its own boxed section inside one scroll view.
 */
using TellaDor.Services;
using TellaDor.Services.Registry;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// DEPRECATED
    /// </summary>
    public class RegistryWindow : BaseWindow
    {
        [Inject]
        private IRegistryService registry = null;

        private Vector2 scroll = Vector2.zero;

        protected override Vector2 WindowSize()
        {
            return new Vector2(450, 300);
        }

        protected override void PrintWindow()
        {
            // The injected interface is cast to the concrete RegistryService because the three
            // lists are read from that class.
            var rs = registry as RegistryService;
            scroll = GUILayout.BeginScrollView(scroll);
            PrintList("Network", rs.NetworkRegistry);
            PrintList("Replay", rs.ReplayRegistry);
            PrintList("Training Manager", rs.TrainingManagerRegistry);
            GUILayout.EndScrollView();
        }

        private void PrintList(string title, List<GameObject> list)
        {
            GUILayout.BeginVertical(GUI.skin.box);
            GUILayout.BeginHorizontal(GUI.skin.box);
            GUILayout.Label(title);
            GUILayout.EndHorizontal();
            // One label row is drawn per registered object on every GUI pass, so the list follows
            // the registry's current contents.
            foreach (var item in list)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label(item.name);
                GUILayout.EndHorizontal();
            }

            GUILayout.EndVertical();
        }
    }
}
