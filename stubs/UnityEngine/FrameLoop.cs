// Stand-in for the Unity player's frame loop: the player and the tests drive it one frame at a time.
namespace UnityEngine
{
    public static class FrameLoop
    {
        public static int FrameCount { get; private set; }

        public static void Step()
        {
            FrameCount++;
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Step();
            }
        }
    }
}
