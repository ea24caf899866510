/*
 * Declares a scene service that returns settings by type, plus an enum of ground surface types.
 */
using TellaDor.Services.WorkFlow;
using UnityEngine;

namespace TellaDor.Services.SceneryService
{
    public enum AsphaltGroundType { MIXED, ASPHALT, GRAVEL }
    public interface ISceneryService : ISceneService
    {
        T GetSetting<T>();
    }
}
