using System;
using UnityEngine;

/// <summary>
/// Base for vehicle part descriptors that can report unset references.
/// </summary>
public abstract class BaseVehicleDescriptor : MonoBehaviour, IValidation
{
    #region Private members

    private string validateMsg = string.Empty;

    public string ValidateMsg
    {
        get { return validateMsg; }
        protected set { validateMsg = value; }
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Validates this descriptor.
    /// </summary>
    /// <returns>True if everything is OK, otherwise false.</returns>
    public virtual bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;
        string ObjectsToCheckMsg;
        bool AreThereNullFields = ValidationUtils.AreThereNullFields(this, out ObjectsToCheckMsg);
        if (AreThereNullFields)
        {
            ValidateMsg += Title();
            ValidateMsg += ObjectsToCheckMsg;
        }

        return !AreThereNullFields;
    }
    #endregion

    /// <summary>
    /// Gets the title of the error log.
    /// </summary>
    /// <returns>The title.</returns>
    protected string Title()
    {
        return string.Format("GameObject: {0} Component: {1}\n", gameObject.name, GetType().Name);
    }

    /// <summary>
    /// Performs descriptor validation and returns descriptor validation state.
    /// </summary>
    /// <returns>Object with validation information.</returns>
    public ValidationInfo Validate()
    {
        return new ValidationInfo(ValidateDescriptor(), ValidateMsg, gameObject);
    }
}
