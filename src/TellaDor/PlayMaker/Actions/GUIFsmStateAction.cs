/*
 * Base for GUI actions. It gives them the injected GUI service and one log prefix, taken from this
 * base type's name for every subclass.
 */
using HutongGames.PlayMaker;
using Zenject;
using TellaDor.Services;

namespace TellaDor.PlayMaker.Actions
{
	public abstract class GUIFsmStateAction : FsmStateAction
	{
		protected readonly string logTag = typeof(GUIFsmStateAction).ToString();

		[Inject]
		protected IGUIService guiService;
	}
}
