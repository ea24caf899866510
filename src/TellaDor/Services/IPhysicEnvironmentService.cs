/*
 * Declares the scene service for the physical environment. It exposes the available physic
 * materials, the snow height at a position and tire-pressure material updates. It also holds a
 * wind direction that can be set, read, mapped to a menu key and observed.
 */
using UnityEngine;

namespace TellaDor.Services
{
	public interface IPhysicEnvironmentService : ISceneService
	{
		PhysicMaterial[] PhysicMaterialsAvailable { get; }

		float GetSnowHeight(Vector3 position);
		void SetWindDirection(PhysicEnvironmentService.WindDirection direction);
		string GetMenuKeyWindDirection(PhysicEnvironmentService.WindDirection direction);
        void UpdatePhysicMaterialWithPressureTire(string type);

		event System.Action<PhysicEnvironmentService.WindDirection> OnChangeWindDirection;
		PhysicEnvironmentService.WindDirection CurrentWindDirection { get; }
    }
}
