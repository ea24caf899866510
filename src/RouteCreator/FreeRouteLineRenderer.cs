/*
 * Turns a left click on a drawn route line into a new node at the clicked world point, on the
 * route whose id is taken from this object's name.
 */
using TellaDor.Services.TrainingManager;
using UnityEngine;
using Zenject;
using UnityEngine.EventSystems;

namespace RouteCreator
{
    public class FreeRouteLineRenderer : MonoBehaviour, IPointerClickHandler
    {

        [Inject]
        private TrainingManagerEditorFreeRouteManager _frManager = null;
        
        [SerializeField]
        public LineRenderer _unityEngineLineRender = null;
        [SerializeField]
        public MeshCollider _meshCollider = null;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            // The fourth underscore-separated part of the name must be an integer, so "a_b_c_7"
            // gives route 7; with fewer parts this throws IndexOutOfRangeException, and a
            // non-numeric part throws FormatException.
            var routeId = int.Parse(gameObject.name.Split('_')[3]);
            
            _frManager.InsertNodeInPoint(_frManager.GetFrcFromRouteId(routeId), eventData.pointerPressRaycast.worldPosition);
        }


        /// <summary>
        /// A Zenject factory, so that created line renderers receive their injected manager.
        /// </summary>
        public class FreeRouteLineRendererFactory : Factory<FreeRouteLineRenderer>
        {
        }
    }
}
