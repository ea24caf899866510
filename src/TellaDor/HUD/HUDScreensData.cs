/*
 * ScriptableObject containers that carry data for HUD screens: a teaching plan course, info screen
 * layout and results, exercise info, statistics and confirmation parameters.
 */
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
    public class HUDTeachingPlanScreenData : ScriptableObject
    {
        public Course course;

        /// <summary>
        /// course starts as a new Course, so a fresh instance has one before anything assigns it.
        /// </summary>
        public HUDTeachingPlanScreenData()
        {
            course = new Course();
        }
    }

    public class HUDInfoScreenData : ScriptableObject
    {
        public bool background;
        public Vector3 position;
        public HUDExcerciseStatisticsScreenData statsScreenData;
        public ExerciseResult exerciseResults;
    }

    public class HUDExerciseInfoScreenData : ScriptableObject
    {
        public ExerciseInfoResponse ExerciseInfoResponse;
    }

    public class HUDExcerciseStatisticsScreenData : ScriptableObject
    {
        public Dictionary<string, string> Stats;
    }

    public class HUDExerciseConfirmScreenData : ScriptableObject
    {
        public Dictionary<string, string> Params;
        public IExerciseConfiguration ExerciseConfiguration;
    }
}
