/*
 * Draws a Show button and a Hide button for every SpecialScreenID value and forwards presses to
 * the injected special-screen service.
 */
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class SpecialScreenWindow : BaseWindow
    {
        [Inject]
        ISpecialScreenService specialScreens;
        
        protected override Vector2 WindowSize()
        {
            return new Vector2(300, 400);
        }

        protected override void PrintWindow()
        {
            // Enum.GetValues is read on each draw, so any value added to the enum gets its own row
            // with no change here.
            foreach (SpecialScreenID screenId in Enum.GetValues(typeof(SpecialScreenID)))
            {
                GUILayout.BeginHorizontal();
                if (GUILayout.Button($"Show {screenId}"))
                {
                    specialScreens.ShowScreen(screenId, 400, 400, 400, 400);
                }
                if (GUILayout.Button($"Hide {screenId}"))
                {
                    specialScreens.HideScreen(screenId);
                }
                GUILayout.EndHorizontal();
            }
        }
    }
}
