// Stand-in for Unity's animation: Animator keeps its parameters by name and hash and the state each layer was told to play; nothing moves.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string stateName;
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool IsName(string name) { return stateName != null && (name == stateName || Animator.StringToHash(name) == shortNameHash || Animator.StringToHash(name) == fullPathHash); }
    }

    public class RuntimeAnimatorController : Object
    {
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
        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public bool logWarnings { get; set; } = true;
        public int layerCount { get; set; } = 1;

        public void SetFloat(string name, float value) { floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { return floats.TryGetValue(id, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { return bools.TryGetValue(id, out bool v) && v; }
        public void SetInteger(string name, int value) { ints[StringToHash(name)] = value; }

        /// <summary>
        /// Always -1, unlike Unity, which gives the index of a layer that exists.
        /// </summary>
        public int GetLayerIndex(string layerName) { return -1; }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return states.TryGetValue(layerIndex, out var s) ? s : default(AnimatorStateInfo); }

        void Enter(int stateHash, int layer, float normalizedTime)
        {
            if (layer < 0) layer = 0;
            string n; lock (names) names.TryGetValue(stateHash, out n);
            var s = GetCurrentAnimatorStateInfo(layer);
            s.stateName = n ?? s.stateName; s.shortNameHash = stateHash; s.fullPathHash = stateHash; s.speed = 1f;
            if (!float.IsNegativeInfinity(normalizedTime)) s.normalizedTime = normalizedTime;
            states[layer] = s;
        }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { Enter(stateNameHash, layer, normalizedTime); }
        /// <summary>
        /// fixedTime is ignored, so the state's time stays as it was.
        /// </summary>
        public void PlayInFixedTime(int stateNameHash, int layer = -1, float fixedTime = float.NegativeInfinity) { Enter(stateNameHash, layer, float.NegativeInfinity); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { CrossFade(StringToHash(stateName), normalizedTransitionDuration, layer, normalizedTimeOffset); }
        /// <summary>
        /// Jumps to the state at once instead of blending over the duration as Unity does.
        /// </summary>
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity) { Enter(stateHashName, layer, normalizedTimeOffset); }
        public void Update(float deltaTime) { }
        public void Rebind() { floats.Clear(); ints.Clear(); bools.Clear(); states.Clear(); }
        public void StopPlayback() { }
    }

    public sealed class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public sealed class AnimationState
    {
        public AnimationClip clip { get; internal set; }
        public string name { get; set; }
        public bool enabled { get; set; }
        public float weight { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip == null ? 0f : clip.length; } }
    }

    public sealed class Animation : Behaviour, System.Collections.IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationClip clip { get; set; }
        public AnimationState this[string name]
        {
            get
            {
                if (name == null) return null;
                // Any name gets a new state, unlike Unity, which gives null for a name the
                // component does not hold.
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : new AnimationClip { name = name } };
                return s;
            }
        }
        public bool Play() { return clip != null ? Play(clip.name) : false; }
        public bool Play(string animation) { var s = this[animation]; s.enabled = true; s.weight = 1f; return true; }
        public System.Collections.IEnumerator GetEnumerator() { return new List<AnimationState>(states.Values).GetEnumerator(); }
    }
}
