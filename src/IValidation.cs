/// <summary>
/// A component that can check its own setup (descriptors with unset references) and report the
/// result; ValidationUtils.Validate runs it on every such component of an instance.
/// </summary>
public interface IValidation
{
    ValidationInfo Validate();
}
