/*
 * Gives scripts audio playback by forwarding each call to the training manager scene service on
 * MainThread; Load registers a clip under an id that Play later uses, and Stop takes no arguments.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class Audio : Class
    {
        [Inject]
        private ITrainingManagerSceneService tm;

        public Audio(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string id", "Plays the audio with the given id")]
        public void Play()
        {
            var audioId = Stack.PopString();
            MainThread.Execute(() => tm.PlayAudioClip(audioId));
        }

        [ClassMethod("void", "string id, string fileName", "Loads the given audio with the given id")]
        public void Load()
        {
            var fileName = Stack.PopString();
            var audioId = Stack.PopString();
            // The file name is joined to the service's audio root with a slash, so root "Audio"
            // and file "intro.wav" give "Audio/intro.wav".
            MainThread.Execute(() => tm.LoadAudioClip(audioId, tm.AudioPathRoot() + "/" + fileName));
        }

        [ClassMethod("void", "", "Stops playing audio, if any")]
        public void Stop()
        {
            MainThread.Execute(() => tm.StopAudioClip());

        }
    }
}
