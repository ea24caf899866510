/*
 * Declares a scene service that stores a target value per TargetKey, with current and maximum
 * points and a change event.
 */
namespace TellaDor.Services
{
	public interface IDriverTargetService : ISceneService
	{
		int MaxPoints { get; }
		int CurrentPoints { get; }

		event TargetChange OnTargetChange;

		ITargetValue GetTarget(DriverTargetService.TargetKey targetType);
		void SetTarget(DriverTargetService.TargetKey targetType, ITargetValue targetValue);
	}
}
