/*
 * Component that holds a ListViewGoals reference so other code can reach it.
 */
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{
    public class GoalsDialog : MonoBehaviour
    {
        public ListViewGoals ListViewGoals;
    }
}
