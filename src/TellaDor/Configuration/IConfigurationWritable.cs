/*
 * Lets services store settings and read them back by type.
 */
namespace TellaDor.Configuration
{
	public interface IConfigurationWritable
	{
		void Write(TellaDor.Services.IService service, IConfigurationSettings settings);

		T GetSetting<T>() where T : ConfigurableSetting;
	}
}
