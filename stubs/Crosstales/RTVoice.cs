// Stand-in for Crosstales RT-Voice (text to speech): no voices are installed, nothing is spoken.
using System.Collections.Generic;

namespace Crosstales.RTVoice.Model
{
    public class Voice
    {
        public string Name;
        public string Culture = string.Empty;
        public override string ToString() => Name + " (" + Culture + ")";
    }

    public class Wrapper { }
}

namespace Crosstales.RTVoice
{
    using Crosstales.RTVoice.Model;

    public delegate void SpeakStart(Wrapper wrapper);
    public delegate void SpeakComplete(Wrapper wrapper);

    public static class Speaker
    {
        public static event SpeakStart OnSpeakStart;
        public static event SpeakComplete OnSpeakComplete;
        public static bool isSpeaking => false;
        public static string DefaultVoiceName => string.Empty;
        public static List<Voice> Voices { get; } = new List<Voice>();
        public static List<Voice> VoicesForCulture(string culture, bool isExact = false) => new List<Voice>();
        public static string Speak(string text, object source = null, Voice voice = null, bool speakImmediately = true, float rate = 1f, float pitch = 1f, float volume = 1f, string outputFile = "", bool forceSSML = true) => string.Empty;
        public static void Silence() { }
    }
}
