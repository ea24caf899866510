/*
 * An obsolete factory that makes a login FSM game object, either with or without product and
 * country strings.
 */
using System;
using UnityEngine;

namespace TellaDor.Login
{
    [Obsolete]
    public interface IExtendedLoggergerinFsmFactory
    {
        GameObject CreateLoginFSM(String product, String country);
        GameObject CreateLoginFSM();
    }
}
