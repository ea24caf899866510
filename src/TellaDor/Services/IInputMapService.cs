/*
 * Declares a Zenject-initializable service that enables input layouts and maps by name, toggles
 * keyboard and mouse maps, and lists layouts and assigned maps.
 */
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services
{
	public interface IInputMapService : IInitializable
	{
		void SetLayoutEnabled(string layout);
		bool IsLayoutEnabled(string layout);
		bool IsPlayerEnabled(string player);
		string[] GetAllLayouts();
		void SetMapEnabled(string map, bool isEnabled);
		void SetKeyboardMapEnabled(bool isEnabled);
		void SetMouseMapEnabled(bool isEnabled);
		string[] GetAllAssignedMaps();
	}
}
