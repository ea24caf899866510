/*
 * Declares a disposable scene service that writes IPersistent objects as traces.
 */
namespace TellaDor.Services
{
	public interface IPersistentService : ISceneService, System.IDisposable
	{
		void WriteTrace(IPersistent data);
	}
}
