/*
 * Names the two pointer sources, mouse and touch, with the int values 0 and 1.
 */
namespace Rewired.Integration.UnityUI {
    public enum PointerEventType : int {
        Mouse = 0,
        Touch = 1,
    }
}
