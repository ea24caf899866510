/*
 * Holds driver targets, such as a range for a pedal or gauge, in a dictionary keyed by TargetKey
 * and raises OnTargetChange whenever one is set. When the exercise has a training-manager
 * exercise, it also builds an InfractionDriverTarget whose points it exposes. In both cases
 * initialization ends with the service marked ready and OnServiceReady raised.
 */
using TellaDor.Services.Infraction;
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services
{
    public interface ITargetValue
    {
    }

    public class RangeTargetValue : ITargetValue
    {
        private float _minValue;
        private float _maxValue;

        public RangeTargetValue(float minValue, float maxValue)
        {
            _minValue = minValue;
            _maxValue = maxValue;
        }

        public float MinValue => _minValue;
        public float MaxValue => _maxValue;
    }
    public class DriverTargetService : IDriverTargetService
    {
        [Inject] private IInfractionService infractionService;

        private InfractionDriverTarget _infractionDriveTarget;

        public string ServiceName => GetType().ToString();

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;
        public event IDriverTargetService.TargetChange OnTargetChange;

        public bool IsServiceReady { get; private set; }

        public int MaxPoints => _infractionDriveTarget.MaxPoints;

        public int CurrentPoints => _infractionDriveTarget.CurrentPoints;

        /// <summary>
        /// Starts empty and holds at most one value per key; a later SetTarget replaces the earlier
        /// one.
        /// </summary>
        private Dictionary<TargetKey, ITargetValue> _targetDictionary = new Dictionary<TargetKey, ITargetValue>();

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {

            // Without a training-manager exercise no InfractionDriverTarget is built, so
            // FinalizeInScene's null-conditional call does nothing.
            if (exerciseConfiguration.TrainingManagerExercise == null)
            {
                Initialized();
                return;
            }

            _infractionDriveTarget = new InfractionDriverTarget(exerciseConfiguration, infractionService);

            Initialized();
        }

        private void Initialized()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }


        public void FinalizeInScene()
        {
            _infractionDriveTarget?.FinalizeInScene();
        }

        public void OnExerciseEndInScene()
        {
        }


        /// <summary>
        /// Returns null for a key that has never been set.
        /// </summary>
        public ITargetValue GetTarget(TargetKey targetType)
        {
            if (!_targetDictionary.TryGetValue(targetType, out var target))
            {
                return null;
            }

            return target;
        }

        /// <summary>
        /// Either adds or overwrites, so setting the same key twice leaves only the second value.
        /// Example: SetTarget(Brake, range 0–0.3) and then SetTarget(Brake, range 0–0.5) leaves
        /// 0–0.5.
        /// </summary>
        public void SetTarget(TargetKey targetType, ITargetValue targetValue)
        {
            if (_targetDictionary.ContainsKey(targetType))
            {
                _targetDictionary[targetType] = targetValue;
            }
            else
            {
                _targetDictionary.Add(targetType, targetValue);
            }

            // Raised on every call, even when the new value is the same object as the old one.
            OnTargetChange?.Invoke(targetType, targetValue);
        }

        public enum TargetKey
        {
            Accelerator,
            Clutch,
            Brake,
            Speedometer,
            Tachometer
        }
    }
}
