namespace TellaDor.Services
{
    /// <summary>
    /// Values of <see cref="ExerciseInfoResponse.ExerciseType"/> (the EXERCISE_TYPE element).
    /// </summary>
    public static class ExerciseType
    {
        /// <summary>
        /// The exercise belongs to a teaching plan.
        /// </summary>
        public const string TEACHING_PLAN = "TEACHING_PLAN";
    }

    /// <summary>
    /// Values of <see cref="ExerciseInfoResponse.ScheduledExercise"/> (the SCHEDULED_EXERCISE
    /// element).
    /// </summary>
    public static class ExerciseScheduleStatus
    {
        /// <summary>
        /// The exercise was scheduled with its parameters, so they are not asked again.
        /// </summary>
        public const string IS_EXERCISE_SCHEDULED = "IS_EXERCISE_SCHEDULED";
    }
}
