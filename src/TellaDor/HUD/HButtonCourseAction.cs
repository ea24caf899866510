/*
 * A HUD button that represents one course. ApplyData fills its courseData from a Course object. On
 * select it publishes courseData to the event hub. SendData copies courseData into a new
 * HUDTeachingPlanScreenData and stores it in the global PlayMaker variable gCourseInfo.
 */
using HutongGames.PlayMaker;
using TellaDor;
using TellaDor.Services;
using Zenject;
using UnityEngine;
using TMPro;

namespace TellaDor.HUD
{
    public class HButtonCourseAction : HFsmEventButton
    {
        [SerializeField]
        protected CourseInfo courseData;

        #region public
        protected override void SendData(PlayMakerFSM playMakerFsm)
        {
            // A new instance is created on every send; the previous one is simply replaced in the
            // FSM variable.
            HUDTeachingPlanScreenData teachingPlanData = ScriptableObject.CreateInstance<HUDTeachingPlanScreenData>();
            teachingPlanData.course.ID = courseData.ID;
            teachingPlanData.course.Name = courseData.Name.text;
            teachingPlanData.course.Description = courseData.Description;
            teachingPlanData.course.Exercise = courseData.Exercises;

            // send data through the global FSM variable
            FsmObject fsmObject = FsmVariables.GlobalVariables.GetFsmObject("gCourseInfo");
            // If the global variable does not exist, the data is dropped silently.
            if (ObjectUtil.IsNotNull(fsmObject))
            {
                fsmObject.Value = teachingPlanData;
            }
        }

        public override void ProcessOnSelect()
        {
            eventHUB.Publish<CourseInfo>(courseData);
        }

        public override void ApplyData(object data)
        {
            // The cast throws InvalidCastException for a non-Course object; only null returns
            // early without changes.
            Course courseItem = (Course)data;
            if (courseItem == null) return;

            courseData.Name.text = courseItem.Name;
            courseData.ID = courseItem.ID;
            courseData.Description = courseItem.Description;
            courseData.Exercises = courseItem.Exercise;
        }
        #endregion

        #region private
        protected override void SetValues() { }

        /// <summary>
        /// Hides Object.ToString as a static member, returning the full type name without needing
        /// an instance.
        /// </summary>
        new public static string ToString()
        {
            return typeof(HButtonCourseAction).ToString();
        }
        #endregion
    }
}
