/*
 * Blocking sleep and polling helpers that hold the calling thread until a condition turns true,
 * re-reading the interval from a delegate on each pass when one is given.
 */
using System;
using System.Threading;

namespace MojoSharp.Utils
{
    public static class ThreadUtils
    {
        public static void Sleep(int milliseconds)
        {
            Thread.Sleep(milliseconds);
        }
        public static void Sleep(float seconds)
        {
            // Seconds are truncated to whole milliseconds: 0.0015 becomes 1.
            Sleep((int)(seconds * 1000));
        }
        public static void Sleep(Func<int> milliseconds)
        {
            Sleep(milliseconds());
        }


        public static void WaitUntilTrue(Func<bool> evaluator, int milliseconds)
        {
            while (!evaluator())
            {
                Sleep(milliseconds);
            }
        }
        public static void WaitUntilTrue(Func<bool> evaluator, Func<int> milliseconds)
        {
            while (!evaluator())
            {
                Sleep(milliseconds);
            }
        }

        public static void WaitUntilTrue(ref bool evaluator, int milliseconds)
        {
            // This loop never changes the flag, so another thread must set it to end the wait.
            while (!evaluator)
            {
                Sleep(milliseconds);
            }
        }
        public static void WaitUntilTrue(ref bool evaluator, Func<int> milliseconds)
        {
            while (!evaluator)
            {
                Sleep(milliseconds);
            }
        }
    }
}
