/*
 * Declares an object whose reboot is returned as an IEnumerator for the caller to step through.
 */
using System.Collections;

namespace TellaDor.Services
{
	public interface IRebootable
	{
		IEnumerator Reboot();
	}
}
