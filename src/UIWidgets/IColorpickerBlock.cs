using UnityEngine;

namespace UIWidgets
{
	/// <summary>
	/// Interface of block.
	/// </summary>
	public interface IColorpickerBlock
	{
		/// <summary>
		/// Gets or sets the input mode.
		/// </summary>
		/// <value>The input mode.</value>
		ColorPickerInputMode InputMode { get; set; }

		/// <summary>
		/// Gets or sets palette mode.
		/// </summary>
		ColorPickerPaletteMode PaletteMode { get; set; }

		/// <summary>
		/// Event called when block with RGB color input type changes color.
		/// </summary>
		ColorRGBChangedEvent OnChangeRGB { get; }

		/// <summary>
		/// Event called when block with HSV color input type changes color.
		/// </summary>
		ColorHSVChangedEvent OnChangeHSV { get; }

		/// <summary>
		/// Event called when block's opacity changes.
		/// </summary>
		ColorAlphaChangedEvent OnChangeAlpha { get; }

		/// <summary>
		/// Init this instance.
		/// </summary>
		void Init();

		/// <summary>
		/// Set color.
		/// </summary>
		/// <param name="color">Color.</param>
		void SetColor(Color32 color);

		/// <summary>
		/// Set color.
		/// </summary>
		/// <param name="color">Color.</param>
		void SetColor(ColorHSV color);
	}
}
