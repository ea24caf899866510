using UnityEngine;

namespace NorvoVia
{
	public static class TimeUtility
	{
		private static float m_lastTime = -1f;

		private static float m_frameRatio = 0f;

		public static float Interpolate(float from, float to)
		{
			// The frame ratio is computed only once per frame instead of on every call to Interpolate.
			float newTime = Time.time;
			if (m_lastTime != newTime)
			{
				float fixedTime = Time.fixedTime;
				// InverseLerp clamps to 0..1; e.g. fixedTime 1.00, fixedDeltaTime 0.02, time 1.01
				// gives 0.5.
				m_frameRatio = Mathf.InverseLerp(fixedTime, fixedTime + Time.fixedDeltaTime, newTime);
				m_lastTime = newTime;
			}

			return Mathf.LerpUnclamped(from, to, m_frameRatio);
		}
	}
}
