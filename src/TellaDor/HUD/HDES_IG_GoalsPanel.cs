/*
 * Goals-panel references plus UIGoal, a serializable row whose methods show or hide its root, set
 * its name and render its progress.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_IG_GoalsPanel : AbstractHComponentDescriptor
    {
        public const int MaxObjectives = 10;

        public GameObject panel;

        public GridLayoutGroup goalsBody;

        public List<UIGoal> goals = new List<UIGoal>();

    }

    [System.Serializable]
    public class UIGoal
    {
        public GameObject root;
        public Text goalName;
        public Text goalValue;
        public Image check;

        public void SetActive(bool set)
        {
            root.SetActive(set);
        }

        public void SetGoalName(string name)
        {
            goalName.text = name;
        }

        public void SetGoalValue(int currentValue, int goal)
        {
            // Each number pads to at least two digits: 3 of 10 becomes "03/10", while 120 stays
            // "120".
            goalValue.text = string.Format("{0:00}/{1:00}", currentValue, goal);
            // The check appears once progress reaches the goal, so 10/10 and 12/10 both show it
            // and 9/10 hides it.
            check.gameObject.SetActive(currentValue >= goal);
        }

    }
}
