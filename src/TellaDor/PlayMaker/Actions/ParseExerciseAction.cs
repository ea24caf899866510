using System.IO;
using HutongGames.PlayMaker;
using TellaDor.Services;
using Zenject;

namespace TellaDor.PlayMaker.Actions
{
    [ActionCategory("SMK Training Manager")]
    [Tooltip("Load TM Exercise")]
    public class ParseExerciseAction : FsmStateAction
    {
        [Inject]
        private IContextService _contextService;

        [Inject]
        private Configuration.IConfiguration _configuration;

        public FsmEvent SuccessEvent;
        public FsmObject ScreenData;

        public override void OnEnter()
        {
            // Null if the folder is missing or has no .tm file; the path found is not used
            // afterwards.
            string[] files = Directory.Exists("TrainingManager") ? Directory.GetFiles("TrainingManager", "*.tm") : new string[0];
            string file = files.Length > 0 ? files[0] : null;

            ExerciseTemplate exerciseTemplate = _configuration.ExerciseTemplatesDB["TM_TestExercise"];
            ExerciseConfiguration exerciseInitParameters = new ExerciseConfiguration(exerciseTemplate);

            _contextService.CurrentExerciseConfiguration = exerciseInitParameters;

            //register keys and original values so we can check which are modified in runtime
            foreach (TellaDor.Configuration.Param param in exerciseTemplate.Parameters)
            {
                // Dictionary-style Add throws on a key that is already present, for example if
                // this state is entered twice without clearing the original parameters.
                _contextService.OriginalExerciseParameteres.Add(param.key, param.value);
            }

            Fsm.Event(SuccessEvent);
        }
    }
}
