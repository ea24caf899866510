/*
 * Turns successive elapsed-time readings into short and long states and one-call pulses. Each
 * SetSignalTime call clears every flag first, so a pulse flag stays true only until the next
 * reading, and its event fires when the flag is set. Readings below 0.01 count as zero and reset
 * the long-time accumulator.
 */
using System;

public class SignalTime
{
    private float lastSignalTime = 0;
    private float signalTime = 0;

    public bool IsShortTime { get; private set; }
    public bool IsShortTimePulse { get; private set; }

    public bool IsLongTime { get; private set; }
    public bool IsLongTimePulse { get; private set; }

    private float longTime;

    private const float ZERO = 0.01f;
    private float longTimeAccumulator;

    public event Action OnShortTimePulse;
    public event Action OnLongTimePulse;

    public SignalTime() : this(1)
    {
    }

    public SignalTime(float longTime)
    {
        IsShortTimePulse = false;
        IsLongTimePulse = false;
        this.longTime = longTime;
        longTimeAccumulator = 0;
    }

    public void SetLongTime(float newLongTime)
    {
        longTime = newLongTime;
    }

    public void SetSignalTime(double newSignalTime)
    {
        IsShortTime = false;
        IsShortTimePulse = false;
        IsLongTime = false;
        IsLongTimePulse = false;

        lastSignalTime = signalTime;
        signalTime = Convert.ToSingle(newSignalTime);

        if (signalTime < ZERO)
        {
            longTimeAccumulator = 0;
        }

        // With longTime 1, readings of 0.4 then 0 give a short pulse, while 1.5 then 0 give none.
        if (signalTime < ZERO && lastSignalTime > ZERO && lastSignalTime < longTime)
        {
            IsShortTimePulse = true;
            OnShortTimePulse?.Invoke();
        }

        if (signalTime > ZERO)
        {
            IsShortTime = signalTime < longTime;
            IsLongTime = signalTime >= longTime;

            var delta = signalTime - lastSignalTime;
            longTimeAccumulator += delta;

            // Readings of 0.5 then 1.05 add 0.5 and 0.55 and pass 1, so a pulse fires and the sum
            // restarts.
            if (longTimeAccumulator > longTime)
            {
                IsLongTimePulse = true;
                longTimeAccumulator = 0;
                OnLongTimePulse?.Invoke();
            }
        }
    }
}
