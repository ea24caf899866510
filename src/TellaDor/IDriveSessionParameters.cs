/*
 * A titled collection of HUD parameter values addressed by button id. Add takes either a ready
 * value or a button id with a string, a number, or a literal, value and description. Remove, Get,
 * Clear and Count work on the same ids and contents.
 */
using TellaDor.HUD;

namespace TellaDor
{
	public interface IDriveSessionParameters
	{
		string title { get; set; }
		string description { get; set; }
		void Add(HUD.HUDParameterValue paramValue);
		void Add(int buttonId, string value);
		void Add(int buttonId, int value);
		void Add(int buttonId, float value);
		void Add(int buttonId, double value);
		void Add(int buttonId, string literal, string value, string description);

		void Remove(int buttonId);

		HUD.HUDParameterValue Get(int buttonId);

		void Clear();

		int Count();
	}
}
