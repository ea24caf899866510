using System;
using UnityEngine;

/// <summary>
/// Debounces a boolean. A filtered high or low pulse fires only after the raw level has held for
/// timeToHigh or timeToLow seconds, and filtered highs and lows alternate.
/// </summary>
public class FilteredSignalEdge
{

    private readonly float timeToHigh;
    private readonly float timeToLow;

    private bool rawSignal;

    private bool filteredSignal;

    private bool highPulse;
    private bool lowPulse;
    
    private bool lastRawSignal;

    private float highTimeStamp;
    private float lowTimeStamp;

    private float startTimeStamp;
    private float finishTimeStamp;

    private readonly Func<bool> GetRawSignal;

    public event Action OnHigh;
    public event Action OnLow;

    public bool RawSignal
    {
        get
        {
            return rawSignal;
        }
    }

    public bool FilteredSignal
    {
        get
        {
            return filteredSignal;
        }
    }

    public bool HighPulse
    {
        get
        {
            return highPulse;
        }
    }

    public bool LowPulse
    {
        get
        {
            return lowPulse;
        }
    }

    /// <summary>
    /// Contructor of the FilteredSignalEdge class
    /// </summary>
    /// <param name="GetRawSignal">Funtion needed to get the external signal, for example: `IsDown` from KeyMap</param>
    /// <param name="timeToHigh">The time in between the high signal and a high pulse is raised, in seconds.
    /// If you want the pulse to ocurr just a moment after then pressing the button, set this to some low value (0.1f)
    /// If you want the pulse to ocurr after a long pressing of the button, use a high value</param>
    /// <param name="timeToLow">The time in between the low signal and a low pulse is raised, in seconds.</param>
    public FilteredSignalEdge(Func<bool> GetRawSignal, float timeToHigh, float timeToLow)
    {
        this.GetRawSignal = GetRawSignal;
        this.timeToHigh = timeToHigh;
        this.timeToLow = timeToLow;

        // Infinity marks that no edge is pending, because Time.time minus infinity is never above
        // the delay.
        highTimeStamp = float.PositiveInfinity;
        lowTimeStamp = float.PositiveInfinity;
    }

    /// <summary>
    /// This constructor has no delegate, so only Update(bool) may be called.
    /// </summary>
    public FilteredSignalEdge(float timeToHigh, float timeToLow) : this(null, timeToHigh, timeToLow)
    { }

    /// <summary>
    /// Updates the FilteredSignalEdge class, in asymmetric time filtering
    /// It changes the state of HighPulse, LowPulse and FilteredSignal, based
    /// on the raw signal and the filter setted up
    ///  
    /// If you need this, you have a signal, that you have to filter. You can't filter in any other way that doesn't
    /// corrupt the signal. You can't, for instance, mantain the value (low or high) and wait to see what happens. If you do that,
    /// there will be no pulse, since there is no edge. So what you need to do is mantain a high signal, and work on pulses. This pulses
    /// will correspond to edges of your filtered signal.
    /// </summary>
    /// <param name="externalRawSignal">The value of the external raw signal</param>
    public void Update(bool externalRawSignal)
    {
        //This cleans the pulses
        if (highPulse)
        {
            // Pulses last exactly one Update call and are cleared at the start of the next.
            // Resetting the stamp stops the same edge from firing again.
            highPulse = false;
            highTimeStamp = float.PositiveInfinity;
        }
        if (lowPulse)
        {
            lowPulse = false;
            lowTimeStamp = float.PositiveInfinity;
        }

        //Get the Raw high and low (not filtered), just seeing the signal changes
        if (IsHighRaw())
        {
            // An opposite raw edge cancels the pending one, so a press shorter than timeToHigh
            // produces no pulse.
            lowTimeStamp = float.PositiveInfinity;
            highTimeStamp = Time.time;
        }
        if (IsLowRaw())
        {
            highTimeStamp = float.PositiveInfinity;
            lowTimeStamp = Time.time;
        }

        //Get instants (pulses) of high and low (filtered, with time condition)
        if (IsHighFiltered())
        {
            highPulse = true;
            startTimeStamp = Time.time;
            filteredSignal = true;

            // Handlers run inside Update, after FilteredSignal has already changed.
            if(OnHigh != null)
            {
                OnHigh();
            }
        }
        if (IsLowFiltered())
        {
            lowPulse = true;
            finishTimeStamp = Time.time;
            filteredSignal = false;

            if (OnLow != null)
            {
                OnLow();
            }
        }

        // The new input is only stored here, so edges are detected one call late: input at call k
        // is seen as an edge at call k+1.
        lastRawSignal = rawSignal;
        rawSignal = externalRawSignal;
    }

    public void Update()
    {
        // GetRawSignal must be set, and the two-argument constructor leaves it null.
        Update(GetRawSignal());
    }

    private bool IsHighRaw()
    {
        // This conditions means there was a rising edge (raw signal)
        return !lastRawSignal && rawSignal;
    }

    private bool IsLowRaw()
    {
        //This conditions means there was a falling edge (raw signal)
        return lastRawSignal && !rawSignal;
    }

    /// <summary>
    /// The comparison is strictly greater, so a pulse comes at the earliest on the call after the
    /// edge. With timeToHigh 0.1 and an edge seen at 1.0 s, it fires on the first call after 1.1 s.
    /// </summary>
    private bool IsHighFiltered()
    {
        //This conditions mean (1) The raw signal has been mantained for high enough time and
        //(2) The low pulse is not happening right now, because this is asymmetric filtering
        return (Time.time - highTimeStamp) > timeToHigh && finishTimeStamp >= startTimeStamp;
    }

    private bool IsLowFiltered()
    {
        //This conditions mean (1) The raw signal has been mantained for low enough time and
        //(2) The high pulse is not happening right now, because this is asymmetric filtering
        return (Time.time - lowTimeStamp) > timeToLow && startTimeStamp >= finishTimeStamp;
    }

    public void Reset()
    {
        highTimeStamp = float.PositiveInfinity;
        lowTimeStamp = float.PositiveInfinity;

        // Equal zero stamps let the next filtered edge be either a high or a low.
        startTimeStamp = 0.0f;
        finishTimeStamp = 0.0f;

        highPulse = false;
        lowPulse = false;

        lastRawSignal = false;
        rawSignal = false;

        filteredSignal = false;
    }
}
