namespace RTG {
/// <summary>
/// InPlace is zero and the default rotation switch type.
/// </summary>
public enum CameraRotationSwitchType { InPlace, AroundFocusPoint }

} // Namespace RTG
