using System.Collections.Generic;
using System.Linq;
using MojoSharp;
using MojoSharp.Compilator;
using MojoSharp.Machine;
using MojoSharp.Parseator.Report;
using UnityEngine;
using Xunit;

namespace Simulator.Tests
{
    public class MojoSharpTests : System.IDisposable
    {
        /// <summary>
        /// The locution test's project context goes with it (a later class must not take it for the player's).
        /// </summary>
        public void Dispose()
        {
            PlayerWorld.DestroyProjectContext();
        }

        /// <summary>
        /// The scene injects the machine's classes; these tests run it bare, so it is kept reachable: the finalizer of
        /// its Infractions class assumes the injection ran.
        /// </summary>
        private static readonly List<VirtualMachine> Machines = new List<VirtualMachine>();

        private static MojoManager StartMachine(out VirtualMachine vm)
        {
            FrameLoop.Reset();
            MojoManager manager = new GameObject("TrainingManager").AddComponent<MojoManager>();
            vm = new VirtualMachine();
            vm.Init();
            Machines.Add(vm);
            return manager;
        }

        [Fact]
        public void ScriptRunsOnTheMachineAndSetsItsGlobals()
        {
            MojoManager manager = StartMachine(out VirtualMachine vm);
            string script = "global result\nglobal label\nvar x = 4\n" +
                            "if (x.get * 2 > 7 && !false) x = x.get + 10 endif\n" +
                            "if (x.get < 0) x = 0 endif\n" +
                            "result = Operations.Clamp(x.get - 1, 0, 12)\n" +
                            "label = Operations.Concatenate(\"lap \", x.get == 14)";

            vm.RunUnthreaded(new Compiler().Compile(script));

            Assert.Equal(12f, float.Parse(manager.Context.Variables.Get("result")));
            Assert.Equal("lap True", manager.Context.Variables.Get("label"));

            // On a device whose locale writes decimals with a comma, a script's dotted coordinates keep their value.
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                vm.RunUnthreaded(new Compiler().Compile("global result\nresult = Operations.Distance(\"(0,0,0)\", \"(1.5,2,0)\")"));
                Assert.Equal(2.5f, float.Parse(manager.Context.Variables.Get("result")));
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void GlobalsKeepTheirValueAcrossScriptsAndLocalsDoNot()
        {
            MojoManager manager = StartMachine(out VirtualMachine vm);
            vm.RunUnthreaded(new Compiler().Compile("global laps\nlaps = 2"));
            vm.RunUnthreaded(new Compiler().Compile("global laps\nvar laps2 = laps.get\nlaps = laps2.get + 1"));

            Assert.Equal(3f, float.Parse(manager.Context.Variables.Get("laps")));
            Assert.False(manager.Context.Variables.Contains("laps2"));
        }

        [Fact]
        public void ReportGivesTheUndeclaredVariablesAndTheFailingLine()
        {
            ParseReport undeclared = ParseReporter.Report("var x = 1\nx = y.get\nz = 2");
            Assert.True(undeclared.CodeReport.Success);
            Assert.Equal(new[] { "Line 2: y", "Line 3: z" }, undeclared.CodeReport.UndeclaredVariables.Select(v => v.ToString()));

            ParseReport broken = ParseReporter.Report("var x = 1\nx = (3 +\nx = 2");
            Assert.False(broken.CodeReport.Success);
            ParseError error = Assert.Single(broken.GetAllErrors());
            Assert.Equal(2, error.ErrorLine);
            Assert.Contains("[*Error*]", error.ErrorText);

            // A lone endif is parsed behind an "if(true) ", so its error column lies past the line's end.
            ParseError past = Assert.Single(ParseReporter.Report("var x = 1\nendif )").GetAllErrors());
            Assert.Equal("endif )[*Error*]", past.ErrorText);
        }

        [Fact]
        public void LocutionThatWaitsGoesOnOnceItsTextIsSpoken()
        {
            Zenject.DiContainer project = PlayerWorld.ProjectContainer();
            project.Resolve<TellaDor.Services.Locutions.IGlobalLocutionService>().GlobalInitialization();
            MojoManager manager = new GameObject("TrainingManager").AddComponent<MojoManager>();
            Stack stack = new Stack();
            stack.Init();
            Locution locution = new Locution(new VirtualMachine(), stack, manager.Context, manager.mainThreadHelper);
            project.Inject(locution);

            // A script's Locution.Play("ERROR_CODE", true), on the machine's thread.
            stack.Push("ERROR_CODE");
            stack.Push("True");
            System.Threading.Tasks.Task play = System.Threading.Tasks.Task.Run(locution.Play);
            for (int frame = 0; frame < 300 && !play.IsCompleted; frame++)
            {
                FrameLoop.Step();
                System.Threading.Thread.Sleep(5);
            }

            Assert.True(play.Wait(0));
        }

        /// <summary>
        /// A script run on a machine of TM_YARD's loaded scene (injected as the exercise's smart objects inject theirs), its
        /// queued work done by the scene's frames: a gif called with its arguments in the documented order shows at its
        /// place and size with its frame rate; two external cameras asked in a row leave the camera at the second one.
        /// </summary>
        [Fact]
        public void ScriptsGifShowsAtItsPlaceAndItsLastExternalCameraIsTheOneShown()
        {
            string path = System.IO.Path.Combine(Player.Program.FindDataPath(), "StreamingAssets", "TrainingManager", "TM_YARD", "TM_YARD.tm");
            Zenject.DiContainer scene = PlayerWorld.LoadExercise(path);
            VirtualMachine vm = new VirtualMachine();
            vm.Init();
            vm.Inject(scene);
            Machines.Add(vm);
            TellaDor.Services.IAWSCameraService cameras = scene.Resolve<TellaDor.Services.IAWSCameraService>();
            TellaDor.Services.PivotHandler pivots = scene.Resolve<TellaDor.Services.PivotHandler>();
            var external = TellaDor.Services.AWSCamera.PIVOT_TYPE.EXTERNAL;

            vm.RunUnthreaded(new Compiler().Compile("HelpScreens.PlayGif(10, 20, 300, 200, \"intro\", 12, 3)\n" +
                                                    "TMCamera.SetExternal(1)\nTMCamera.SetExternal(0)"));
            FrameLoop.Run(2);

            GifPlayer gif = Object.FindObjectOfType<GifPlayer>();
            RectTransform place = gif.GetComponent<RectTransform>();
            Assert.Equal(new Vector2(10f, 20f), place.anchoredPosition);
            Assert.Equal(new Vector2(300f, 200f), place.sizeDelta);
            Assert.Equal(12f, gif.Fps);
            Assert.Equal(pivots.GetPivotInPosition(0, TellaDor.Services.PIVOT_SOURCE.LOCAL, external).gameObject, cameras.CurrentPivot);
        }

        [Fact]
        public void UnknownClassMethodIsASyntaxError()
        {
            Assert.False(ParseReporter.Report("Operations.NoSuchMethod(1)").CodeReport.Success);
        }
    }
}
