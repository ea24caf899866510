/*
 * One row of the exercise-goals table. It shows a TMGoal's alias, text and repetition count. The
 * bound item is kept in Value so that cell clicks can log its fields. The row also reports to the
 * list widget which graphics take foreground colours and which objects resize with their columns.
 */
using TellaDor.Configuration;
using TrainingManager.UI;
using System;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TrainingManager.UI
{    
	public class TableRowExerciseGoalComponent : ListViewItem, IResizableItem, IViewData<TMGoal>
	{
        /// <summary>
        /// Set on every SetData call before the null checks, so it can hold null or an item whose
        /// Alias is null.
        /// </summary>
        public TMGoal Value { get; set; }

        TMGoalsComponentController _tmController;

        [SerializeField]
        public Text GoalTitle;

        [SerializeField]
        public Text GoalVariable;

        [SerializeField]
        public InputField GoalRepetitions;

        [SerializeField]
        public Button DeleteButton;        

        /// <summary>
        /// All four graphics must be assigned, including the input field's text component and the
        /// delete button's image, or building this array throws.
        /// </summary>
        public override Graphic[] GraphicsForeground
        {
            get
            {
                return new Graphic[]
                {
                    GoalTitle,
                    GoalVariable,
                    GoalRepetitions.textComponent,
                    DeleteButton.image,
                };
            }
        }

        [Inject]
        void ResolveDependencies(TMGoalsComponentController tmController)
        {
            _tmController = tmController;
        }

        /// <summary>
        /// Sets data.
        /// </summary>
        /// <param name="item">Item.</param>
        public void SetData(TMGoal item)
		{
            Value = item;
            
            
            // A null item or a null Alias blanks the row instead of showing partial data.
            if (item == null)
            {
                ClearItem();
                return;
            }

			if (item.Alias == null) 
			{
                ClearItem();
                return;
            }
            
            GoalVariable.text = item.Alias;
            GoalTitle.text = item.Text;
            // Repetitions is shown with ToString; for example, 3 becomes "3".
            GoalRepetitions.text = item.Repetitions.ToString();
        }


        /// <summary>
        /// Only the three text fields are blanked; the delete button is left as it is.
        /// </summary>
        private void ClearItem()
        {
            GoalTitle.text = string.Empty;
            GoalVariable.text = string.Empty;
            GoalRepetitions.text = string.Empty;
        }

        /// <summary>
        /// Gets the objects to resize.
        /// </summary>
        /// <value>The objects to resize.</value>
        public GameObject[] ObjectsToResize
        {
            get
            {
                // Only the title and variable cells resize; the repetitions field and delete
                // button keep their size.
                return new GameObject[2]
                {
                    GoalTitle.gameObject,
                    GoalVariable.gameObject,
                };
            }
        }

        /// <summary>
        /// Index comes from the ListViewItem base. Cell01 and Cell03 read Value, so they need a
        /// bound non-null item.
        /// </summary>
        public void CellClicked(string cellName)
        {
            Debug.Log(string.Format("clicked row {0}, cell {1}", Index, cellName));

            switch (cellName)
            {
                case "Cell01":
                    Debug.Log("cell value: " + Value.Alias);
                    break;
                // Cell02 has no action beyond the initial log line.
                case "Cell02":
                    break;                
                case "Cell03":
                    Debug.Log("cell value: " + Value.Repetitions.ToString());
                    break;
                default:
                    Debug.Log("cell value: <unknown cell>");
                    break;
            }
        }
    }
}
