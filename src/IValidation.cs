/// <summary>
/// A component that can check its own set-up; ValidationUtils.Validate asks every one on an instance.
/// </summary>
public interface IValidation
{
    ValidationInfo Validate();
}
