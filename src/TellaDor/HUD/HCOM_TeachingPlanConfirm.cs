/*
 * Fills the teaching plan confirmation panel with the course name, the current exercise's name and
 * description, and optionally a grid of training goals. ShowComponent finds the exercise in the
 * course using the "ExerciseID" context variable. It then either rebuilds the goal rows or hides
 * the goals section, depending on the training manager's ShowGoalsAtStart option.
 * CreateGoalParameters tracks its rows in _goalRows, so each show replaces the previous rows
 * instead of adding to them. ConvertToParameter turns each goal into a title/value pair.
 */
using UnityEngine;
using TellaDor.Services;
using TellaDor.Configuration;
using UnityEngine.UI;
using Zenject;
using System;
using UnityEngine.EventSystems;
using TellaDor.Services.TrainingManager;
using System.Linq;
using System.Collections.Generic;
using TrainingManager;

namespace TellaDor.HUD
{
    public class HCOM_TeachingPlanConfirm : AbstractHComponent
    {
        private IConfiguration _configuration;
        private IContextService _contextService;
        private ITrainingManagerGlobalService _trainingManagerGlobalService;

        private ParamDB _paramDB;

        /// <summary>
        /// Rows created by the last CreateGoalParameters call, kept so that the next call can
        /// destroy them.
        /// </summary>
        private readonly List<GameObject> _goalRows = new List<GameObject>();

        [Inject]
        void PostInject(IConfiguration configuration,
            IContextService contextService,
            ITrainingManagerGlobalService trainingManagerGlobalService)
        {
            _configuration = configuration;
            _contextService = contextService;
            _trainingManagerGlobalService = trainingManagerGlobalService;
        }

        protected HDES_TeachingPlanConfirm _teachingPlanDescriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _teachingPlanDescriptor = descriptor as HDES_TeachingPlanConfirm;

        }

        public override void ShowComponent(object screenData)
        {
            // A direct cast: data of another type throws, while null passes the cast and skips the
            // text fields below.
            HUDTeachingPlanScreenData screenDataTeaching = (HUDTeachingPlanScreenData)screenData;

            if (ObjectUtil.IsNotNull(screenDataTeaching))
            {
                _teachingPlanDescriptor.courseText.text = screenDataTeaching.course.Name;
                // The exercise is chosen by matching its ID against the "ExerciseID" context
                // variable, and the name and the description each repeat this lookup.
                _teachingPlanDescriptor.exerciseText.text = screenDataTeaching.course.Exercise.ToList().Find(x => x.ID.Equals(_contextService.GetVariableValue<string>("ExerciseID"))).Name;
                _teachingPlanDescriptor.descriptionText.text = screenDataTeaching.course.Exercise.ToList().Find(x => x.ID.Equals(_contextService.GetVariableValue<string>("ExerciseID"))).Description;
            }



            if (_trainingManagerGlobalService.GetOptions().ShowGoalsAtStart)
            {
                CreateGoalParameters();
            }
            else
            {
                _teachingPlanDescriptor.goalsInfo.SetActive(false);
            }
            EventSystem.current.SetSelectedGameObject(firtSelectedObject);
        }


        private void CreateGoalParameters()
        {
            // Unity's Destroy takes effect at the end of the frame. The null check skips rows
            // already destroyed elsewhere, since those compare equal to null.
            foreach (GameObject row in _goalRows)
            {
                if (row != null)
                {
                    Destroy(row);
                }
            }
            _goalRows.Clear();

            // Returns with an empty grid when goals are switched off or there are no objectives.
            if (!_trainingManagerGlobalService.GetOptions().ShowGoalsAtStart || _trainingManagerGlobalService.GetObjectives().Count == 0)
            {
                return;
            }


            Param[] goals = ConvertToParameter(_trainingManagerGlobalService.GetObjectives().ToArray());

            GameObject resourceGameObject = Resources.Load<GameObject>("XMLParamsInfoButton");

            foreach (var param in goals)
            {
                GameObject instanciatedParam = HUDTools.AddChild(_teachingPlanDescriptor.gridGoals.gameObject, resourceGameObject);
                _goalRows.Add(instanciatedParam);

                HDES_InfoParam hDES_InfoParam = instanciatedParam.GetComponent<HDES_InfoParam>();

                if (hDES_InfoParam != null)
                {
                    // The goal alias is localized to form the title, while the repetition count is
                    // shown as is.
                    hDES_InfoParam.m_Title.text = Localization.Get(param.key);
                    if (ObjectUtil.IsNotNull(param.value))
                    {
                        hDES_InfoParam.SetParamValue(param.value);
                    }
                }
            }
        }

        /// <summary>
        /// Maps each goal to a Param made of its alias and its repetition count as text. For
        /// example, a goal with 3 repetitions yields the value "3". The output has the same length
        /// and order as the input.
        /// </summary>
        private Param[] ConvertToParameter(TMGoal[] tMGoal)
        {
            Param[] converted = new Param[tMGoal.Length];
            for (int i = 0; i < tMGoal.Length; i++)
            {
                converted[i] = new Param(tMGoal[i].Alias, tMGoal[i].Repetitions.ToString());
            }
            return converted;
        }

        /// <summary>
        /// The initial UI selection: the accept selectable first, then the cancel selectable, then
        /// this component's own GameObject.
        /// </summary>
        public GameObject firtSelectedObject
        {
            get
            {
                if (_teachingPlanDescriptor.acceptSelectable != null)
                {
                    return _teachingPlanDescriptor.acceptSelectable.gameObject.gameObject;
                }
                else if (_teachingPlanDescriptor.cancelSelectable != null)
                {
                    return _teachingPlanDescriptor.cancelSelectable.gameObject;
                }
                else
                {
                    return gameObject;
                }
            }
        }
    }
}
