/*
 * Declares the scene service that loads entities by name and creates, destroys or releases
 * GameObjects. It raises separate events for local creation, network creation and replay spawns.
 * SafeCreate, NetCreate and GetEntity hand over their object through a callback, while the Create
 * overloads return it directly.
 */
using System;
using UnityEngine;

namespace TellaDor.Services
{
	public interface IGameObjectCreationService : ISceneService
	{
		event Action<GameObject> OnGameObjectCreation;
		event Action<GameObject> OnNetGameObjectCreation;
		event Action<GameObject> OnReplayGameObjectSpawn;

		bool IsEntityAvailable(string entityName);

		void LoadEntity(string entityName);
		void GetEntity(string entityName, Action<GameObject> onLoad);
		GameObject Create(string entityname);
		GameObject Create(GameObject prefab);
		void SafeCreate(string entityName, Action<GameObject> onLoad);
		void NetCreate(GameObject prefab, Action<GameObject> onNetSpawn);

		void Destroy(GameObject goToDestroy);
		void Destroy(GameObject goToDestroy, float time);
		void Release(GameObject go);
	}
}
