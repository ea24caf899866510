/*
 * ScriptableObject that carries the outcome of an exercise: infractions, events, goals, TM
 * variables, cargo cycles, goal counts, statistics and start and end points, all exposed as
 * settable properties.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

namespace TellaDor
{
    public class ExerciseResult : ScriptableObject, IExerciseResult
    {
        /// <summary>
        /// No list or dictionary is created here, so each collection stays null until something
        /// assigns it.
        /// </summary>
        List<HistoryLog> _Infractions;
        List<EventHistory> _Events;
        Dictionary<string, string> _Statistics;

        public List<HistoryLog> Infractions { get => _Infractions; set => _Infractions = value; }
        public List<EventHistory> Events { get => _Events; set => _Events = value; }
        public List<Goal> Goals { get; set; }
        public List<TMVariable> TMVariables { get; set; }
        public List<MachineryCargoCycle> CargoCycles { get; set; }
        public int RepetitionsOfGoals { get; set; }
        public int RequiredGoals { get; set; }
        public Dictionary<string, string> Statistics { get => _Statistics; set => _Statistics = value; }
        public int StartingPoints { get; set; }
        public int EndPoints { get; set; }
    }
}
