// Stand-in for Crosstales RT-Voice (text to speech): no voices are installed and nothing is heard; a text spoken starts on the next frame and completes on the frame after, one text after another.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Crosstales.RTVoice.Model
{
    public class Voice
    {
        public string Name;
        public string Culture = string.Empty;
        public override string ToString() => Name + " (" + Culture + ")";
    }

    public class Wrapper
    {
        public string Uid { get; } = Guid.NewGuid().ToString();
    }
}

namespace Crosstales.RTVoice
{
    using Crosstales.RTVoice.Model;

    public delegate void SpeakStart(Wrapper wrapper);
    public delegate void SpeakComplete(Wrapper wrapper);

    public static class Speaker
    {
        static readonly Queue<Wrapper> queue = new Queue<Wrapper>();
        static Wrapper speaking;

        public static event SpeakStart OnSpeakStart;
        public static event SpeakComplete OnSpeakComplete;
        public static bool isSpeaking => speaking != null;
        public static string DefaultVoiceName => string.Empty;
        public static List<Voice> Voices { get; } = new List<Voice>();
        public static List<Voice> VoicesForCulture(string culture, bool isExact = false) => new List<Voice>();

        static Speaker()
        {
            FrameLoop.OnFrameUpdate += Tick;
            FrameLoop.OnReset += Silence;
        }

        /// <summary>
        /// Every argument is ignored in this stub, which only queues an empty wrapper. RT-Voice
        /// speaks the text with the given voice.
        /// </summary>
        public static string Speak(string text, object source = null, Voice voice = null, bool speakImmediately = true, float rate = 1f, float pitch = 1f, float volume = 1f, string outputFile = "", bool forceSSML = true)
        {
            Wrapper wrapper = new Wrapper();
            queue.Enqueue(wrapper);
            return wrapper.Uid;
        }

        // Texts waiting or being spoken are dropped without completing.
        public static void Silence()
        {
            queue.Clear();
            speaking = null;
        }

        static void Tick()
        {
            if (speaking != null)
            {
                Wrapper done = speaking;
                speaking = null;
                OnSpeakComplete?.Invoke(done);
            }
            else if (queue.Count > 0)
            {
                speaking = queue.Dequeue();
                OnSpeakStart?.Invoke(speaking);
            }
        }
    }
}
