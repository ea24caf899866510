/*
 * Models a counter objective: a name, a target, and a current value that starts at zero. It also
 * keeps a list of Repetitions records that callers append to when the counter changes. The counter
 * has no bounds in either direction, and Accomplished is true once the current value reaches the
 * target.
 */
using System;
using System.Collections.Generic;

namespace MojoSharp.Context
{
    public class Objective
    {
        public string Name { get; }
        public int GoalValue { get; private set; }
        public int CurrentValue { get; private set; }

        public List<Repetitions> GoalTimes { get; private set; }

        public Objective(string name, int goalValue)
        {
            Name = name;
            CurrentValue = 0;
            GoalValue = goalValue;
            GoalTimes = new List<Repetitions>();
        }

        public void Increase()
        {
            CurrentValue++;
        }

        public void Decrease()
        {
            CurrentValue--;
        }

        public bool Accomplished()
        {
            return CurrentValue >= GoalValue;
        }

        public float AccomplishPercentage()
        {
            // Example: a current value of 3 and a goal of 4 gives 75. A goal of 0 makes the float
            // division yield infinity or NaN rather than throw.
            return (float)CurrentValue / GoalValue * 100;
        }

        public override string ToString()
        {
            return $"{Name}: {CurrentValue}/{GoalValue} ({AccomplishPercentage()})";
        }
    }

    public class Repetitions
    {
        public string Time { get; set;}
        public int Type { get; set; }

        public Repetitions(string time, int type)
        {
            Time = time;
            Type = type;
        }
    }
}
