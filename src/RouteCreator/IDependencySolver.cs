/*
 * A contract to create a Node of type T under a parent node, and to return a Canvas.
 */
namespace RouteCreator
{
    using UnityEngine;

    public interface IDependencySolver
    {
        T Create<T>(Node parent) where T : Node;

        Canvas GetCanvas();
    }
}
