using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Player
{
    /// <summary>
    /// The start: does the Unity player's part. It points Application.dataPath at data/, registers the scenes and the
    /// Resources prefabs that the absent scene and prefab files held, loads the first scene and runs the frame loop until
    /// the program quits or the frame limit is reached. Every option other than -frames is left on the command line for
    /// the simulator's own Configuration, which reads "-key value" pairs (e.g. -Product_Root TM).
    /// </summary>
    public static class Program
    {
        public const int DefaultFrames = 600;

        public static int Main(string[] args)
        {
            int frames = DefaultFrames;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "-frames")
                {
                    frames = int.Parse(args[i + 1]);
                }
            }

            Start(FindDataPath());
            int run = Run(frames);
            Console.WriteLine("player: " + run + " frames run" + (FrameLoop.QuitRequested ? ", the program quit" : ", frame limit reached"));
            return 0;
        }

        /// <summary>
        /// Sets the paths, registers the scenes and prefabs and loads the first scene (build index 0).
        /// </summary>
        public static void Start(string dataPath)
        {
            Application.dataPath = dataPath;
            // The configuration under data/ is plain XML, as the project keeps it: read it as the editor's play mode does.
            Application.isEditor = true;
            Application.streamingAssetsPath = Path.Combine(dataPath, "StreamingAssets");
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "simulator-player");
            Directory.CreateDirectory(Application.persistentDataPath);
            InputManagerData.Register();
            StatisticsData.Register();
            Scenes.Register();
            OcclusionScenes.Register();
            Prefabs.Register();
            SceneManager.LoadScene(0);
        }

        /// <summary>
        /// Runs frames until the program quits or the limit is reached; returns how many ran.
        /// </summary>
        public static int Run(int frames)
        {
            int run = 0;
            while (run < frames && !FrameLoop.QuitRequested)
            {
                FrameLoop.Step();
                run++;
            }

            return run;
        }

        /// <summary>
        /// data/ beside the project: searched upward from the program's folder.
        /// </summary>
        public static string FindDataPath()
        {
            for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "data");
                if (Directory.Exists(Path.Combine(candidate, "configuration")))
                {
                    return candidate;
                }
            }

            throw new DirectoryNotFoundException("data/configuration not found above " + AppContext.BaseDirectory);
        }
    }
}
