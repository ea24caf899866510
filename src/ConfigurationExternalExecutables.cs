/// <summary>
/// Holds a public, mutable static array with one executable name.
/// </summary>
public sealed class ConfigurationExternalExecutables {

	public static string[] EXECUTABLE_NAMES = new string[] { "BabelCalibration" };

}
