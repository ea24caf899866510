/// <summary>
/// A HUD control that the hands can press in VR: the Leap interaction manager moves it between
/// normal, hover and clicked as a finger comes near and touches it.
/// </summary>
public interface IVRLeapInteractable
{
    Status CurrentStatus();
    void OnNormal();
    void OnHover();
    void OnClick();
}
