using System.IO;
using System.Linq;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    public class TrainingManagerTests
    {
        private const string Exercise = "TM_YARD";

        /// <summary>
        /// data/StreamingAssets/TrainingManager/TM_YARD/TM_YARD.tm: the exercise's folder, as the simulator's scripts,
        /// videos and audio paths expect it, with its locutions/ and Scripts/ beside the .tm file.
        /// </summary>
        private static string ExercisePath()
        {
            return Path.Combine(Player.Program.FindDataPath(), "StreamingAssets", "TrainingManager", Exercise, Exercise + ".tm");
        }

        /// <summary>
        /// The global container as the program builds it (the player's ProjectContext with its installers).
        /// </summary>
        private static DiContainer StartGlobal()
        {
            FrameLoop.Reset();
            Player.Program.Start(Player.Program.FindDataPath());
            Player.Program.Run(2);
            return ProjectContext.Instance.Container;
        }

        [Fact]
        public void TmExerciseLoadsWithItsGoalsScriptsOptionsAndTexts()
        {
            DiContainer container = StartGlobal();
            ITrainingManagerGlobalService tm = container.Resolve<ITrainingManagerGlobalService>();

            IExerciseTemplate template = tm.LoadExercise(ExercisePath());

            Assert.Equal("TM_YARD", template.Id);
            Assert.Equal("Testland", template.Parameters.Single(p => p.key == "SCENARIO").value);
            TmExercise exercise = template.TrainingManagerExercise;
            Assert.Equal("3.1", exercise.Version);
            Assert.Equal(new[] { "goal_laps:2", "goal_park:1" }, tm.GetObjectives().Select(g => g.Alias + ":" + g.Repetitions));
            TMScript script = Assert.Single(exercise.RuntimeScripts);
            Assert.Equal(new[] { "OnStart", "yard_start" }, new[] { script.MethodName, script.FileName });
            Assert.False(tm.GetOptions().ShowGoalsAtStart);
            Assert.False(tm.GetOptions().ShowInfractionPopups);
            Assert.True(tm.GetDisplayObjectives());
            Assert.Same(template, container.Resolve<IContextService>().CurrentExerciseConfiguration.ExerciseTemplate);
            Assert.Equal("Park in bay 3", container.Resolve<ILocalizationService>().GetFromExercise("goal_park"));
        }
    }
}
