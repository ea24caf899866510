/*
 * Shows the parsing errors reported by the training manager service as one label, or nothing when
 * the scene has no such service bound.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class TrainingManagerDebugWindow : BaseWindow
    {
        /// <summary>
        /// InjectOptional leaves this null instead of failing injection when no binding exists, and
        /// the check in PrintWindow relies on that.
        /// </summary>
        [InjectOptional]
        protected ITrainingManagerSceneService tmService = null;

        private Vector2 scroll = Vector2.zero;

        protected override Vector2 WindowSize()
        {
            return new Vector2(550, 400);
        }

        protected override void PrintWindow()
        {
            if(tmService == null)
            {
                return;
            }

            scroll = GUILayout.BeginScrollView(scroll);
            PrintParsingErrors();
            GUILayout.EndScrollView();
        }

        private void PrintParsingErrors()
        {
            GUILayout.Label(tmService.ParsingErrors);
        }
    }
}
