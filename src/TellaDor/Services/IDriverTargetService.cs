/*
 * Contract for a scene service that stores targets keyed by DriverTargetService.TargetKey,
 * announces each SetTarget through TargetChange and reports maximum and current points.
 */
using UnityEngine;

namespace TellaDor.Services
{
    public interface IDriverTargetService : ISceneService
    {
        event TargetChange OnTargetChange;

        delegate void TargetChange(DriverTargetService.TargetKey targetType, ITargetValue targetValue);

        int MaxPoints { get; }
        int CurrentPoints { get; }

        ITargetValue GetTarget(DriverTargetService.TargetKey targetType);
        void SetTarget(DriverTargetService.TargetKey targetType, ITargetValue targetValue);
    }
}
