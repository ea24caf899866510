using System;
using UnityEngine;

public class SignalEdge
{
    private bool isUp;

    private bool signal;
    /// <summary>
    /// Holds the inverse of the previous sample and starts false, so a signal already true on the
    /// first Update is not reported as rising.
    /// </summary>
    private bool invertedAndRetarderSignal;

    private Func<bool> GetSignal;

    public bool IsUp
    {
        get
        {
            return isUp;
        }
    }

    public event Action OnSignalUp;

    public SignalEdge(Func<bool> GetSignal)
    {
        this.GetSignal = GetSignal;
    }

    /// <summary>
    /// Updates the state of the signal up variable.
    /// Retarded and inverated signal is stored in memory.
    /// Signal gets the current state with the GetSignal call.
    /// Is up gets true when the signal has just risen.
    /// </summary>
    public void Update()
    {
        signal = GetSignal();
        // IsUp stays true for one Update only. GetSignal must not be null.
        isUp = signal && invertedAndRetarderSignal;
        if (isUp && OnSignalUp != null) OnSignalUp();
        invertedAndRetarderSignal = !signal;
    }
}
