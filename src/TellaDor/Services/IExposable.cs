/*
 * Declares an object that lists its variable names and returns their values by name.
 */
namespace TellaDor.Services
{
	public interface IExposable
	{
		string[] GetExposedVariablesNames();

		T GetVariableValue<T>(string name);
	}
}
