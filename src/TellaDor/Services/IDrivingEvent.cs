/*
 * Declares a persistable event that carries a time stamp and a description.
 */
namespace TellaDor.Services
{
	public interface IDrivingEvent : IPersistent
	{
		float TimeStamp { get; }
		string Description { get; }
	}
}
