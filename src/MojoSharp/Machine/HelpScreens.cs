/*
 * Exposes screen and HUD commands to scripts. Each public method pops its arguments from the
 * shared Stack, then hands the display work to MainThread.Execute, so the injected services are
 * touched only inside those callbacks. Video, gif and named special screens are shown and hidden
 * through specialScreen; the pedal panel goes through guiService and driverTargetService. Results
 * are built in two stages: AddResult calls accumulate rows in the rows field, ShowResults passes
 * that same collection to the results screen, and HideResults empties it before hiding.
 */
using TellaDor.HUD;
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class HelpScreens : Class 
    {
        [Inject]
        private ISpecialScreenService specialScreen;

        [Inject]
        private IDriverTargetService driverTargetService;

        [Inject]
        private IGUIService guiService;

        /// <summary>
        /// Built once per instance and kept across calls, so rows added by AddResult stay until
        /// HideResults clears them.
        /// </summary>
        private ResultsRows rows;

        public HelpScreens(VirtualMachine vm, Stack stack, MojoSharp.Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
            rows = new ResultsRows();
        }

        [ClassMethod("void", "string name, number xPos, number yPos, number width, number height", "Play selected video in a window with the indicated size and position.")]
        public void PlayVideo()
        {
            // Arguments come off the stack in reverse of the declared order, so the last parameter
            // pops first. A script call PlayVideo("intro", 10, 20, 640, 360) yields height 360,
            // width 640, yPos 20, xPos 10 and name "intro".
            float height = Stack.PopNumber();
            float width = Stack.PopNumber();
            float yPos = Stack.PopNumber();
            float xPos = Stack.PopNumber();
            string name = Stack.PopString();
            // Values are popped on the calling thread and captured by the lambda, which only
            // forwards them to the screen service on the main thread.
            MainThread.Execute(() =>
            {
                specialScreen.ShowScreen(SpecialScreenID.Video, xPos, yPos, width, height, name);
            });
        }

        [ClassMethod("void", "", "Hide video window if any.")]
        public void StopVideo()
        {
            MainThread.Execute(() =>
            {
                specialScreen.HideScreen(SpecialScreenID.Video);
            });
        }

        [ClassMethod("HideMethod", "number xPos, number yPos, number width, number height, string name, int framesPerSecond, int seconds", "Play the exercise's gif.")]
        public void PlayGif()
        {
            // Pop order follows the parameter list backwards, so seconds and framesPerSecond come
            // off first, and the string name sits between the rate values and the size values.
            float seconds = Stack.PopNumber();
            float framesPerSecond = Stack.PopNumber();
            string name = Stack.PopString();
            float height = Stack.PopNumber();
            float width = Stack.PopNumber();
            float yPos = Stack.PopNumber();
            float xPos = Stack.PopNumber();
            MainThread.Execute(() =>
            {
                specialScreen.ShowScreen(SpecialScreenID.Gif, xPos, yPos, width, height, name, framesPerSecond, seconds);
            });
        }

        [ClassMethod("HideMethod", "", "Hide the Gif")]
        public void StopGif()
        {

            MainThread.Execute(() =>
            {
                specialScreen.HideScreen(SpecialScreenID.Gif);
            });
        }

        [ClassMethod("void", "string screen, number xPos, number yPos, number width, number height", "Shows the selected screen")]
        public void Show()
        {
            float height = Stack.PopNumber();
            float witdh = Stack.PopNumber();
            float yPos = Stack.PopNumber();
            float xPos = Stack.PopNumber();
            // The screen name is popped last because it is the first parameter, then converted to
            // a SpecialScreenID before the show is queued.
            SpecialScreenID screen = EnumUtils.ParseValue<SpecialScreenID>(Stack.PopString());
            MainThread.Execute(() =>
            {
                specialScreen.ShowScreen(screen, xPos, yPos, witdh, height);
            });
        }

        [ClassMethod("void", "string screen", "Hide the selected screen")]
        public void Hide()
        {
            SpecialScreenID screen = EnumUtils.ParseValue<SpecialScreenID>(Stack.PopString());
            MainThread.Execute(() =>
            {
                specialScreen.HideScreen(screen);
            });
        }

        [ClassMethod("void", "string row name, string value", "Add a row to the results window.")]
        public void AddResult()
        {
            var value = Stack.PopString();
            var rowname = Stack.PopString();
            // Only records the row; nothing is displayed until ShowResults, and rows pile up
            // across calls in the order they are added.
            rows.AddRow(rowname, value);
        }

        [ClassMethod("void", "number xPos, number yPos, number width, number height", "Show the results window")]
        public void ShowResults()
        {
            float height = Stack.PopNumber();
            float width = Stack.PopNumber();
            float yPos = Stack.PopNumber();
            float xPos = Stack.PopNumber();
            MainThread.Execute(() =>
            {
                specialScreen.ShowScreen(SpecialScreenID.Results, xPos, yPos, width, height, rows);
            });
        }

        [ClassMethod("void", "", "Hide the results window")]
        public void HideResults()
        {
            // The rows are cleared here on the calling thread, before the hide is even queued, so
            // a later AddResult starts a fresh list.
            rows.Clear();
            MainThread.Execute(() =>
            {
                specialScreen.HideScreen(SpecialScreenID.Results);
            });
        }

        [ClassMethod("void", "", "Show the HUD Pedal Panel")]
        public void ShowHUDPedalPanel()
        {
            MainThread.Execute(() =>
            {
                guiService.ShowMessage(new PedalIndicationMessageData());
            });
        }

        [ClassMethod("void", "", "Hide the HUD Pedal Panel")]
        public void HideHUDPedalPanel()
        {
            MainThread.Execute(() =>
            {
                guiService.HideMessage(new PedalIndicationMessageData());
            });
        }

        [ClassMethod("void", "string element, number min, number max", "Set goal area in the desired element of the HUD Pedal Panel. Possible values: Accelerator, Clutch, Brake, Speedometer, Tachometer.")]
        public void HUDPedalPanelSetObjective()
        {
            // The first value popped is the last parameter, max, and the second is min; the
            // element name pops last. Calling with ("Brake", 0.2, 0.6) sets a range target from
            // 0.2 to 0.6 on the Brake key.
            var hudPedalValue = Stack.PopNumber();
            var hudPedalPanelMin = Stack.PopNumber();
            var hudPedalPanelMinTarget = Stack.PopString();

            // Enum.TryParse is case sensitive here, so "brake" would not match. A failed parse
            // only logs and makes no call to the target service.
            if (System.Enum.TryParse(hudPedalPanelMinTarget, out DriverTargetService.TargetKey targetKey))
            {
                MainThread.Execute(() =>
                {
                    driverTargetService.SetTarget(targetKey, new RangeTargetValue(hudPedalPanelMin, hudPedalValue));
                });
            }
            else
            {
                Debug.LogError("Could not convert '" + hudPedalPanelMinTarget + "' into a HUDPedalPanel component");
            }
        }
    }
}
