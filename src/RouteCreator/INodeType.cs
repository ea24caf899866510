/*
 * Declares a node with a transform, a Settings value and a read-only render-path flag, plus an
 * event of the parameterless OnNodeToRenderPathEvent delegate type.
 */
using UnityEngine;

namespace RouteCreator
{
    public interface INodeType
    {
        Transform Transform { get; }
        bool IsPartOfLineRenderPath { get; }

        event OnNodeToRenderPathEvent OnNodeToRendererPathEvent;

        Settings Settings { get; set; }
    }

    public delegate void OnNodeToRenderPathEvent();
}
