/*
 * Rewrites a group of actions. Action 32 always reads pressed and action 30 is negated. Actions
 * 11, 12, 7 and 29 become toggles flipped by each press seen in Tick. Actions 8, 9 and 10 form a
 * light ladder that action 120 raises and action 121 lowers. All state changes happen in Tick, and
 * only after the wrapped service is ready, so Initialize must build the tables first.
 */
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

public class PIFilter : InputServiceDecorator
{
    private int[] fakedSignals = { 32 };
    private int[] invertedSignals = { 30 };
    private int[] flankedSignals = { 11, 12, 7, 29 };
    private int[] lightSignals = { 8, 9, 10 };

    private Dictionary<int, bool> flankedDict;
    private Dictionary<int, bool> lightsDict;

    /// <summary>
    /// Latch for the handbrake: it is cleared after the lever sets action 29 and restored when the
    /// lever drops back.
    /// </summary>
    bool canChange = true;

    public override void Initialize()
    {
        InitDictionaries();
        base.Initialize();
    }
    

    public override void Tick()
    {
        if (!decoratedService.IsServiceReady)
        {
            return;
        }

        foreach (int flankedSignal in flankedSignals)
        {
            // GetButtonDown is not overridden here, so this reads the raw press edge.
            if (IsFlankDetectedInSignal(flankedSignal))
            {
                InvertValue(flankedSignal);
            }
        }

        CheckLights();

        // Runs after the toggle pass, so a lever pulled in the frame of a press that turned 29 off
        // sets it back on.
        FlankHandbrake();
    }

    public override void Dispose()
    {
        flankedDict.Clear();
    }

    /// <summary>
    /// Only GetButton and GetAxis are rewritten; GetButtonDown and GetButtonUp still report the raw
    /// actions.
    /// </summary>
    public override bool GetButton(int actionId)
    {
        if (fakedSignals.Contains(actionId))
        {
            return true;
        }
        else if (flankedSignals.Contains(actionId))
        {
            return flankedDict[actionId];
        }
        else if (lightSignals.Contains(actionId))
        {
            return lightsDict[actionId];
        }
        else if (invertedSignals.Contains(actionId))
        {
            return !base.GetButton(actionId);
        }
        else
        {
            return base.GetButton(actionId);
        }
    }

    public override float GetAxis(int actionId)
    {
        if (flankedSignals.Contains(actionId))
        {
            // A toggled action reads as axis 1 when on and 0 when off.
            return flankedDict[actionId] ? 1f : 0f;
        }
        else
        {
            return base.GetAxis(actionId);
        }
    }


    private void InitDictionaries()
    {
        flankedDict = new Dictionary<int, bool>(flankedSignals.Length);
        foreach (int flankSignal in flankedSignals)
        {
            // Toggles and lights all start off.
            flankedDict.Add(flankSignal, false);
        }

        lightsDict = new Dictionary<int, bool>();
        foreach (int lights in lightSignals)
        {
            lightsDict.Add(lights, false);
        }
    }

    private bool IsFlankDetectedInSignal(int actionId)
    {
        return GetButtonDown(actionId);
    }

    private void InvertValue(int actionId)
    {
        bool currentValue = !flankedDict[actionId];
        flankedDict[actionId] = currentValue;
    }

    private void FlankHandbrake()
    {
        // The lever's own axis, not this filter's toggle state: a pull sets the handbrake once,
        // and the latch resets when the lever goes back below 0.5.
        if (base.GetAxis(29) > 0.5f && canChange)
        {
            flankedDict[29] = true;
            canChange = false;
        }
        // A reading of exactly 0.5 neither sets the handbrake nor resets the latch.
        if (base.GetAxis(29) < 0.5f)
        {
            canChange = true;
        }
    }

    private void CheckLights()
    {
        // Lowering is handled before raising. With 8 on and both buttons pressed in one frame, 8
        // goes off and then on again, so nothing changes.
        if (GetButtonDown(121))
        {
            SetPreviousLight();
        }

        if (GetButtonDown(120))
        {
            SetNextLight();
        }
    }

    private void SetNextLight()
    {
        // Turns on the first light found off. For example, with all lights off, 8 comes on. The
        // method returns right after the write, so the enumeration never continues over a
        // dictionary that has just changed.
        foreach (var lightSignal in lightsDict)
        {
            if (!lightsDict[lightSignal.Key])
            {
                lightsDict[lightSignal.Key] = true;
                return;
            }
        }
    }

    private void SetPreviousLight()
    {
        // Enumerable.Reverse buffers the entries first, so writing to the dictionary inside the
        // loop is allowed. This turns off the last lit light.
        foreach (var lightSignal in lightsDict.Reverse())
        {
            if (lightsDict[lightSignal.Key])
            {
                lightsDict[lightSignal.Key] = false;
                return;
            }
        }
    }

}
