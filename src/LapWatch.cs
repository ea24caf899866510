/*
 * Records split times in milliseconds from a Stopwatch as an ordered list of laps. Start must run
 * first, because laps only read ElapsedMilliseconds. Each Lap stores the running total and its
 * difference from the previous lap, and Stop adds a lap named "Final" before halting. Report,
 * GetTotalTimeInMs and the name indexer rely on LastLap or First, which throw on an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

public class LapWatch : IEnumerable<LapWatch.LapInfo>
{
    public struct LapInfo
    {
        public string name;
        public long lapTime;
        public long totalTime;
    }

    private readonly Stopwatch stopWatch;
    private readonly List<LapInfo> laps;

    public int Count {
        get { return laps.Count; }
    }

    public LapWatch()
    {
        stopWatch = new Stopwatch();
        laps = new List<LapInfo>();
    }

    public LapInfo this[int index]
    {
        get
        {
            return laps[index];
        }
    }

    public LapInfo this[string name]
    {
        get
        {
            // This returns the earliest lap with that name. The unnamed Lap overload stores the
            // empty string, so several laps can share a name.
            return laps.First(lap => lap.name == name);
        }
    }

    public void Start()
    {
        stopWatch.Start();
    }

    public void Lap()
    {
        Lap(string.Empty);
    }

    public void Lap(string name)
    {
        long totalTime = stopWatch.ElapsedMilliseconds;
        // For example, laps taken at 100 ms and 250 ms store lap times of 100 and 150.
        long lapTime = (Count == 0 ? totalTime : totalTime - LastLap().totalTime);

        LapInfo lap = new LapInfo()
        {
            name = name,
            lapTime = lapTime,
            totalTime = totalTime,
        };

        laps.Add(lap);
    }

    public void Stop()
    {
        // The final lap is taken while the watch is still running, so it captures all elapsed
        // time.
        Lap("Final");
        stopWatch.Stop();
    }

    public string Report()
    {
        string output = string.Empty;
        long totalTime = LastLap().totalTime;

        for (int i = 0; i < laps.Count; i++)
        {
            LapInfo lap = laps[i];

            // Each lap's share of the last lap's total; with laps of 100 and 150 out of 250, this
            // gives 40% and 60%.
            float percentOverTotalTime = ((float)lap.lapTime / (float)totalTime);
            string text = string.Format("Position: {0} | Name: {1} | Lap Time: {2} ({3:P2}) | Total Time: {4}\n", i, lap.name, lap.lapTime, percentOverTotalTime, lap.totalTime);

            output += text;
        }

        return output;
    }

    public long GetTotalTimeInMs()
    {
        return LastLap().totalTime;
    }

    private LapInfo LastLap()
    {
        return laps.Last();
    }

    public IEnumerator<LapInfo> GetEnumerator()
    {
        return laps.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
