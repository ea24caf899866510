using System.Collections.Generic;
using TellaDor.Services.Infraction;
using TrainingManager;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Tracks points for one exercise. Both MaxPoints and CurrentPoints start at the exercise's
    /// TotalLicensePoints, and each infraction ID is mapped to a point cost. The constructor
    /// subscribes to every infraction event, each event deducts the mapped cost, and
    /// FinalizeInScene unsubscribes and drops the map, so it must be called once the exercise ends.
    /// </summary>
    public class InfractionDriverTarget
    {
        private Dictionary<InfractionId, int> infractionToPoints = new Dictionary<InfractionId, int>();

        /// <summary>
        /// Floor for CurrentPoints. Example: with 10 points and an infraction costing 120, the
        /// result would be -110, so it is clamped to -99.
        /// </summary>
        private int minPoints = -99;

        private IInfractionService _infractionService;

        public int MaxPoints { get; }

        public int CurrentPoints { get; private set; }

        public InfractionDriverTarget(IExerciseConfiguration exerciseConfiguration, IInfractionService infractionService)
        {
            _infractionService = infractionService;

            MaxPoints = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.TotalLicensePoints;
            CurrentPoints = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.TotalLicensePoints;

            if (HasInfractions(exerciseConfiguration.ExerciseTemplate))
            {
                LoadInfractions(exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Infractions);
            }

            infractionService.SubscribeAnyInfraction(OnInfraction);
        }

        private bool HasInfractions(IExerciseTemplate exercise)
        {
            return exercise.TrainingManagerExercise.Infractions.IsNotNull();
        }

        private void LoadInfractions(List<TMInfraction> infractions)
        {
            foreach (var infraction in infractions)
            {
                // Ids are parsed as integers, so a non-numeric Id throws FormatException. A
                // repeated Id throws ArgumentException from Dictionary.Add.
                infractionToPoints.Add((InfractionId)int.Parse(infraction.Id), infraction.Points);
            }
        }

        private void OnInfraction(InfractionEventData infractionData)
        {
            // Infractions with no configured cost leave the points unchanged. Example: starting
            // from 12, a mapped infraction costing 4 leaves 8.
            if (infractionToPoints.ContainsKey(infractionData.Id))
            {
                CurrentPoints -= infractionToPoints[infractionData.Id];
            }

            // The clamp runs after every event, whether or not it was mapped.
            if (CurrentPoints < minPoints)
            {
                CurrentPoints = minPoints;
            }
        }

        public void FinalizeInScene()
        {
            // Unsubscribing first stops further deductions before the map is cleared and set to
            // null.
            _infractionService.UnSubscribeAnyInfraction(OnInfraction);
            infractionToPoints.Clear();
            infractionToPoints = null;
        }
    }
}
