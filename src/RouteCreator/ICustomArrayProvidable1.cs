/*
 * A generic form that enumerates items of T and exposes both transform paths.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RouteCreator
{
    public interface ICustomArrayProvidable<T> : IEnumerable<T>
    {
        Transform[] ControlPath { get; }
        Transform[] LineRendererPath { get; }
    }
}
