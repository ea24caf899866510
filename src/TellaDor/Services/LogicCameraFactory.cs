/*
 * Builds logic camera instances from a prefab template, giving each its own child dependency
 * container that holds the camera setting, the VR flag and a CamParams object derived from an
 * exercise.
 */
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using Zenject;
using TellaDor.Services.VR;

namespace TellaDor.Services
{
	public class LogicCameraFactory : IFactory<LogicCameraSetting, CamParams, ILogicCamera>
	{

		readonly DiContainer _container;

		readonly GameObject _logicCameraTemplate;
        readonly IGlobalVRService _vrService;

		public LogicCameraFactory(DiContainer container, GameObject logicCameraTemplate, IGlobalVRService vrService)
		{
			_container = container;
			_logicCameraTemplate = logicCameraTemplate;
            _vrService = vrService;
		}

		public ILogicCamera Create(LogicCameraSetting param, CamParams camParams)
		{
			// A child container per camera keeps these bindings local, so two cameras with
			// different settings don't clash.
			DiContainer newContainer = _container.CreateSubContainer();
            if (param != null) {
               newContainer.BindInstance(param);
            }
            // The bare bool is bound by type, so anything in the prefab that injects a bool
            // receives the VR flag.
            newContainer.BindInstance(_vrService.IsVR());
            newContainer.BindInstance(camParams).WithId("CamParams");
                


			GameObject obj = newContainer.InstantiatePrefab(_logicCameraTemplate);
			// FSM actions are injected after instantiation; the template must carry an
			// FsmInjector, or GetComponent returns null and this call throws.
			obj.GetComponent<FsmInjector>().InjectFsmActions();

			// assign a name to the instance for debugging purposes
            obj.name = "LogicCamera [" + (param != null ? param.Id.Trim() : _logicCameraTemplate.name) + "]";

            var logicCamera = obj.GetComponent<ILogicCamera>();

            return logicCamera;
        }

    }

    public class CamParams
    {
        public bool userBehavior = false;

        public CamParams()
        {

        }

        public CamParams(IExerciseConfiguration exercise)
        {
            // userBehavior is true when any template parameter has the key BREATHALYZER_LEVEL.
            userBehavior = exercise.ExerciseTemplate.Parameters.ToList().Any(x => x.key.Equals("BREATHALYZER_LEVEL"));
        }

    }
}
