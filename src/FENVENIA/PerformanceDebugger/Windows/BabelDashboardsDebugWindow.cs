/*
 * Debug panel for the Babel input dashboard. It reports whether Babel is active, reloads a config
 * by the typed name and sets a module parameter from an index and value typed as text. The outcome
 * of the last action is kept in _result and shown at the bottom. Whether Babel is active is read
 * once in DoStart and decides which controls are drawn.
 */
using System;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class BabelDashboardsDebugWindow : BaseWindow
    {
        #region Protected Methods

        private string _babelConfigDataPath = string.Empty;
        private Vector2 scroll = Vector2.zero;
        private string _paramIndex = string.Empty;
        private string _paramValue = string.Empty;
        private bool _babelActive;

        protected override Vector2 WindowSize()
        {
            return new Vector2(500, 350);
        }

        /// <summary>
        /// Publicly readable message from the last action; only this class sets it.
        /// </summary>
        public string _result { get; private set; }

        protected override void DoStart()
        {
            // Read only here, so the window keeps showing the value from start even if Babel is
            // started or closed later.
            _babelActive = BabelInput.IsActive();
        }

        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);
            PrintDashBoardsSettings();
            GUILayout.EndScrollView();
        }

        private void PrintDashBoardsSettings()
        {
            GUILayout.BeginVertical();

            GUILayout.Label($"Babel Status: {_babelActive}");

            if(_babelActive)
            {
                GUILayout.BeginHorizontal();
                GUILayout.Label("Babel Config Name");
                _babelConfigDataPath = GUILayout.TextField(_babelConfigDataPath);
                if (GUILayout.Button("Reload Babel Config"))
                {
                    // The bool returned by BabelInput selects between the success and error
                    // messages.
                    _result = BabelInput.ReloadBabelConfig(_babelConfigDataPath) ? "Babel Config Reloaded" : "Reloading Error";
                }

                GUILayout.EndHorizontal();

                GUILayout.Space(10);

                GUILayout.BeginHorizontal();
                GUILayout.Label("Param Index");
                // Both fields accept at most 3 characters, so a value such as "1000" cannot be
                // typed.
                _paramIndex = GUILayout.TextField(_paramIndex, 3);
                GUILayout.Space(5);
                GUILayout.Label("Param Value");
                _paramValue = GUILayout.TextField(_paramValue, 3);
                if (GUILayout.Button("Set Module Parameter"))
                {
                    int paramIndex, paramValue;
                    // Both fields must parse as integers. "12" and "5" call SetModuleParameter(12,
                    // 5), while "a" or an empty field gives "Wrong Parameters" without calling
                    // Babel.
                    if (int.TryParse(_paramIndex, out paramIndex) && int.TryParse(_paramValue, out paramValue))
                    {
                        _result = BabelInput.SetModuleParameter(paramIndex, paramValue) ? "parameter modified successfully" : "parameter modification error";
                    }
                    else
                    {
                        _result = "Wrong Parameters";
                    }
                }


                GUILayout.EndHorizontal();
            }
            else
            {
                // Rewritten on every pass while Babel is inactive, so the message is fixed.
                _result = "Babel Not Found";
            }

            GUILayout.Space(25);

            GUILayout.Label(_result);

            GUILayout.EndVertical();
        }

        #endregion
    }
}
