/*
 * A HUD screen contract that is also stackable and tracks its selectable objects. A screen
 * initializes, shows with screen data, hides, registers components and shows or hides them by id.
 * It also reports its monitor index, whether it needs the monitor background, and its background
 * material name.
 */
using UnityEngine;

namespace TellaDor.HUD
{
	public interface IHScreen : IScreenHasSelectableObject, IStackable
	{
		GameObject defaultSelectedObjectInScreen { get; }
		bool DebugMode { get; set; }
        bool IsVRScreen { get; }
        bool StaticScreen { get; set; }
        void InitializeScreen();
		void ShowScreen(object screenData);
		void HideScreen();
		bool MustShowMonitorBackground();
		string GetMaterialBackgroundName();
		void RegisterComponent( IHComponent component );

        int GetMonitorIndexForThisScreen();
        void ShowComponent( string id );
		void HideComponent( string id );
	}
}
