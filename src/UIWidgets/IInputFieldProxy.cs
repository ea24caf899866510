using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
	/// <summary>
	/// Input field proxy interface.
	/// </summary>
	public interface IInputFieldProxy
	{
		/// <summary>
		/// InputField's text.
		/// </summary>
		string text { get; set; }
		
		/// <summary>
		/// Has instance?
		/// </summary>
		/// <returns>true, if instance installed; otherwise false.</returns>
		bool IsNull();
		
		/// <summary>
		/// Game object.
		/// </summary>
		GameObject gameObject { get; }
		
		/// <summary>
		/// Is input field multiline and has newline symbol at current caret position?
		/// </summary>
		/// <returns>true, if InputField is multiline and has newline symbol at current caret position; otherwise false.</returns>
		bool IsMultiLineNewline();
		
		/// <summary>
		/// Activate input field.
		/// </summary>
		void ActivateInputField();
		
		/// <summary>
		/// Called when value is changed.
		/// </summary>
		[System.Obsolete("Use onValueChanged()")]
		UnityEvent<string> onValueChange { get; }
		
		/// <summary>
		/// Called when value is changed.
		/// </summary>
		UnityEvent<string> onValueChanged { get; }
		
		/// <summary>
		/// Called when edit ends.
		/// </summary>
		UnityEvent<string> onEndEdit { get; }
		
		/// <summary>
		/// Caret position.
		/// </summary>
		int caretPosition { get; set; }
		
		/// <summary>
		/// Controls enabled state of the selectable.
		/// </summary>
		bool interactable { get; set; }
	}
}
