/*
 * Base for PlayMaker actions that set one passenger animator parameter: OnEnter resolves and
 * caches the controller, calls the subclass's SetParameter once, and either finishes or, with
 * everyFrame set, keeps calling it from OnUpdate.
 */
using HutongGames.PlayMaker;

namespace TellaDor.Services.Passengers.FSM {

    public abstract class SetPassengerAnimatorBase : FsmStateAction {

        [RequiredField]
        [ObjectType(typeof(PassengerAnimationController))]
        public FsmObject animatorController;

        [RequiredField]
        [UIHint(UIHint.FsmEnum)]
        [ObjectType(typeof(PassengerAnimationController.PassengerParameter))]
        [Tooltip("The animator parameter")]
        public FsmEnum parameter;

        [Tooltip("Repeat every frame.")]
        public bool everyFrame;

        /// <summary>
        /// Cached by OnEnter for SetParameter; it is non-null whenever SetParameter runs, because
        /// both null checks finish the action first.
        /// </summary>
        protected PassengerAnimationController controller;

        protected abstract void SetParameter();

        public override void Reset() {

            everyFrame = false;
            animatorController = null;
            parameter = PassengerAnimationController.PassengerParameter.AscendingStairs;
        }

        public override void OnEnter() {

            // A missing object, or one that is not a PassengerAnimationController, ends the action
            // without touching the animator.
            if (animatorController == null) {

                Finish();
                return;
            }

            controller = animatorController.Value as PassengerAnimationController;
            if (controller == null) {

                Finish();
                return;
            }

            SetParameter();

            if (!everyFrame) {

                Finish();
            }
        }

        public override void OnUpdate() {

            SetParameter();
        }
    }
}
