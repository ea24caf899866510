/*
 * Turns axis 278 from a rate into a position. Each GetAxis call adds the raw reading times the
 * frame time to a stored value clamped to [0, 1]. Other axes pass through unchanged.
 */
using TellaDor.Services;
using System.Collections.Generic;
using UnityEngine;

public class DialFilter : InputServiceDecorator
{
    private class DialSignal
    {
        public float value;
        readonly float min, max, speed;

        public DialSignal(float value, float min, float max, float speed)
        {
            this.value = value;
            this.min = min;
            this.max = max;
            this.speed = speed;
        }

        public float Update(float delta)
        {
            // With value 0.5, a raw reading of 1, a deltaTime of 0.02 and speed 1, the result is
            // 0.52. Reaching 1 takes one second of full deflection.
            value = Mathf.Clamp(value + delta * speed, min, max);
            return value;
        }
    }

    Dictionary<int, DialSignal> dialDict;

    public override void Initialize()
    {
        InitDictionary();
        base.Initialize();
    }

    void InitDictionary()
    {
        dialDict = new Dictionary<int, DialSignal>()
        {
            { 278, new DialSignal(0f, 0f, 1f, 1f) }
        };
    }

    public override float GetAxis(int actionAxisId)
    {
        float signalValue = base.GetAxis(actionAxisId);
        
        if (dialDict.ContainsKey(actionAxisId))
        {
            // The stored value advances on every call, so reading the axis twice in one frame
            // integrates that frame twice.
            return dialDict[actionAxisId].Update(signalValue * Time.deltaTime);
        }

        return signalValue;
    }

    public override void Dispose()
    {
        dialDict.Clear();
        dialDict = null;
    }
}
