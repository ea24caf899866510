/*
 * Lists every Babel signal as a button and shows live input for the one picked. The signal list is
 * fetched once in DoStart. Each PrintWindow pass asks BabelInput for the active state and the
 * selected signal's axis and button values, so the readout updates continuously. The Init and
 * Close buttons call BabelInput directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class BabelWindow : BaseWindow
    {
        #region Private Variables

        private List<BabelSignal> allSignals = new List<BabelSignal>();
        private Vector2 scroll = Vector2.zero;
        /// <summary>
        /// Null until a signal button is clicked. Axis and Button check it before querying
        /// BabelInput.
        /// </summary>
        private BabelSignal currentSignal;

        #endregion

        #region Protected Methods

        protected override Vector2 WindowSize()
        {
            return new Vector2(250, 400);
        }

        protected override void DoStart()
        {
            allSignals.Clear();
            // Replaces the list with the one returned by BabelSignal, so the contents reflect the
            // signals at start time only.
            allSignals = BabelSignal.GetAllSignals();
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Babel Status: {BabelInput.IsActive()}");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Init Babel"))
            {
                BabelInput.InitializeBabel();
            }
            if (GUILayout.Button("Close Babel"))
            {
                BabelInput.CloseBabel();
            }
            GUILayout.EndHorizontal();

            scroll = GUILayout.BeginScrollView(scroll);
            foreach (var babelSignal in allSignals)
            {
                if(GUILayout.Button(babelSignal.Name))
                {
                    currentSignal = babelSignal;
                }
            }

            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal(GUI.skin.box);

            GUILayout.BeginVertical();

            GUILayout.BeginHorizontal();
            // An empty label keeps the layout stable before any signal is selected.
            GUILayout.Label(currentSignal?.Name ?? "");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Axis: {Axis()}");
            GUILayout.EndHorizontal();
            GUILayout.BeginHorizontal();
            GUILayout.Label($"Button: {Button()}");
            GUILayout.EndHorizontal();

            GUILayout.EndVertical();

            GUILayout.EndHorizontal();
        }

        #endregion

        float Axis()
        {
            // With nothing selected the readout shows 0 instead of querying BabelInput.
            if (currentSignal != null)
            {
                return BabelInput.GetAxisValue(currentSignal);
            }
            return 0f;
        }

        bool Button()
        {
            // Short-circuit evaluation means GetButtonValue is never called with a null signal,
            // and false is shown instead.
            return currentSignal != null && BabelInput.GetButtonValue(currentSignal);
        }
    }
}
