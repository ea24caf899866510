/*
 * Callbacks for a held object given all its controllers, and for a throw by one controller.
 */
namespace Leap.Unity.Interaction {
    public interface IThrowHandler {

        void OnHold(InteractionBehaviour intObj, ReadonlyList<InteractionController> controllers);

        void OnThrow(InteractionBehaviour intObj, InteractionController controller);

    }

}
