/*
 * Declares the base for global services: an IService with a GlobalInitialization step.
 */
namespace TellaDor.Services
{
	public interface IGlobalService : IService
	{
		void GlobalInitialization();
	}
}
