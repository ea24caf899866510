/*
 * Reports axis 492 as an accumulated level instead of its live reading. Each Tick, once the
 * wrapped service is ready, a reading whose absolute value is above the previous tick's absolute
 * value adds a tenth of the raw reading to a stored value kept in [0, 1]. Other axes pass through
 * unchanged. Initialize must run before Tick or GetAxis, because it builds the table both of them
 * read.
 */
using Rewired;
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class AxisFlankFilter : InputServiceDecorator
{
    private readonly int[] flankedSignals = { 492 };

    private const float DEFAULT_FLANKED_VALUE = 0f;

    /// <summary>
    /// One previous absolute reading, shared by every entry in flankedSignals.
    /// </summary>
    private float lastValue;
    private Dictionary<int, float> flankedDict;

    public override void Initialize()
    {
        InitDictionary();
        base.Initialize();
    }

    public override void Dispose()
    {
        flankedDict.Clear();
    }

    public override void Tick()
    {
        if (!decoratedService.IsServiceReady)
        {
            return;
        }

        foreach (int signal in flankedSignals)
        {
            if (IsFlankDetectedInSignal(signal, out float currentValue))
            {
                SaveValue(signal, currentValue);
            }
        }
    }

    private bool IsFlankDetectedInSignal(int actionId, out float currentValue)
    {
        currentValue = base.GetAxis(actionId);

        // The comparison is strict: a reading of 0.2 followed by 0.4 counts, but 0.4 held at 0.4
        // does not.
        bool flankDetected = Mathf.Abs(currentValue) > lastValue;
        lastValue = Mathf.Abs(currentValue);
        return flankDetected;
    }

    private void SaveValue(int actionId, float addedValue)
    {
        // A reading of 0.6 adds 0.06. A reading of -0.6 passes the absolute-value test but
        // subtracts 0.06, and the clamp keeps the result at or above 0.
        flankedDict[actionId] += addedValue * 0.1f;
        flankedDict[actionId] = Mathf.Clamp(flankedDict[actionId], 0f, 1f);
    }

    public override float GetAxis(int actionAxisName)
    {
        if (flankedDict.ContainsKey(actionAxisName))
        {
            return flankedDict[actionAxisName];
        }

        return base.GetAxis(actionAxisName);
    }

    private void InitDictionary()
    {
        flankedDict = new Dictionary<int, float>(flankedSignals.Length);
        foreach (int flankSignal in flankedSignals)
        {
            flankedDict.Add(flankSignal, DEFAULT_FLANKED_VALUE);
        }
    }
}
