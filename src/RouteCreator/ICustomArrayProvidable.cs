/*
 * Exposes the control path, the line renderer path and the node settings that a route provides.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RouteCreator
{
    public interface ICustomArrayProvidable
    {
        Transform[] ControlPath { get; }
        Transform[] LineRendererPath { get; }
        IEnumerable<FreeRouteNode.Settings> NodeSettings { get; }
    }
}
