/*
 * Base class for draggable IMGUI debug windows. Each frame, OnGUI draws the window through
 * GUI.Window, and its callback draws a fold button, the subclass body through PrintWindow when the
 * window is open, and an options button. A small options window can also be docked under the main
 * window, where three sliders tint its background colour. Subclasses supply WindowSize and
 * PrintWindow and may hook DoStart, DoEnd, DoOnGUI and DoSave. Start calls DoStart before it reads
 * WindowSize, so a subclass may still change its size there. PrintFloat and PrintVector3 give
 * subclass bodies slider-plus-text editing of numbers.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
	public abstract class BaseWindow : MonoBehaviour
	{
		public int windowIndex;
		public Rect windowPosition;
		public Rect optionPosition;
		/// <summary>
		/// Nothing here sets it; a subclass raises it, and the manager destroys any window with
		/// this flag set the next time it draws its list.
		/// </summary>
		public bool OpenIsDirty { get; protected set; }
		
		public const string OpenSymbol = "▼";
		public const string ClosedSymbol = "▶";
		public const int FoldoutSize = 25;
		public const int SetSize = 30;

		private readonly Vector2 ClosedWindowSize  = new Vector2(50, 50);
		private readonly Rect OpenCloseButtonRect = new Rect(6.95f, 1.88f, 20, 15);
		private   Vector2 optionsSize  = new Vector2(110, 45);
		private   Rect optionsButtonRect = new Rect(6.95f, 1.88f, 20, 15);
		private   float optionsOffset = 10;

		private readonly string OptionsSymbol = "⦿";
		
		public Color currentColor = Color.white;
		
		private bool isOpen = true;
		private bool showOptions;

		
		protected abstract Vector2 WindowSize();
		
		protected virtual string WindowName()
		{
			return GetType().Name.Replace("Window", "");
		}

		
		protected abstract void PrintWindow();
		protected virtual void DoStart() {}
		protected virtual void DoEnd() {}
		public virtual void DoSave(string fileName) {}
		protected virtual void DoOnGUI() {}

		#region MonoEvents
		private void Awake()
		{
			DontDestroyOnLoad(gameObject);
		}

		private void Start()
		{
			DoStart();
			
			// Pins the options button to the right edge: for a window 190 wide, x = 190 - (20 +
			// 10) = 160.
			optionsButtonRect.x = WindowSize().x - (optionsButtonRect.width + optionsOffset);

			// Makes the options window as wide as the main window, but never narrower than 110.
			optionsSize.x = optionsSize.x > WindowSize().x ? optionsSize.x : WindowSize().x;
			
			// Open copies WindowSize into the rect, so every window starts expanded.
			Open();
		}

		private void OnDestroy()
		{
			DoEnd();
		}

		private void OnGUI()
		{
			GUI.backgroundColor = currentColor;

			// GUI.Window returns the rect after dragging, so storing it keeps the new position;
			// windows shown together need different windowIndex values.
			windowPosition = GUI.Window(windowIndex,	windowPosition, WindowFunc, WindowName());

			// The options window is re-docked every frame so it follows the main window when that
			// is dragged.
			if (showOptions)
			{
				UpdateOptionsPosition();
				PrintOptionsWindow();
			}
			
			DoOnGUI();

			// Resets the colour so GUI drawn later in the frame is not tinted.
			GUI.backgroundColor = Color.white;
		}
		#endregion

		private void WindowFunc(int windowID)
		{
			PrintHeader();

			if (isOpen)
			{
				PrintWindow();
			}
			
			
			if (GUI.Button (optionsButtonRect, OptionsSymbol))
			{
				SwapOptions();
			}

			// Called last, so the buttons above get their clicks before the whole window becomes a
			// drag area.
			GUI.DragWindow();
		}
		
		
		//------------------------------------HEADER
		private void PrintHeader()
		{
			var open = isOpen ? OpenSymbol : ClosedSymbol;

			if (GUI.Button (OpenCloseButtonRect, open)) {
				SwapOpened ();
			}
		}
		
		
		
		//-----------------------------------OPEN CLOSE
		private void SwapOpened()
		{
			if (isOpen)
			{
				Close();
			}
			else
			{
				Open();
			}
		}

		private void Open()
		{
			isOpen = true;
			windowPosition.width = WindowSize().x;
			windowPosition.height = WindowSize().y;
		}

		/// <summary>
		/// Closing keeps the current width, shrinks the height to 50 and hides the options window.
		/// </summary>
		private void Close()
		{
			isOpen = false;
			windowPosition.width = windowPosition.width;
			windowPosition.height = ClosedWindowSize.y;
			HideOptions();
		}
		
		
		
		//----------------------------------OPTIONS
		private void SwapOptions()
		{
			if (showOptions)
			{
				HideOptions();
			}
			else
			{
				ShowOptions();
			}
		}
		
		private void ShowOptions()
		{
			showOptions = true;
			
			// Placed directly under the main window, aligned with its left edge.
			optionPosition = new Rect(
				windowPosition.x,
				windowPosition.y + windowPosition.height,
				optionsSize.x,
				optionsSize.y);
		}

		private void UpdateOptionsPosition()
		{
			optionPosition.x = windowPosition.x;
			optionPosition.y = windowPosition.y + windowPosition.height;
		}

		private void HideOptions()
		{
			showOptions = false;
		}
		//-------------------
		
		
		private void PrintOptionsWindow()
		{
			// Uses windowIndex + 99 as its GUI id so it does not share the main window's id;
			// GUILayout.Window grows the rect to fit the sliders.
			optionPosition = GUILayout.Window (windowIndex + 99, optionPosition, ColorWindow, "Options");
		}
		
		
		/// <summary>
		/// Only the R, G and B channels get sliders; alpha is left as it is.
		/// </summary>
		private void ColorWindow(int id)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label("R: ");
			currentColor.r = GUILayout.HorizontalSlider(currentColor.r, 0, 1);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("G: ");
			currentColor.g = GUILayout.HorizontalSlider(currentColor.g, 0, 1);
			GUILayout.EndHorizontal();
			GUILayout.BeginHorizontal();
			GUILayout.Label("B: ");
			currentColor.b = GUILayout.HorizontalSlider(currentColor.b, 0, 1);
			GUILayout.EndHorizontal();
		}
		
		//------------
		//PseudoVariables
		protected Vector3 PrintVector3(string label, Vector3 value, float step)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(label);
			GUILayout.EndHorizontal();
			
			GUILayout.BeginHorizontal();
			value.x = PrintFloat("", value.x, step);
			value.y = PrintFloat("", value.y, step);
			value.z = PrintFloat("", value.z, step);
			GUILayout.EndHorizontal();

			return value;
		}
		
		protected float PrintFloat(string label, float value, float step, bool newLine = false)
		{
			if(newLine) GUILayout.BeginHorizontal();
			
			if(!string.IsNullOrEmpty(label)) GUILayout.Label(label);

			// The slider range is recentred on the value every frame, so one drag moves it by at
			// most step: value 2 with step 0.5 spans 1.5 to 2.5.
			value = GUILayout.HorizontalSlider(value, value - step, value + step);
			
			float parsed;
			// The text is formatted and parsed in the invariant culture, so "1.5" works under any
			// locale; text that does not parse keeps the slider's value.
			if (float.TryParse(GUILayout.TextField(value.ToString(CultureInfo.InvariantCulture)), NumberStyles.Float, CultureInfo.InvariantCulture, out parsed))
				value = parsed;

			if(newLine) GUILayout.EndHorizontal();

			return value;
		}

		/// <summary>
		/// Parses a field's text in the current culture; text that is not a number, such as an
		/// empty field or a lone "-" typed on the way to a value, keeps the current value.
		/// </summary>
		protected static float ParseOr(string text, float current)
		{
			return float.TryParse(text, out float value) ? value : current;
		}

		protected static int ParseOr(string text, int current)
		{
			return int.TryParse(text, out int value) ? value : current;
		}

	}
}
