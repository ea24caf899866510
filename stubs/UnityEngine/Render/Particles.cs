// Stand-in for Unity's particle systems: the modules are views that keep their values on the system; no particle is simulated.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; constantMin = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get { return colorMax; } set { colorMax = value; colorMin = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
            public float probability { get; set; }
            public Burst(float time, short minCount, short maxCount) : this() { this.time = time; count = new MinMaxCurve(minCount, maxCount); cycleCount = 1; repeatInterval = 0.01f; probability = 1f; }
        }

        internal sealed class Values
        {
            public float duration = 5f, startDelay, startLifetimeMultiplier = 1f, startSpeedMultiplier = 1f, startSizeMultiplier = 1f, simulationSpeed = 1f, gravityModifierMultiplier;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f, gravityModifier = 0f, rateOverTime = 10f, rateOverDistance = 0f;
            public MinMaxGradient startColor = new Color(1f, 1f, 1f, 1f);
            public bool loop = true, playOnAwake = true, prewarm, emissionEnabled = true, shapeEnabled = true;
            public Burst[] bursts = new Burst[0];
            public Vector3 position, rotation, scale = new Vector3(1f, 1f, 1f);
            public readonly Dictionary<string, object> other = new Dictionary<string, object>();
        }

        public struct MainModule
        {
            internal Values v;
            public float duration { get { return v.duration; } set { v.duration = value; } }
            public MinMaxCurve startLifetime { get { return v.startLifetime; } set { v.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return v.startLifetimeMultiplier; } set { v.startLifetimeMultiplier = value; } }
            public MinMaxCurve startSpeed { get { return v.startSpeed; } set { v.startSpeed = value; } }
            public MinMaxCurve startSize { get { return v.startSize; } set { v.startSize = value; } }
            public MinMaxGradient startColor { get { return v.startColor; } set { v.startColor = value; } }
        }

        public struct EmissionModule
        {
            internal Values v;
            public bool enabled { get { return v.emissionEnabled; } set { v.emissionEnabled = value; } }
            public void SetBursts(Burst[] bursts) { v.bursts = (Burst[])bursts.Clone(); }
        }

        public struct ShapeModule
        {
            internal Values v;
            public Vector3 scale { get { return v.scale; } set { v.scale = value; } }
        }

        public struct TriggerModule
        {
            internal Values v;
            public bool enabled { get { return v.other.TryGetValue("trigger.enabled", out object o) && (bool)o; } set { v.other["trigger.enabled"] = value; } }
            public void SetCollider(int index, Component collider) { v.other["trigger.collider" + index] = collider; }
        }

        readonly Values values = new Values();
        public MainModule main { get { return new MainModule { v = values }; } }
        public EmissionModule emission { get { return new EmissionModule { v = values }; } }
        public ShapeModule shape { get { return new ShapeModule { v = values }; } }
        public TriggerModule trigger { get { return new TriggerModule { v = values }; } }

        public bool isPlaying { get; private set; }
        public bool isEmitting { get { return isPlaying && values.emissionEnabled; } }
        public bool isPaused { get; private set; }
        public float time { get; set; }
        public float startLifetime { get { return values.startLifetime.constant; } set { values.startLifetime = value; } }

        IEnumerable<ParticleSystem> Family(bool withChildren)
        {
            yield return this;
            if (!withChildren || gameObject == null) yield break;
            foreach (var ps in gameObject.GetComponentsInChildren<ParticleSystem>(true)) if (ps != this) yield return ps;
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var ps in Family(withChildren)) { ps.isPlaying = true; ps.isPaused = false; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { Stop(withChildren, ParticleSystemStopBehavior.StopEmitting); }
        /// <summary>
        /// stopBehavior is ignored and isPlaying drops at once, whereas in Unity StopEmitting
        /// leaves isPlaying true until the particles already emitted have died.
        /// </summary>
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var ps in Family(withChildren)) { ps.isPlaying = false; ps.isPaused = false; ps.time = 0f; } }
    }
}
