/*
 * Declares a transform parent with a root and a way to add child transforms.
 */
using UnityEngine;

namespace TellaDor.Services.Passengers
{
    public interface IBusTransformParent
    {
        void AddChild(Transform t);
        Transform Root { get; }
    }
}
