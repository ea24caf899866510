/*
 * The collected outcome of an exercise: infraction logs, events, goals, TM variables, cargo
 * cycles, a map of statistics strings, and the starting and end points.
 */
using System.Collections.Generic;

namespace TellaDor
{
    public interface IExerciseResult
    {
        List<HistoryLog> Infractions { get; set; }
        List<EventHistory> Events { get; set; }
        List<Goal> Goals { get; set; }
        List<TMVariable> TMVariables { get; set; }
        List<MachineryCargoCycle> CargoCycles { get; set; }
        Dictionary<string, string> Statistics { get; set; }
        int StartingPoints { get; set; }
        int EndPoints { get; set; }
    }
}
