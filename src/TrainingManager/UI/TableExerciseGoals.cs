/*
 * List view that binds TMGoal items to TableRowExerciseGoalComponent rows, keeping the base
 * behaviour unchanged.
 */
using TellaDor.Configuration;
using UIWidgets;

namespace TrainingManager.UI
{
    public class TableExerciseGoals : ListViewCustom<TableRowExerciseGoalComponent, TMGoal>
    {
    }
}
