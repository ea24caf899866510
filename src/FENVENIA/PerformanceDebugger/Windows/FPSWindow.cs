/*
 * Performance recorder that, while open, writes FPS, memory and render readings from an
 * AFPSCounter to CSV files every 0.1 s, and writes extra snapshot lines on demand. DoStart creates
 * the Temp/FpsMemory folder relative to the working directory, opens six writers that replace
 * earlier logs, writes headers and starts one coroutine per periodic log. DoEnd stops the
 * coroutines before closing the writers, so no loop writes to a closed stream. The window also
 * edits Time.fixedDeltaTime and the application's target frame rate.
 */
using System;
using System.Collections;
using System.IO;
using CodeStage.AdvancedFPSCounter;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class FPSWindow : BaseWindow
    {
        private const string Folder = "Temp/FpsMemory";
        
        private AFPSCounter afps;

        private Vector2 windowSize = new Vector2(300, 250);
        /// <summary>
        /// Applied only when Set Target FPS is pressed; the box text stays null until the first
        /// draw, so the box starts from this number.
        /// </summary>
        private int targetFPS = 24;
        private string targetFPSText;
        
        private StreamWriter fpsStream;
        private StreamWriter fpsSnapStream;
        
        private StreamWriter renderStream;
        private StreamWriter renderSnapStream;
        
        private StreamWriter memoryStream;
        private StreamWriter memorySnapStream;

        /// <summary>
        /// Each row holds two values, each followed by a semicolon, such as "60;58.5;"; render rows
        /// leave the second column empty.
        /// </summary>
        private string format = "{0};{1};";
        
        /// <summary>
        /// One wait instance shared by all three coroutines, giving about 0.1 s between rows in
        /// each log.
        /// </summary>
        private WaitForSeconds waitTime = new WaitForSeconds(0.1f);

        protected override Vector2 WindowSize()
        {
            return windowSize;
        }

        protected override void DoStart()
        {
            if (!Directory.Exists(Folder))
            {
                Directory.CreateDirectory(Folder);
            }

            // The counter comes from the PerformanceFPSManager in the scene.
            afps = FindObjectOfType<PerformanceFPSManager>().afps;

            fpsStream = new StreamWriter($"{Folder}/FpsLog.csv");
            fpsSnapStream = new StreamWriter($"{Folder}/FpsSnapshotLog.csv");
            
            memoryStream = new StreamWriter($"{Folder}/MemoryLog.csv");
            memorySnapStream = new StreamWriter($"{Folder}/MemorySnapshotLog.csv");
            
            renderStream = new StreamWriter($"{Folder}/RenderLog.csv");
            renderSnapStream = new StreamWriter($"{Folder}/RenderSnapshotLog.csv");

            WriteHeaders();
            
            StartCoroutine(Write(fpsStream, FpsLine));
            StartCoroutine(Write(memoryStream, MemoryLine));
            StartCoroutine(Write(renderStream, RenderLine));
        }

        protected override void DoEnd()
        {
            StopAllCoroutines();
            
            fpsStream.Close();
            memoryStream.Close();
            renderStream.Close();
            
            fpsSnapStream.Close();
            memorySnapStream.Close();
            renderSnapStream.Close();
        }

        private void WriteHeaders()
        {
            WriteLine(fpsStream, string.Format(format, "Current", "Average"));
            WriteLine(fpsSnapStream, string.Format(format, "Current", "Average"));
            
            WriteLine(memoryStream, string.Format(format, "Current", "Total"));
            WriteLine(memorySnapStream, string.Format(format, "Current", "Total"));
            
            WriteLine(renderStream, string.Format(format, "Last", ""));
            WriteLine(renderSnapStream, string.Format(format, "Last", ""));
        }
        
        /// <summary>
        /// Endless loop, ended only by StopAllCoroutines in DoEnd; it waits before each line, so
        /// the first data row comes about 0.1 s after start.
        /// </summary>
        private IEnumerator Write(StreamWriter writer, Func<string> lineAction)
        {
            while (true)
            {
                yield return waitTime;
                
                WriteLine(writer, lineAction());
            }
        }

        private void WriteLine(StreamWriter writer, string line)
        {
            writer.WriteLine(line);
        }
        
        protected override void PrintWindow()
        {
            GUILayout.BeginHorizontal();
            GUILayout.Label("Recording...");
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            GUILayout.Label("Fixed Time");
            // The box shows the current fixed step each pass, and any text that parses is applied
            // at once, including intermediate values while typing.
            if (float.TryParse(GUILayout.TextField(Time.fixedDeltaTime.ToString()), out float fixedTime))
            {
                Time.fixedDeltaTime = fixedTime;
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            // The button or F12 writes one line to each snapshot file, in the same formats as the
            // periodic logs.
            if (GUILayout.Button("Take Snapshot") || Input.GetKeyDown(KeyCode.F12))
            {
                TakeSnapshot();
            }
            GUILayout.EndHorizontal();

            GUILayout.BeginHorizontal();
            targetFPSText = GUILayout.TextField(targetFPSText ?? targetFPS.ToString());
            if (int.TryParse(targetFPSText, out int parsedFPS))
            {
                targetFPS = parsedFPS;
            }
            if (GUILayout.Button("Set Target FPS"))
            {
                Application.targetFrameRate = targetFPS;
            }
            GUILayout.EndHorizontal();
        }

        /// <summary>
        /// Snapshots go only to the snapshot writers, so the periodic files keep their fixed
        /// interval.
        /// </summary>
        private void TakeSnapshot()
        {
            WriteLine(fpsSnapStream, FpsLine());
            WriteLine(memorySnapStream, MemoryLine());
            WriteLine(renderSnapStream, RenderLine());
        }

        private string FpsLine()
        {
            return string.Format(format, afps.fpsCounter.LastValue, afps.fpsCounter.LastAverageValue);
        }

        private string MemoryLine()
        {
            return string.Format(format, afps.memoryCounter.LastAllocatedValue, afps.memoryCounter.LastTotalValue);
        }

        private string RenderLine()
        {
            return string.Format(format, afps.fpsCounter.LastRenderValue, "");
        }
    }
}
