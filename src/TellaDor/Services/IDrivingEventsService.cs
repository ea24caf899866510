/*
 * Declares a Zenject-initializable service that saves driving events.
 */
using Zenject;

namespace TellaDor.Services
{
	public interface IDrivingEventsService : IInitializable
	{
		void SaveDrivingEvent(IDrivingEvent drivingEvent);
	}
}
