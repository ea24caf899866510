// Stand-in for Unity's particle systems: the modules are views that keep their values on the system; no particle is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }
    public enum ParticleSystemGradientMode { Color, Gradient, TwoColors, TwoGradients, RandomColor }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }
    public enum ParticleSystemScalingMode { Hierarchy, Local, Shape }
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, ConeVolume = 7, Circle = 10, SingleSidedEdge = 12, MeshRenderer = 13, SkinnedMeshRenderer = 14, BoxShell = 15, BoxEdge = 16, Donut = 17, Rectangle = 18 }
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }

    public class ParticleSystem : Component
    {
        public struct MinMaxCurve
        {
            public ParticleSystemCurveMode mode { get; set; }
            public float constant { get { return constantMax; } set { constantMax = value; constantMin = value; } }
            public float constantMin { get; set; }
            public float constantMax { get; set; }
            public float curveMultiplier { get; set; }
            public AnimationCurve curve { get; set; }
            public AnimationCurve curveMin { get; set; }
            public AnimationCurve curveMax { get; set; }
            public MinMaxCurve(float constant) : this() { this.constant = constant; curveMultiplier = 1f; }
            public MinMaxCurve(float min, float max) : this() { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; }
            public MinMaxCurve(float multiplier, AnimationCurve curve) : this() { mode = ParticleSystemCurveMode.Curve; curveMultiplier = multiplier; this.curve = curve; }
            public float Evaluate(float time) { return Evaluate(time, 1f); }
            public float Evaluate(float time, float lerpFactor) { return mode == ParticleSystemCurveMode.TwoConstants ? constantMin + (constantMax - constantMin) * lerpFactor : constantMax; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public ParticleSystemGradientMode mode { get; set; }
            public Color color { get { return colorMax; } set { colorMax = value; colorMin = value; } }
            public Color colorMin { get; set; }
            public Color colorMax { get; set; }
            public Gradient gradient { get; set; }
            public Gradient gradientMin { get; set; }
            public Gradient gradientMax { get; set; }
            public MinMaxGradient(Color color) : this() { this.color = color; }
            public MinMaxGradient(Color min, Color max) : this() { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
            public MinMaxGradient(Gradient gradient) : this() { mode = ParticleSystemGradientMode.Gradient; this.gradient = gradient; }
            public Color Evaluate(float time) { return colorMax; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        public struct Burst
        {
            public float time { get; set; }
            public MinMaxCurve count { get; set; }
            public short minCount { get { return (short)count.constantMin; } set { var c = count; c.constantMin = value; count = c; } }
            public short maxCount { get { return (short)count.constantMax; } set { var c = count; c.constantMax = value; count = c; } }
            public int cycleCount { get; set; }
            public float repeatInterval { get; set; }
            public float probability { get; set; }
            public Burst(float time, short count) : this(time, count, count) { }
            public Burst(float time, short minCount, short maxCount) : this() { this.time = time; count = new MinMaxCurve(minCount, maxCount); cycleCount = 1; repeatInterval = 0.01f; probability = 1f; }
            public Burst(float time, float count) : this() { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; probability = 1f; }
            public Burst(float time, MinMaxCurve count) : this() { this.time = time; this.count = count; cycleCount = 1; repeatInterval = 0.01f; probability = 1f; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float remainingLifetime { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
            public uint randomSeed { get; set; }
        }

        internal sealed class Values
        {
            public float duration = 5f, startDelay, startLifetimeMultiplier = 1f, startSpeedMultiplier = 1f, startSizeMultiplier = 1f, simulationSpeed = 1f, gravityModifierMultiplier;
            public MinMaxCurve startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation = 0f, gravityModifier = 0f, rateOverTime = 10f, rateOverDistance = 0f;
            public MinMaxGradient startColor = new Color(1f, 1f, 1f, 1f);
            public bool loop = true, playOnAwake = true, prewarm, emissionEnabled = true, shapeEnabled = true;
            public int maxParticles = 1000;
            public ParticleSystemSimulationSpace simulationSpace;
            public ParticleSystemScalingMode scalingMode = ParticleSystemScalingMode.Local;
            public Burst[] bursts = new Burst[0];
            public ParticleSystemShapeType shapeType = ParticleSystemShapeType.Cone;
            public float radius = 1f, angle = 25f, arc = 360f;
            public Vector3 position, rotation, scale = new Vector3(1f, 1f, 1f);
            public Mesh mesh;
            public MeshRenderer meshRenderer;
            public readonly Dictionary<string, object> other = new Dictionary<string, object>();
        }

        public struct MainModule
        {
            internal Values v;
            public float duration { get { return v.duration; } set { v.duration = value; } }
            public bool loop { get { return v.loop; } set { v.loop = value; } }
            public bool prewarm { get { return v.prewarm; } set { v.prewarm = value; } }
            public bool playOnAwake { get { return v.playOnAwake; } set { v.playOnAwake = value; } }
            public MinMaxCurve startDelay { get { return v.startDelay; } set { v.startDelay = value.constant; } }
            public MinMaxCurve startLifetime { get { return v.startLifetime; } set { v.startLifetime = value; } }
            public float startLifetimeMultiplier { get { return v.startLifetimeMultiplier; } set { v.startLifetimeMultiplier = value; } }
            public MinMaxCurve startSpeed { get { return v.startSpeed; } set { v.startSpeed = value; } }
            public float startSpeedMultiplier { get { return v.startSpeedMultiplier; } set { v.startSpeedMultiplier = value; } }
            public MinMaxCurve startSize { get { return v.startSize; } set { v.startSize = value; } }
            public float startSizeMultiplier { get { return v.startSizeMultiplier; } set { v.startSizeMultiplier = value; } }
            public MinMaxCurve startRotation { get { return v.startRotation; } set { v.startRotation = value; } }
            public MinMaxGradient startColor { get { return v.startColor; } set { v.startColor = value; } }
            public MinMaxCurve gravityModifier { get { return v.gravityModifier; } set { v.gravityModifier = value; } }
            public float gravityModifierMultiplier { get { return v.gravityModifierMultiplier; } set { v.gravityModifierMultiplier = value; } }
            public float simulationSpeed { get { return v.simulationSpeed; } set { v.simulationSpeed = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return v.simulationSpace; } set { v.simulationSpace = value; } }
            public ParticleSystemScalingMode scalingMode { get { return v.scalingMode; } set { v.scalingMode = value; } }
            public int maxParticles { get { return v.maxParticles; } set { v.maxParticles = value; } }
        }

        public struct EmissionModule
        {
            internal Values v;
            public bool enabled { get { return v.emissionEnabled; } set { v.emissionEnabled = value; } }
            public MinMaxCurve rateOverTime { get { return v.rateOverTime; } set { v.rateOverTime = value; } }
            public float rateOverTimeMultiplier { get { return v.rateOverTime.constant; } set { v.rateOverTime = value; } }
            public MinMaxCurve rateOverDistance { get { return v.rateOverDistance; } set { v.rateOverDistance = value; } }
            public float rateOverDistanceMultiplier { get { return v.rateOverDistance.constant; } set { v.rateOverDistance = value; } }
            public int burstCount { get { return v.bursts.Length; } set { Array.Resize(ref v.bursts, value); } }
            public void SetBursts(Burst[] bursts) { v.bursts = (Burst[])bursts.Clone(); }
            public void SetBursts(Burst[] bursts, int size) { v.bursts = new Burst[size]; Array.Copy(bursts, v.bursts, Math.Min(size, bursts.Length)); }
            public int GetBursts(Burst[] bursts) { Array.Copy(v.bursts, bursts, Math.Min(bursts.Length, v.bursts.Length)); return v.bursts.Length; }
            public void SetBurst(int index, Burst burst) { v.bursts[index] = burst; }
            public Burst GetBurst(int index) { return v.bursts[index]; }
        }

        public struct ShapeModule
        {
            internal Values v;
            public bool enabled { get { return v.shapeEnabled; } set { v.shapeEnabled = value; } }
            public ParticleSystemShapeType shapeType { get { return v.shapeType; } set { v.shapeType = value; } }
            public float radius { get { return v.radius; } set { v.radius = value; } }
            public float angle { get { return v.angle; } set { v.angle = value; } }
            public float arc { get { return v.arc; } set { v.arc = value; } }
            public Vector3 position { get { return v.position; } set { v.position = value; } }
            public Vector3 rotation { get { return v.rotation; } set { v.rotation = value; } }
            public Vector3 scale { get { return v.scale; } set { v.scale = value; } }
            public Mesh mesh { get { return v.mesh; } set { v.mesh = value; } }
            public MeshRenderer meshRenderer { get { return v.meshRenderer; } set { v.meshRenderer = value; } }
        }

        public struct GenericModule
        {
            internal Values v;
            internal string prefix;
            public bool enabled { get { return v.other.TryGetValue(prefix + ".enabled", out object o) && (bool)o; } set { v.other[prefix + ".enabled"] = value; } }
        }

        public struct TriggerModule
        {
            internal Values v;
            public bool enabled { get { return v.other.TryGetValue("trigger.enabled", out object o) && (bool)o; } set { v.other["trigger.enabled"] = value; } }
            public void SetCollider(int index, Component collider) { v.other["trigger.collider" + index] = collider; }
            public Component GetCollider(int index) { return v.other.TryGetValue("trigger.collider" + index, out object o) ? (Component)o : null; }
        }

        readonly Values values = new Values();
        int emitted;
        public MainModule main { get { return new MainModule { v = values }; } }
        public EmissionModule emission { get { return new EmissionModule { v = values }; } }
        public ShapeModule shape { get { return new ShapeModule { v = values }; } }
        public TriggerModule trigger { get { return new TriggerModule { v = values }; } }
        public GenericModule noise { get { return new GenericModule { v = values, prefix = "noise" }; } }
        public GenericModule velocityOverLifetime { get { return new GenericModule { v = values, prefix = "velocityOverLifetime" }; } }
        public GenericModule colorOverLifetime { get { return new GenericModule { v = values, prefix = "colorOverLifetime" }; } }
        public GenericModule sizeOverLifetime { get { return new GenericModule { v = values, prefix = "sizeOverLifetime" }; } }
        public GenericModule collision { get { return new GenericModule { v = values, prefix = "collision" }; } }
        public GenericModule trails { get { return new GenericModule { v = values, prefix = "trails" }; } }
        public GenericModule subEmitters { get { return new GenericModule { v = values, prefix = "subEmitters" }; } }
        public GenericModule textureSheetAnimation { get { return new GenericModule { v = values, prefix = "textureSheetAnimation" }; } }

        public bool isPlaying { get; private set; }
        public bool isEmitting { get { return isPlaying && values.emissionEnabled; } }
        public bool isPaused { get; private set; }
        public bool isStopped { get { return !isPlaying && !isPaused; } }
        public int particleCount { get { return 0; } }
        public float time { get; set; }
        public uint randomSeed { get; set; }
        public bool useAutoRandomSeed { get; set; } = true;
        public float startLifetime { get { return values.startLifetime.constant; } set { values.startLifetime = value; } }
        public float startSpeed { get { return values.startSpeed.constant; } set { values.startSpeed = value; } }
        public float startSize { get { return values.startSize.constant; } set { values.startSize = value; } }
        public Color startColor { get { return values.startColor.color; } set { values.startColor = value; } }
        public float duration { get { return values.duration; } }
        public bool loop { get { return values.loop; } set { values.loop = value; } }
        public float emissionRate { get { return values.rateOverTime.constant; } set { values.rateOverTime = value; } }
        public bool enableEmission { get { return values.emissionEnabled; } set { values.emissionEnabled = value; } }
        public float playbackSpeed { get { return values.simulationSpeed; } set { values.simulationSpeed = value; } }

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
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { foreach (var ps in Family(withChildren)) { ps.isPlaying = false; ps.isPaused = false; ps.time = 0f; } }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren) { foreach (var ps in Family(withChildren)) if (ps.isPlaying) { ps.isPlaying = false; ps.isPaused = true; } }
        public void Clear() { Clear(true); }
        public void Clear(bool withChildren) { foreach (var ps in Family(withChildren)) ps.emitted = 0; }
        public void Simulate(float t) { Simulate(t, true, true); }
        public void Simulate(float t, bool withChildren) { Simulate(t, withChildren, true); }
        public void Simulate(float t, bool withChildren, bool restart) { Simulate(t, withChildren, restart, true); }
        public void Simulate(float t, bool withChildren, bool restart, bool fixedTimeStep) { time = restart ? t : time + t; }
        public bool IsAlive() { return IsAlive(true); }
        public bool IsAlive(bool withChildren) { return isPlaying; }
        public void Emit(int count) { emitted += count; }
        public int GetParticles(Particle[] particles) { return 0; }
        public void SetParticles(Particle[] particles, int size) { }
    }

    public class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
        public Material trailMaterial { get; set; }
        public float minParticleSize { get; set; }
        public float maxParticleSize { get; set; } = 0.5f;
        public float lengthScale { get; set; } = 2f;
        public float velocityScale { get; set; }
        public float sortingFudge { get; set; }
        public Vector3 pivot { get; set; }
        public bool enableGPUInstancing { get; set; }
    }
}
