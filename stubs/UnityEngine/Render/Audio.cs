// Stand-in for Unity's audio: sources, clips with real sample arrays, listener, settings and mixers; no sound is made.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioType { UNKNOWN = 0 }
    public enum AudioSpeakerMode { Stereo = 2 }

    public sealed class AudioClip : Object
    {
        float[] data = new float[0];
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = Math.Max(1, channels), frequency = frequency, data = new float[Math.Max(0, lengthSamples) * Math.Max(1, channels)] };
        }
        public bool GetData(float[] target, int offsetSamples)
        {
            if (data.Length == 0) return false;
            int start = (offsetSamples * channels) % data.Length;
            for (int i = 0; i < target.Length; i++) target[i] = data[(start + i) % data.Length];
            return true;
        }
        public bool SetData(float[] source, int offsetSamples)
        {
            if (data.Length == 0) return false;
            int start = (offsetSamples * channels) % data.Length;
            for (int i = 0; i < source.Length && i < data.Length; i++) data[(start + i) % data.Length] = source[i];
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        bool paused;
        public AudioClip clip { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }
        public bool mute { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }
        public int timeSamples { get; set; }
        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; paused = false; time = 0f; timeSamples = 0; }
        public void Stop() { isPlaying = false; paused = false; time = 0f; timeSamples = 0; }
    }

    public sealed class AudioListener : Behaviour
    {
    }

    public struct AudioConfiguration
    {
        public AudioSpeakerMode speakerMode;
        public int dspBufferSize;
        public int sampleRate;
        public int numRealVoices;
        public int numVirtualVoices;
    }

    public sealed class AudioSettings
    {
        public delegate void AudioConfigurationChangeHandler(bool deviceWasChanged);
        static AudioConfiguration config = new AudioConfiguration { speakerMode = AudioSpeakerMode.Stereo, dspBufferSize = 1024, sampleRate = 48000, numRealVoices = 32, numVirtualVoices = 512 };
        public static event AudioConfigurationChangeHandler OnAudioConfigurationChanged;
        public static AudioConfiguration GetConfiguration() { return config; }
        public static bool Reset(AudioConfiguration configuration) { config = configuration; OnAudioConfigurationChanged?.Invoke(false); return true; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly List<AudioMixerGroup> groups = new List<AudioMixerGroup>();
        public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            var found = groups.FindAll(g => subPath == null || g.name.Contains(subPath));
            // Unity returns an empty array when nothing matches; this stub creates and returns a
            // new group.
            if (found.Count == 0) { var g = new AudioMixerGroup { name = subPath ?? "Master", audioMixer = this }; groups.Add(g); found.Add(g); }
            return found.ToArray();
        }
    }

    public class AudioMixerGroup : Object { public AudioMixer audioMixer { get; internal set; } }
}
