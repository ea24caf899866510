/*
 * Holds the text field that shows the distance from a node to the mouse, with a Zenject factory to
 * create it.
 */
using TMPro;
using UnityEngine;
using Zenject;

namespace RouteCreator
{
    public class DistanceToNextNodeCanvas : MonoBehaviour
    {
        public TextMeshProUGUI _distanceTextField;

        public class DistanceToNextNodeCanvasFactory : Factory<DistanceToNextNodeCanvas> { }
    }
}
