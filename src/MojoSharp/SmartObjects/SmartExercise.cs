using MojoSharp.SmartObjects.Attributes;
using UnityEngine;
using Zenject;

#if UNITY_EDITOR
using MojoSharp.Compilator;
using MojoSharp.Editor.Utils;
using TellaDor.Services;
using VehicleDynamics.InteriorComponents;
#endif
namespace MojoSharp.SmartObjects
{
    public class SmartExercise : SmartObject
    {
        public bool ExerciseUpdateExecute
        {
            set;
            get;
        }

        [SmartMethod("Method Executed On Trigger Enter")]
        public void OnStart()
        {
            Execute("OnStart");
            ExerciseUpdateExecute = true;
        }

        public void InitializeInScene()
        {
            OnStart();
        }

        [SmartMethod("Method Executed On Exercise Finished")]
        public void OnFinish()
        {
            Execute("OnFinish");
        }

        [SmartMethod("Method executed every frame")]
        public override void Update()
        {
            if(ExerciseUpdateExecute)
            {
                base.Update();
                Execute("Update");
            }
        }
    }
}
