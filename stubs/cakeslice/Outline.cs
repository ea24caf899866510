// Stand-in for the cakeslice outline effect: the outline is only switched on and off, never drawn.
using UnityEngine;
using UnityEngine.EventSystems;

namespace cakeslice
{
    public class Outline : MonoBehaviour
    {
        public bool isHovered { get; private set; }
        public void OnPointerEnter(PointerEventData eventData) { isHovered = true; }
        public void OnPointerExit(PointerEventData eventData) { isHovered = false; }
    }
}
