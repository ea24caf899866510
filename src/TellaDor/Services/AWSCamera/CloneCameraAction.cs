using HutongGames.PlayMaker;

using UnityEngine;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Simple camera only clones the transform of the given object.
    /// </summary>
    [ActionCategory("JALTALOR Camera Behaviours")]
    public class CloneCameraAction : BaseCameraBehaviourAction
    {
        /// <summary>
        /// Cached game object to which this camera is attached.
        /// </summary>
        private GameObject cachedObject;

        /// <summary>
        /// Cached Transform.
        /// </summary>
        private Transform myTransform;

        /// <summary>
        /// Holds the game object which we want to copy transform of.
        /// </summary>
        private GameObject cachedTarget;

        /// <summary>
        /// Holds te transform of the target.
        /// </summary>
        private Transform targetTransform;

        /// <summary>
        /// Simple behaviour data.
        /// </summary>
        private SimpleCameraBehaviourData sfData;

        //////////////////////////////////////////////////////////////////////////////////////
        // PlayMaker functions.
        //////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// First update.
        /// </summary>
        public override void OnEnter()
        {
            base.OnEnter();

            // Get camera behaviour data.
            object obj = cameraBehaviourData.Value;
            // The cast throws unless the assigned data is SimpleCameraBehaviourData, and its
            // Target must be set.
            sfData = (SimpleCameraBehaviourData)obj;

            cachedObject = Fsm.GetOwnerDefaultTarget(gameObject);
            myTransform = cachedObject.transform;

            // Target is read once here, so a later change to the data's Target needs the state
            // re-entered.
            cachedTarget = sfData.Target;
            targetTransform = cachedTarget.transform;
        }

        /// <summary>
        /// Update camera attributes.
        /// </summary>
        public override void OnLateUpdate()
        {
            // Update my position.
            TransformUtils.CopyTransform(myTransform, targetTransform);
        }
    }
}
