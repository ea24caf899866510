/*
 * Declares a factory that loads named entity assets through a callback and instantiates them.
 */
using System;
using UnityEngine;

namespace TellaDor.Services
{
	public interface IAbstractEntityFactory
	{
		bool IsLoaded(string entityName);
		void LoadAsset(string entityName, Action<GameObject> onLoad);
		GameObject CreateInstance(string entityName);
	}
}
