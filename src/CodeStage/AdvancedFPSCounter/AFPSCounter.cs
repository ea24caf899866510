// Stand-in for the Advanced FPS Counter asset's component: an operation mode and the last frame-rate and memory readings, taken from the frame time and the managed heap; nothing is drawn.
using System;
using UnityEngine;

namespace CodeStage.AdvancedFPSCounter
{
	public class AFPSCounter : MonoBehaviour
	{
		public class FPSCounterData
		{
			public int LastValue { get; internal set; }
			public int LastAverageValue { get; internal set; }
			public float LastRenderValue { get; internal set; }
		}

		public class MemoryCounterData
		{
			public long LastAllocatedValue { get; internal set; }
			public long LastTotalValue { get; internal set; }
		}

		public OperationMode OperationMode = OperationMode.Normal;
		public readonly FPSCounterData fpsCounter = new FPSCounterData();
		public readonly MemoryCounterData memoryCounter = new MemoryCounterData();
		private float frameTimeSum;
		private int frames;

		private void Update()
		{
			if (OperationMode == OperationMode.Disabled) return;
			float dt = Time.unscaledDeltaTime;
			if (dt <= 0f) return;
			frameTimeSum += dt;
			frames++;
			fpsCounter.LastValue = (int)Math.Round(1f / dt);
			fpsCounter.LastAverageValue = (int)Math.Round(frames / frameTimeSum);
			fpsCounter.LastRenderValue = dt * 1000f;
			memoryCounter.LastAllocatedValue = GC.GetTotalMemory(false) / 1048576;
			memoryCounter.LastTotalValue = GC.GetGCMemoryInfo().TotalCommittedBytes / 1048576;
		}
	}
}
