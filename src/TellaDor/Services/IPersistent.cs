/*
 * Declares an object that offers a string representation for persistence.
 */
namespace TellaDor.Services
{
	public interface IPersistent
	{
		string PersistentRepresentation {
			get;
		}
	}
}
