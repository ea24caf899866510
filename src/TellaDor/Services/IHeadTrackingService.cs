/*
 * Declares a global service whose only extra call resets the centering.
 */
namespace TellaDor.Services
{
	public interface IHeadTrackingService : IGlobalService
	{
		void ResetCentering();
	}
}
