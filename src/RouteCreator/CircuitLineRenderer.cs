/*
 * Handles left clicks on a rendered circuit line segment. It reads the line id from the
 * GameObject's name and asks the circuit lines manager to insert a node at the world point the
 * click raycast hit.
 */
using TellaDor;
using TellaDor.Services.TrainingManager;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace RouteCreator
{
    public class CircuitLineRenderer : MonoBehaviour, IPointerClickHandler
    {
        [InjectOptional]
        private TrainingManagerEditorCircuitLinesManager _clManager;
        [SerializeField]
        public LineRenderer _unityEngineLineRender;
        [SerializeField]
        public MeshCollider _meshCollider;

        public class CircuitLineRendererFactory : Factory<CircuitLineRenderer> { }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // Takes the fourth underscore-separated part of the object name as the line id. For
            // example, a name like "a_b_c_7" gives 7. Fewer than four parts or a non-numeric part
            // throws here.
            int divideLineId = Int32.Parse(this.gameObject.name.Split('_')[3]);
            _clManager.InsertNodeInPoint(_clManager.GetLineFromLineId(divideLineId), eventData.pointerPressRaycast.worldPosition);
        }
    }
}
