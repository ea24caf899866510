/*
 * Declares logic camera ids, render layer kinds, a HUD or Game camera type, and delegates for
 * camera creation and for load start, progress, completion, failure and bundle loading.
 */
namespace TellaDor.Services
{
    public enum LOGIC_CAMERAS
    {
        /// <summary>
        /// Explicit values fix the numbering, so casting 9 gives VR and 10 gives OTHER.
        /// </summary>
        MAIN = 0,
        PI = 1,
        PO = 2,
        DEBUG = 3,
        EXTERNAL = 4,
        PI_EXTERNAL = 5,
        PO_EXTERNAL = 6,
        PI_DRIVING_REPLAY = 7,
        PO_DRIVING_REPLAY = 8,
        VR = 9,
        OTHER = 10
    }

    /// <summary>
    /// Layer a logic camera renders: environment, global, passenger or effects.
    /// </summary>
    public enum LOGIC_CAMERA_LAYER_TYPE
    {
        LAYER_ENVIRONMENT = 0,
        LAYER_GLOBAL = 1,
        LAYER_PASSENGER = 2,
        EFFECTS = 3
    }

    public enum MDCameraType
    {
        HUD = 0,
        Game = 1
    }

    public delegate void LogicCameraCreated();

	public delegate void LoadStart();
	public delegate void LoadProgress(string message, float progress);
	public delegate void LoadComplete();
	/// <summary>
	/// Carries an error group, an error code and a reason, the same triple as IService's
	/// ServiceInitializationFailed without the service.
	/// </summary>
	public delegate void LoadFailed(int errorGroup, int errorCode, string reason);
    public delegate void LoadingBundle(string bundleName);
}
