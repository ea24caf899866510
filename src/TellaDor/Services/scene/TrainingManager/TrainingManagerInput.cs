using Zenject;

namespace TellaDor.Services.scene.TrainingManager
{
    /// <summary>
    /// Instructor input for a training manager exercise: the runtime "Continue" action closes the
    /// runtime dialog that is waiting for an answer, when one is open. Acts only once the training
    /// manager scene service is ready.
    /// </summary>
    public class TrainingManagerInput : BasicPIInputProxy
    {
        [InjectOptional]
        private ITrainingManagerSceneService _trainingManagerSceneService;

        [InjectOptional]
        private TMRuntimeDialog _runtimeDialog;

        private System.Action _continueAction;

        protected override void Init()
        {
            _continueAction = () =>
            {
                if (_runtimeDialog != null)
                {
                    _runtimeDialog.Close();
                }
            };
        }

        protected override bool IsReady()
        {
            return _trainingManagerSceneService != null && _trainingManagerSceneService.IsServiceReady;
        }

        protected override void Tick()
        {
            CheckInputAndDo(RewiredActions.Training_Manager_Runtime_Continue, _continueAction);
        }
    }
}
