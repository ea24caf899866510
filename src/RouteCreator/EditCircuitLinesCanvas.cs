/*
 * An empty marker component with a Zenject factory used to create the circuit line edit panel.
 */
using UnityEngine;
using Zenject;

namespace RouteCreator
{
    public class EditCircuitLinesCanvas : MonoBehaviour
    {
        public class EditCircuitLinesCanvasFactory : Factory<EditCircuitLinesCanvas> { }
    }
}
