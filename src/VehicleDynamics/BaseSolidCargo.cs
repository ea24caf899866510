/*
 * Gives a solid load a mass and an attachment point that move smoothly to new targets instead of
 * jumping. Every load change goes through ChangeSettingsSmoothy, which stores all three
 * LoadPosition axes at once and computes a target point as middle plus an offset for each axis. It
 * then starts two linear DOTween tweens that drive the abstract SetLocalPosition and SetMass hooks
 * over LOAD_CHANGING_TIME. IsLoadChanging stays true until the mass tween completes and raises
 * OnLoadChanged; a newer change or EmptySuddenly ends it early by killing the running tweens.
 */
using DG.Tweening;
using UnityEngine;

namespace VehicleDynamics
{
    public abstract class BaseSolidCargo : Cargo
    {
        [Header("Mass Settings")]
        [SerializeField] protected float payload = 1000f;
        public float mass = 1000f;

        [Header("Size Settings")]
        [SerializeField] protected Vector3 middle = Vector3.zero;
        /// <summary>
        /// Each Vector2 holds the offset used for Inferior in x and for Superior in y; GetDelta
        /// picks between them.
        /// </summary>
        [SerializeField] protected Vector2 length = Vector2.one;
        [SerializeField] protected Vector2 width = Vector2.one;
        [SerializeField] protected Vector2 height = Vector2.one;

        private Tween moveCargoTween;
        private Tween changeMassTween;

        #region Vehicle Physics
        public abstract Vector3 LocalPosition { get; }
        public abstract void SetLocalPosition(Vector3 localPosition);
        public abstract void SetMass(float m);
        #endregion

        #region READ ONLY
        public override float Payload => payload;
        public override float SetPayload { set => payload = value; }
        #endregion

        #region PHYSIC SETTINGS
        public override void ApplySettings(Settings settings)
        {
            payload = settings.payload;
            middle = settings.middle;
            width = settings.width;
            height = settings.height;
            length = settings.length;
            LOAD_CHANGING_TIME = settings.loadtime;

            // Jumps straight to the point for the stored axes with no tween, and leaves the mass
            // unchanged.
            SetLocalPosition(GetNewLocalPosition());
        }

        public override float GetFillLevel() => mass / payload;
        public override void SetFillLevel(float newFillLevel)
        {
            SetLoad(newFillLevel, LateralPosition, VerticalPosition, LongitudinalPosition);
        }

        public override void SetLoad(float fillLevel, LoadPosition lateral, LoadPosition vertical, LoadPosition longitudinal)
        {
            // Example: fillLevel 0.5 with payload 1000 gives a target mass of 500.
            var newMass = fillLevel * payload;

            ChangeSettingsSmoothy(newMass, lateral, vertical, longitudinal);
        }

        public override void EmptySuddenly()
        {
            // A mass tween still in progress is killed first so it cannot write over this zero; it
            // is not completed, so no OnLoadChanged reports the load it was heading for.
            if (changeMassTween != null) changeMassTween.Kill();
            IsLoadChanging = false;
            SetMass(0f);
        }

        public override void SetLateralPosition(LoadPosition newPos)
        {
            // Keeps the current mass as the target, so only the point moves, yet the restarted
            // mass tween still completes and raises OnLoadChanged after LOAD_CHANGING_TIME.
            ChangeSettingsSmoothy(Mass, newPos, VerticalPosition, LongitudinalPosition);
        }
        public override void SetVerticalPosition(LoadPosition newPos)
        {
            ChangeSettingsSmoothy(Mass, LateralPosition, newPos, LongitudinalPosition);
        }
        public override void SetLongitudinalPosition(LoadPosition newPos)
        {
            ChangeSettingsSmoothy(Mass, LateralPosition, VerticalPosition, newPos);
        }
        #endregion

        #region INTERNAL
        protected void ChangeSettingsSmoothy(float newMass, LoadPosition lateral, LoadPosition vertical, LoadPosition longitudinal)
        {
            IsLoadChanging = true;

            LateralPosition = lateral;
            VerticalPosition = vertical;
            LongitudinalPosition = longitudinal;

            var newLocalPos = GetNewLocalPosition();
            DoTween(newMass, newLocalPos);
        }
        private void DoTween(float newMass, Vector3 newLocalPos)
        {
            // The old tweens are killed before new ones start, so two tweens never drive the same
            // value; a killed mass tween skips its OnComplete, so only the latest change raises
            // OnLoadChanged.
            if (moveCargoTween != null) moveCargoTween.Kill();
            if (changeMassTween != null) changeMassTween.Kill();

            moveCargoTween = DOTween.To(() => LocalPosition, SetLocalPosition, newLocalPos, LOAD_CHANGING_TIME).SetEase(Ease.Linear);
            changeMassTween = DOTween.To(() => mass, SetMass, newMass, LOAD_CHANGING_TIME).SetEase(Ease.Linear).OnComplete(OnCompleteChangingLoad);
        }
        protected Vector3 GetNewLocalPosition()
        {
            Vector3 newLocalPos = middle;

            newLocalPos.x += GetDelta(LateralPosition, width);
            newLocalPos.y += GetDelta(VerticalPosition, height);
            newLocalPos.z += GetDelta(LongitudinalPosition, length);

            return newLocalPos;
        }
        /// <summary>
        /// Middle gives no offset, Superior gives the y component, and Inferior gives the x
        /// component. Example: middle (0, 1, 0), height (-0.3, 0.4) and VerticalPosition Superior
        /// give a y of 1.4.
        /// </summary>
        protected float GetDelta(LoadPosition pos, Vector2 delta)
        {
            if (pos == LoadPosition.Middle) return 0;
            if (pos == LoadPosition.Superior) return delta.y;
            return delta.x;
        }

        protected void OnCompleteChangingLoad()
        {
            IsLoadChanging = false;

            FireOnLoadChanged();
        }
        #endregion
    }
}
