using TellaDor.Configuration;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    /// <summary>
    /// List row for a goal; only the description text is part of the item visuals.
    /// </summary>
    public class ListViewGoalComponent : ListViewItem, IViewData<TMGoal>
    {
        /// <summary>
        /// The description.
        /// </summary>
        [SerializeField]
        public Text GoalDescription;

        /// <summary>
        /// Implementation of IGraphicsForeground.
        /// In custom widgets must be implemented if component is MonoBehaviour and ListView.Manager not NativeManager.
        /// If in custom widgets component base class is ListViewItem, property will return this.transform.parent.
        /// If Manager is NativeManager, all work with colors will happen via native API; overriding this property is not necessary.
        /// </summary>
        public override Graphic[] GraphicsForeground
        {
            get
            {
                return new Graphic[]
                {
                    GoalDescription,
                };
            }
        }

        /// <summary>
        /// Clears the item.
        /// </summary>
        private void ClearItem()
        {
            GoalDescription.text = string.Empty;
        }

        /// <summary>
        /// Sets data.
        /// </summary>
        /// <param name="item">Item.</param>
        public void SetData(TMGoal item)
        {
            // Only null input clears the row; a non-null goal leaves the text as it was.
            if (item == null)
            {
                ClearItem();
            }
        }
    }
}
