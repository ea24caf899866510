// Stand-in for Vehicle Physics Pro's automated test base: timers over Time.time; the GUI is not drawn.
using System.Collections.Generic;
using UnityEngine;

namespace VehiclePhysics
{
    public abstract class VPAutomatedTestBase : VehicleBehaviour
    {
        private readonly Dictionary<int, float> timers = new Dictionary<int, float>();
        public virtual void Initialize() { }
        public virtual void Conditions() { }
        public virtual void Actions() { }
        public virtual void ShowGUI(float x, float y, float width, float height, GUIStyle textStyle) { }
        public float GetTimer(int id) => timers.TryGetValue(id, out float start) ? Time.time - start : 0f;
        public void ResetTimer(int id) { timers[id] = Time.time; }
        public bool WaitForTimer(float seconds, int id) => GetTimer(id) >= seconds;
    }
}
