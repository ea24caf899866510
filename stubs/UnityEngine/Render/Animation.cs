// Stand-in for Unity's animation: Animator keeps its parameters by name and hash and the state each layer was told to play; nothing moves.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }
    public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
    public enum AnimationBlendMode { Blend, Additive }
    public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public int nameHash { get { return fullPathHash; } }
        public int tagHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get; internal set; }
        public bool IsName(string name) { return stateName != null && (name == stateName || Animator.StringToHash(name) == shortNameHash || Animator.StringToHash(name) == fullPathHash); }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == tagHash && tagHash != 0; }
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }

    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public int nameHash { get { return Animator.StringToHash(name); } }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
        public AnimatorOverrideController() { }
        public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public int overridesCount { get { return overrides.Count; } }
        public AnimationClip this[string name] { get { return overrides.TryGetValue(name, out var c) ? c : null; } set { overrides[name] = value; } }
        public AnimationClip this[AnimationClip clip] { get { return clip == null ? null : this[clip.name]; } set { if (clip != null) this[clip.name] = value; } }
        public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> list) { list.Clear(); }
        public void ApplyOverrides(IList<KeyValuePair<AnimationClip, AnimationClip>> list) { foreach (var kv in list) if (kv.Key != null) overrides[kv.Key.name] = kv.Value; }
    }

    public class Avatar : Object
    {
        public bool isValid { get { return true; } }
        public bool isHuman { get { return false; } }
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        readonly Dictionary<int, AnimatorStateInfo> states = new Dictionary<int, AnimatorStateInfo>();

        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            unchecked
            {
                uint h = 0xFFFFFFFF;
                foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
                {
                    h ^= b;
                    for (int k = 0; k < 8; k++) h = (h & 1) != 0 ? (h >> 1) ^ 0xEDB88320u : h >> 1;
                }
                int hash = (int)~h;
                lock (names) names[hash] = name;
                return hash;
            }
        }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Avatar avatar { get; set; }
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool logWarnings { get; set; } = true;
        public bool fireEvents { get; set; } = true;
        public bool keepAnimatorControllerStateOnDisable { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public bool isInitialized { get { return runtimeAnimatorController != null; } }
        public bool hasBoundPlayables { get { return false; } }
        public bool isHuman { get { return false; } }
        public int layerCount { get; set; } = 1;
        public int parameterCount { get { return floats.Count + ints.Count + bools.Count; } }
        public AnimatorControllerParameter[] parameters { get { return new AnimatorControllerParameter[0]; } }
        public Vector3 deltaPosition { get { return new Vector3(0f, 0f, 0f); } }
        public Quaternion deltaRotation { get { return new Quaternion(0f, 0f, 0f, 1f); } }
        public float playbackTime { get; set; }
        public Vector3 rootPosition { get; set; }
        public Quaternion rootRotation { get; set; }

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime) { SetFloat(id, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) && v; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { return ints.TryGetValue(id, out int v) ? v : 0; }
        public void SetTrigger(string name) { bools[StringToHash(name)] = true; }
        public void SetTrigger(int id) { bools[id] = true; }
        public void ResetTrigger(string name) { bools[StringToHash(name)] = false; }
        public void ResetTrigger(int id) { bools[id] = false; }
        public bool IsParameterControlledByCurve(string name) { return false; }

        public int GetLayerIndex(string layerName) { return -1; }
        public string GetLayerName(int layerIndex) { return "Base Layer"; }
        public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out float w) ? w : (layerIndex == 0 ? 1f : 0f); }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return states.TryGetValue(layerIndex, out var s) ? s : default(AnimatorStateInfo); }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return default(AnimatorStateInfo); }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public AnimatorClipInfo[] GetNextAnimatorClipInfo(int layerIndex) { return new AnimatorClipInfo[0]; }
        public bool IsInTransition(int layerIndex) { return false; }
        public bool HasState(int layerIndex, int stateID) { return false; }

        void Enter(int stateHash, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            string n; lock (names) names.TryGetValue(stateHash, out n);
            var s = GetCurrentAnimatorStateInfo(layer);
            s.stateName = n ?? s.stateName; s.shortNameHash = stateHash; s.fullPathHash = stateHash; s.speed = 1f;
            if (!float.IsNegativeInfinity(normalizedTime)) s.normalizedTime = normalizedTime;
            states[layer] = s;
        }
        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Enter(stateNameHash, layer, normalizedTime); }
        public void PlayInFixedTime(string stateName, int layer = -1, float fixedTime = float.NegativeInfinity) { Enter(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) { Enter(stateNameHash, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, -1, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Enter(stateHashName, layer, normalizedTimeOffset); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Enter(StringToHash(stateName), layer, float.NegativeInfinity); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f) { Enter(stateHashName, layer, float.NegativeInfinity); }
        public void Update(float deltaTime) { }
        public void Rebind() { floats.Clear(); ints.Clear(); bools.Clear(); states.Clear(); }
        public void StartPlayback() { }
        public void StopPlayback() { }
        public void StartRecording(int frameCount) { }
        public void StopRecording() { }
        public Transform GetBoneTransform(HumanBodyBones humanBoneId) { return null; }
        public void WriteDefaultValues() { }
    }

    public enum HumanBodyBones { Hips = 0, LeftUpperLeg, RightUpperLeg, LeftLowerLeg, RightLowerLeg, LeftFoot, RightFoot, Spine, Chest, Neck, Head, LeftShoulder, RightShoulder, LeftUpperArm, RightUpperArm, LeftLowerArm, RightLowerArm, LeftHand, RightHand }

    public sealed class AnimationEvent
    {
        public string functionName { get; set; } = "";
        public float time { get; set; }
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public string stringParameter { get; set; } = "";
        public Object objectReferenceParameter { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        readonly List<AnimationEvent> evts = new List<AnimationEvent>();
        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public bool empty { get { return length <= 0f; } }
        public bool isLooping { get { return wrapMode == WrapMode.Loop; } }
        public Bounds localBounds { get; set; }
        public AnimationEvent[] events { get { return evts.ToArray(); } set { evts.Clear(); if (value != null) evts.AddRange(value); } }
        public void AddEvent(AnimationEvent evt) { evts.Add(evt); }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve) { }
        public void ClearCurves() { }
        public void SampleAnimation(GameObject go, float time) { }
    }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public WrapMode wrapMode { get; set; }
        public float time { get; set; }
        public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
        public float speed { get; set; } = 1f;
        public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
        public float length { get { return clip == null ? 0f : clip.length; } }
        public int layer { get; set; }
        public AnimationBlendMode blendMode { get; set; }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool animatePhysics { get; set; }
        public AnimationCullingType cullingType { get; set; }
        public Bounds localBounds { get; set; }
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name } };
                return s;
            }
        }
        public bool isPlaying { get { foreach (var s in states.Values) if (s.enabled) return true; return false; } }
        public int GetClipCount() { return states.Count; }
        public bool IsPlaying(string name) { return states.TryGetValue(name, out var s) && s.enabled; }
        public bool Play() { return clip != null ? Play(clip.name) : false; }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation) { var s = this[animation]; s.enabled = true; s.weight = 1f; return true; }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
        public void Blend(string animation, float targetWeight = 1f, float fadeLength = 0.3f) { this[animation].weight = targetWeight; }
        public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(animation); return this[animation]; }
        public void Stop() { foreach (var s in states.Values) { s.enabled = false; s.time = 0f; } }
        public void Stop(string name) { if (states.TryGetValue(name, out var s)) { s.enabled = false; s.time = 0f; } }
        public void Rewind() { foreach (var s in states.Values) s.time = 0f; }
        public void Rewind(string name) { if (states.TryGetValue(name, out var s)) s.time = 0f; }
        public void Sample() { }
        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
        public void RemoveClip(string clipName) { states.Remove(clipName); }
        public AnimationClip GetClip(string name) { return states.TryGetValue(name, out var s) ? s.clip : null; }
        public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }
    }
}

namespace UnityEngine.Playables
{
    public enum PlayState { Paused, Playing }
    public enum DirectorWrapMode { Hold, Loop, None }
    public enum DirectorUpdateMode { DSPClock, GameTime, UnscaledGameTime, Manual }
    public class PlayableAsset : ScriptableObject { public virtual double duration { get { return 0; } } }

    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset { get; set; }
        public PlayState state { get; private set; }
        public DirectorWrapMode extrapolationMode { get; set; }
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public bool playOnAwake { get; set; } = true;
        public double time { get; set; }
        public double initialTime { get; set; }
        public double duration { get { return playableAsset == null ? 0 : playableAsset.duration; } }
        public event Action<PlayableDirector> played, paused, stopped;
        public void Play() { state = PlayState.Playing; played?.Invoke(this); }
        public void Play(PlayableAsset asset) { playableAsset = asset; Play(); }
        public void Pause() { state = PlayState.Paused; paused?.Invoke(this); }
        public void Resume() { state = PlayState.Playing; }
        public void Stop() { state = PlayState.Paused; time = initialTime; stopped?.Invoke(this); }
        public void Evaluate() { }
        public void RebuildGraph() { }
    }
}
