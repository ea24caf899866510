/*
 * Keeps objectives by id and records a timed Repetitions entry for each change. Declare ignores an
 * id that is already present, so the first goal value wins. Increase and Decrease do nothing for
 * an unknown id. Otherwise each call moves the counter by one and appends the caller's time
 * string, tagged with the matching type code.
 */
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Machine;

namespace MojoSharp.Context
{
    public class ObjectiveSet : IVirtualMachineComponent
    {
        private Dictionary<string, Objective> objectives;
        /// <summary>
        /// Type codes stored in Repetitions.Type, so GoalTimes reads as an ordered history of +1
        /// and -1 steps.
        /// </summary>
        private const int decreaseID = 0;
        private const int increaseID = 1;

        public void Init()
        {
            objectives = new Dictionary<string, Objective>();
        }

        public void Declare(string id, int goalValue)
        {
            if(Contains(id)) return;

            objectives.Add(id, new Objective(id, goalValue));
        }

        public int Count()
        {
            return objectives.Count;
        }

        public Objective GetValue(string id)
        {
            if(!Contains(id))
            {
                return null;
            }
            return objectives[id];
        }

        public List<Objective> GetAllObjectives()
        {
            return objectives.Values.ToList();
        }

        public void Increase(string id, string time)
        {
            if(!Contains(id)) return;

            objectives[id].Increase();
            objectives[id].GoalTimes.Add(new Repetitions(time, increaseID));
        }

        public void Decrease(string id, string time)
        {
            if(!Contains(id)) return;

            objectives[id].Decrease();
            objectives[id].GoalTimes.Add(new Repetitions(time, decreaseID));
        }

        public bool Contains(string id)
        {
            return objectives.ContainsKey(id);
        }

        public void Destroy()
        {
            objectives?.Clear();
            objectives = null;
        }

        public List<string> Log()
        {
            List<string> log = new List<string>();

            // The first log line is the count, then each objective's ToString. Because the key and
            // Name are the same id, a line looks like "laps: laps: 3/4 (75)".
            log.Add(objectives.Count.ToString());
            foreach(string o in objectives.Keys)
            {
                log.Add($"{o}: {objectives[o]}");
            }

            return log;
        }
    }
}
