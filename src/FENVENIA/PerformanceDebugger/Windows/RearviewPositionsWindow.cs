/*
 * Lets a user reposition, rotate and uniformly rescale a fixed set of rearview objects at runtime,
 * then dump their local transforms to a semicolon-separated file. DoStart looks each name up in
 * the scene and records the objects it finds together with a starting scale. PrintWindow then
 * reads and writes their transforms on every GUI pass, and the dictionary holds the scale that the
 * slider edits. The Write To File button walks the same dictionary, so only objects found at start
 * are saved.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    /// <summary>
    /// Window para mover os espelhos
    /// </summary>
    public class RearviewPositionsWindow : BaseWindow
    {
        /// <summary>
        /// Scene object names searched at start; a name with no active match is skipped.
        /// </summary>
        private List<string> rvNames = new List<string>()
        {
            "RearViewLeft_bn",
            "RearViewRight_bn",
            "RearViewFrontSup_bn",
            "RearViewLatSup_bn",
            "RearviewBackInterior_bn",
            "RearviewFrontInterior_bn",
            "RearViewCenter_bn",
            "RearViewMid_bn"
        };

        /// <summary>
        /// Found objects mapped to the scale factor shown on their slider, seeded from
        /// localScale.x.
        /// </summary>
        private Dictionary<GameObject, float> rearViews = new Dictionary<GameObject, float>();

        private Vector2 scrollPosition = Vector2.zero;

        protected override Vector2 WindowSize()
        {
            return new Vector2(350, 600);
        }

        protected override void DoStart()
        {
            // Clearing first keeps a repeated start from adding the same object twice, which
            // Dictionary.Add would reject.
            rearViews.Clear();
            foreach (var rvName in rvNames)
                LoadRearview(rvName);
        }

        private void LoadRearview(string rvName)
        {
            var rv = GameObject.Find(rvName);
            // GameObject.Find returns null when no active object has the name, so a missing
            // rearview simply does not appear in the window.
            if (rv == null)
                return;

            rearViews.Add(rv, rv.transform.localScale.x);
        }

        protected override void PrintWindow()
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            // Walking by position instead of a foreach keeps the write to rearViews[rv] below
            // outside any open enumeration of the dictionary.
            for (int i = 0; i < rearViews.Count; i++)
            {
                var rv = rearViews.Keys.ElementAt(i);
                float scaleFactor;

                Vector3 translation;
                Vector3 rotation;

                RuntimeOnGUIUtils.PrintTitle(rv.name.Replace("_bn", ""));
                RuntimeOnGUIUtils.PrintSlider("Scale", rearViews[rv], 0, 2, out scaleFactor, width: 100);
                // The bounds are rebuilt around the current position on each pass, so the slider
                // always spans two units either side of where the object is now; for example, at x
                // = 1 the range is -1 to 3.
                RuntimeOnGUIUtils.PrintVector3Slider("Position", rv.transform.localPosition, rv.transform.localPosition + Vector3.one * -2, rv.transform.localPosition + Vector3.one * 2, out translation);
                RuntimeOnGUIUtils.PrintVector3Slider("Rotation", rv.transform.localEulerAngles, Vector3.zero, Vector3.one * 359, out rotation);

                rearViews[rv] = scaleFactor;
                rv.transform.localPosition = translation;
                rv.transform.localEulerAngles = rotation;
                // Scale is written as the same factor on all three axes, so a non-uniform starting
                // scale becomes uniform as soon as the window draws.
                rv.transform.localScale = Vector3.one * scaleFactor;
            }

            GUILayout.EndScrollView();

            if (GUILayout.Button("Write To File"))
                WriteFile();
        }

        private void WriteFile()
        {
            List<string> strings = new List<string>();
            // A header line comes first, followed by four lines per rearview from WriteRearview.
            strings.Add("Rearview Options");
            foreach (var rv in rearViews.Keys)
                strings.AddRange(WriteRearview(rv, rearViews[rv]));

            WriteTempFileUtils.WriteFile("Temp/CameraAndRearviews.csv", strings);

        }

        private List<string> WriteRearview(GameObject rearview, float scale)
        {
            List<string> lines = new List<string>();

            lines.Add(rearview.name);
            // The floats are concatenated using the current culture's number format.
            lines.Add("Local Position;" + rearview.transform.localPosition.x + ";" + rearview.transform.localPosition.y + ";" + rearview.transform.localPosition.z);
            lines.Add("Local Rotation;" + rearview.transform.localEulerAngles.x + ";" + rearview.transform.localEulerAngles.y + ";" + rearview.transform.localEulerAngles.z);
            lines.Add("Scale Factor;" + scale);

            return lines;
        }
    }
}
