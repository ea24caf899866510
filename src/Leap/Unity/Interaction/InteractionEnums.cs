using System;
using UnityEngine;

namespace Leap.Unity.Interaction {
    /// <summary>
    /// Controller types which interactable objects can be interacted with.
    /// </summary>
    public enum ControllerType {
        /// <summary>
        /// Dexterity Hand controllers
        /// </summary>
        Hand,
        /// <summary>
        /// XR Controllers via the XR SDK.
        /// </summary>
        XRController
    }

    /// <summary>
    /// Ignore hover modes for InteractionBehaviours, to disallow hovering by one or more hands.
    /// </summary>
    public enum IgnoreHoverMode {
        /// <summary>
        /// No hovering prevention; Left and Right Hands may hover over this InteractionBehaviour.
        /// </summary>
        None,
        /// <summary>
        /// Left Hands are not allowed to hover over the InteractionBehaviour; only Right Hands may hover over the object.
        /// </summary>
        Left,
        /// <summary>
        /// Right Hands are not allowed to hover over the InteractionBehaviour; only Left Hands may hover over the object.
        /// </summary>
        Right,
        /// <summary>
        /// Hovering is completely deactivated for the InteractionBehaviour; neither hands may hover over the object.
        /// </summary>
        Both
    }

    /// <summary>
    /// Object is zero, so an unset mode means Object; UI is the only alternative.
    /// </summary>
    public enum ContactForceMode {
        Object,
        UI
    }
}
