using UnityEngine;

/// <summary>
///     Container of the required variables for setting the different state animations of the entity attached (if it has).
/// </summary>
[DisallowMultipleComponent]
public class FreeRouteEntityAnimationDescriptor : BaseDescriptor
{
    #region Serialized variables

    [Tooltip(
        "Needs to be attahed only in the case of the free route entity having an animator component. Usually pedestrian type. If the entity does not have an animator, should be empty")]
    [SerializeField]
    public Animator _animator;

    #endregion

    #region public methods

    /// <summary>
    /// Fails only when a child has an Animator but the field is empty; entities with no animator
    /// pass.
    /// </summary>
    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(_animator) && ObjectUtil.IsNotNull(gameObject.GetComponentInChildren<Animator>()))
        {
            ValidateMsg = "The prefab has got an animator and it is no attached. Please fill";
            return false;
        }

        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError(
                "Character children game objects Containers Descriptor error in: " + gameObject.name +
                " .Please check.", gameObject);
        }
    }

    #endregion
} // end of FreeRouteEntityAnimationDescriptor class
