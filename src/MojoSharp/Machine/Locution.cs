/*
 * Plays voice locutions and shows their text through the GUI service. Play and
 * PlayLocutionAndLeaveOnScreen share one path: stop the current locution, sleep briefly, reset the
 * played flag, queue the message and speech on the main thread, then hook a completion handler
 * that sets the flag. When wait is true the script blocks on that flag. The two differ only in
 * whether the handler hides the message, and PlayOneShot adds a once-only check kept in
 * Context.Locutions, which Restart clears.
 */
using MojoSharp.Context;
using MojoSharp.Utils;
using TellaDor.Services;
using TellaDor.Services.Locutions;
using Zenject;

namespace MojoSharp.Machine
{
    public class Locution : Class
    {
        [Inject]
        private IGlobalLocutionService locutionService;

        [Inject]
        private IGUIService guiService;

        /// <summary>
        /// Shared by both play paths: reset before each play and set by whichever completion
        /// handler is attached.
        /// </summary>
        private bool played;

        public Locution(VirtualMachine vm, Stack stack, MojoSharp.Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string locutionToPlay, bool wait", "Play the selected locution. If there's any locution playing, it will stop. ‘wait’ is used to stop script execution until locution is played")]
        public void Play()
        {
            bool wait = Stack.PopBoolean();
            string locutionId = Stack.PopString();
            PlayLocution(locutionId, wait);
        }

        [ClassMethod("void", "string locutionToPlay, bool wait", "Play the selected locution just once. "+
            "To play it again you have to do a Locution.Restart(). If there's any locution playing, it will stop.")]
        public void PlayOneShot()
        {
            bool wait = Stack.PopBoolean();
            string locutionId = Stack.PopString();
            // The id is marked before it is played, so a second PlayOneShot with the same id does
            // nothing until Restart, even while the first is still speaking. An empty id is still
            // marked, but nothing plays.
            if (!Context.Locutions.AlreadyPlayed(locutionId))
            {
                Context.Locutions.SetPlayed(locutionId);
                PlayLocution(locutionId, wait);
            }
        }

        [ClassMethod("void", "string locutionToPlay, bool wait", "Play the selected locution " +
            "and leave the locution text on screen until another message overrides it, or it is explicitly hidden with mojo code. " +
            "If there's any locution playing, it will stop. ‘wait’ is used to stop script execution until locution is played")]
        public void PlayLocutionAndLeaveOnScreen()
        {
            bool wait = Stack.PopBoolean();
            string locutionId = Stack.PopString();
            PlayLocutionAndLeaveOnScreen(locutionId, wait);
        }

        [ClassMethod("void", "", "Allow to play again any locution")]
        public void Restart()
        {
            Context.Locutions.Clear();
        }

        [ClassMethod("void", "", "Stop the locution being played, if any")]
        public void Stop()
        {
            MainThread.Execute(locutionService.Stop);
        }

        [ClassMethod("void", "", "Hide current message in the indications window")]
        public void HideMessage()
        {
            MainThread.Execute(() =>
            {
                guiService.HideMessage();
            });
        }

        private void PlayLocution(string id, bool wait)
        {
            // A null or empty id returns before stopping anything, so the current locution keeps
            // playing.
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            MainThread.Execute(locutionService.Stop);
            ThreadUtils.Sleep(0.1f);

            this.played = false;
            MainThread.Execute(() => PlayAndShowMessage(id));
            // Subscribed after the speech is queued. The handler removes itself on completion, so
            // each play adds one subscription, which is dropped once it fires.
            locutionService.OnSpeakCompleted += OnSpeaked;

            // Without wait the script continues at once, and the handler still runs later to hide
            // the text and unsubscribe.
            if (!wait)
            {
                return;
            }

            ThreadUtils.WaitUntilTrue(ref played, DeltaTime);
        }

        private void PlayAndShowMessage(string id)
        {
            guiService.ShowMessage(id);
            locutionService.Speak(id);
        }

        private void OnSpeaked()
        {
            // Hiding is queued on the main thread, so the text goes away once speech ends.
            MainThread.Execute(guiService.HideMessage);
            locutionService.OnSpeakCompleted -= OnSpeaked;
            this.played = true;
        }

        private void PlayLocutionAndLeaveOnScreen(string id, bool wait)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }

            MainThread.Execute(locutionService.Stop);
            ThreadUtils.Sleep(0.1f);

            this.played = false;
            MainThread.Execute(() => PlayAndShowMessage(id));
            locutionService.OnSpeakCompleted += OnSpokenAndLeftOnScreen;

            if (!wait)
            {
                return;
            }

            ThreadUtils.WaitUntilTrue(ref played, DeltaTime);
        }

        /// <summary>
        /// Same as OnSpeaked but leaves the text showing until another message replaces it or
        /// HideMessage is called.
        /// </summary>
        private void OnSpokenAndLeftOnScreen()
        {
            locutionService.OnSpeakCompleted -= OnSpokenAndLeftOnScreen;
            this.played = true;
        }
    }
}
