/*
 * Negates GetButton, GetButtonUp and GetButtonDown for actions 64, 65, 66 and 32. Axis queries and
 * subscriptions pass through unchanged.
 */
using Rewired;
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

public class InvertFilter : InputServiceDecorator
{
    private int[] invertedSignals = { 64, 65, 66, 32 };

    public override bool GetButton(int actionId) => InvertAction(actionId, base.GetButton);
    public override bool GetButtonUp(int actionId) => InvertAction(actionId, base.GetButtonUp);
    public override bool GetButtonDown(int actionId) => InvertAction(actionId, base.GetButtonDown);

    /// <summary>
    /// Takes the base query as a delegate so one search serves all three methods. For a listed
    /// action, an inverted GetButtonDown is true on every frame except the press frame.
    /// </summary>
    private bool InvertAction(int actionId, Func<int, bool> inputAction)
    {
        for (int i = 0; i < invertedSignals.Length; i++)
        {
            if (invertedSignals[i] == actionId)
            {
                return !inputAction(actionId);
            }
        }
        return inputAction(actionId);
    }
}
