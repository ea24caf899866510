/*
 * Times a block with a Stopwatch from construction to Dispose, then logs the total and per-test
 * milliseconds.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class CustomTimer : IDisposable
{
    string timerName;
    int numTest;
    Stopwatch watch;

    // Use like:
    // using (new CustomTimer("test_timer", 1000))
    // {
    //     //...
    // }
    public CustomTimer(string timerName, int numTest)
    {
        this.timerName = timerName;
        // Zero or negative counts become 1, so the per-test division never divides by zero.
        this.numTest = numTest > 0 ? numTest : 1;
        watch = Stopwatch.StartNew();
    }

    public void Dispose()
    {
        watch.Stop();
        // ElapsedMilliseconds counts whole milliseconds; for example, 1500 ms over 1000 tests logs
        // 1.500000 ms per test.
        float ms = watch.ElapsedMilliseconds;
        Debug.Log(string.Format("{0} finished: {1:0.00} ms total, {2:0.000000} ms per test for {3} tests", timerName, ms, ms / numTest, numTest));
    }
}
