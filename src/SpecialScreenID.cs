/// <summary>
/// Identifiers for special screens, such as video, passenger camera, results and GIF.
/// </summary>
public enum SpecialScreenID {
    Test,
    Video,
    RolloverPrevention,
    PassengerCam,
    Results,
    Gif
}
