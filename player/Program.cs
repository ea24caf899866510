using System;
using UnityEngine;

namespace Player
{
    /// <summary>The start: does the Unity player's part and runs the frame loop.</summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int frames = 100;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "-frames")
                {
                    frames = int.Parse(args[i + 1]);
                }
            }
            FrameLoop.Run(frames);
            Console.WriteLine("frames run: " + FrameLoop.FrameCount);
            return 0;
        }
    }
}
