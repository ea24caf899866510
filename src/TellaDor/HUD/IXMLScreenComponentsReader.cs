/*
 * Initializes, parses a named file into an object, and returns the default and main menu config
 * file paths.
 */
namespace TellaDor.HUD
{
	public interface IXMLScreenComponentsReader
	{
		bool Initialize();
		object ParseFile( string filename );
		string GetDefaultConfigFilePath();
		string GetMainMenuConfigFilePath();
		bool InitializeExtraConfig();
	}
}
