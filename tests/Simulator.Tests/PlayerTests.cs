using Xunit;

namespace Simulator.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void StartRunsTheFrameLoopForTheGivenFrames()
        {
            int before = UnityEngine.FrameLoop.FrameCount;
            Assert.Equal(0, Player.Program.Main(new[] { "-frames", "3" }));
            Assert.Equal(before + 3, UnityEngine.FrameLoop.FrameCount);
        }
    }
}
