/*
 * Lets the user pick which debugger windows to save under a typed name, or save the layout, by
 * calling the PerformanceDebuggerManager found at start. The tick boxes start from which windows
 * were open when this window started and are not refreshed later. Each "Save!" press calls the
 * manager once for every ticked window, passing the current name.
 */
using System.Collections.Generic;
using System.Linq;
using FENVENIA.PerformanceDebugger;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class SaveWindow : BaseWindow
    {
        private string fileName = "FileName";
        private Vector2 size = new Vector2(250f, 220f);
        private Vector2 scrollPosition = Vector2.zero;
        /// <summary>
        /// Maps each window id to whether it is ticked for saving; it is filled once in DoStart.
        /// </summary>
        private Dictionary<WindowsID.Id, bool> shouldSave = new Dictionary<WindowsID.Id, bool>();
        private PerformanceDebuggerManager manager;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void DoStart()
        {
            manager = FindObjectOfType<PerformanceDebuggerManager>();
            foreach (WindowsID.Id id in WindowsID.AllIds())
            {
                shouldSave[id] = manager.IsOpen(id);
            }
            // This window's own id is dropped so it is never offered for saving; Remove does
            // nothing if the id is absent.
            shouldSave.Remove(WindowsID.Id.Save);
        }

        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            fileName = GUILayout.TextArea(fileName);
            GUILayout.EndHorizontal();

            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            // The keys are copied first because each toggle writes its value back into the
            // dictionary while the loop runs.
            foreach (WindowsID.Id key in shouldSave.Keys.ToList())
            {
                GUILayout.BeginHorizontal();
                shouldSave[key] = GUILayout.Toggle(shouldSave[key], $"{key}");
                GUILayout.EndHorizontal();
            }
            GUILayout.EndScrollView();

            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Save!"))
            {
                Save();
            }
            if (GUILayout.Button("Save Layout"))
            {
                SaveLayout();
            }
            GUILayout.EndHorizontal();
        }

        private void Save()
        {
            foreach (WindowsID.Id key in shouldSave.Keys)
            {
                if (shouldSave[key])
                {
                    manager.Save(key, fileName);
                }
            }
        }

        private void SaveLayout()
        {
            manager.SaveLayout();
        }
    }
}
