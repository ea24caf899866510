/*
 * Descriptor that requires a LineRenderer assigned in the inspector and reports an error in the
 * editor when it is missing.
 */
using TellaDor.Graphics;
using UnityEngine;

namespace TellaDor.Graphics
{
    public class CircuitLineRendererDescriptor : BaseDescriptor
    {
        [SerializeField]
        private LineRenderer _circuitLineRenderer = null;

        public LineRenderer circuitLineRenderer { get { return _circuitLineRenderer; } }

        /// <summary>
        /// Fails with a message when the renderer is unset; otherwise the base descriptor's checks
        /// decide the result.
        /// </summary>
        public override bool ValidateDescriptor()
        {
            if (ObjectUtil.IsNull(circuitLineRenderer))
            {
                ValidateMsg = "LineRenderer in CircuitLineRendererDescriptor. Please fill";
                return false;
            }
            return base.ValidateDescriptor();
        }

        /// <summary>
        /// Unity calls OnValidate in the editor when the component loads or its values change. The
        /// GameObject is passed as the log context, so clicking the message selects that object.
        /// </summary>
        void OnValidate()
        {
            if (!ValidateDescriptor())
            {
                Debug.LogError("LineRenderer descriptor error in: " + gameObject.name + " .Please check.", gameObject);
            }
        }
    }
}
