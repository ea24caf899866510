/*
 * Supplies editor colours through static getters that choose between two fixed palettes according
 * to Application.HasProLicense(), so callers read one property and get the Pro or non-Pro value
 * without branching themselves. Each getter pairs a field from the first block with its
 * counterpart from the pro block.
 */
using UnityEngine;

/// <summary>
/// Colors tools.
/// </summary>
public class ColorsTools
{
	/// <summary>
	/// Non-Pro palette: each channel is a 0–255 byte value divided by 255.0f, so 51/255 gives 0.2
	/// and 156/255 about 0.61, with alpha left at 1.
	/// </summary>
	static readonly Color greyHeaderColor = new Color(51/255.0f,51/255.0f,51/255.0f);
	static readonly Color greyHeaderTableColor = new Color(156/255.0f, 156/255.0f, 156/255.0f);
	static readonly Color redColor = new Color(187/255.0f, 110/255.0f, 110/255.0f);
	static readonly Color yellowColor = new Color(184/255.0f, 178/255.0f, 128/255.0f);
	static readonly Color greenColor = new Color(136/255.0f, 153/255.0f, 134/255.0f);
	static readonly Color buttonColor = new Color(202/255.0f, 202/255.0f, 202/255.0f);
	/// <summary>
	/// Given directly as 0.8, which is 204 on the byte scale, against 91 for the Pro panel.
	/// </summary>
	static readonly Color modifierPanel = new Color(0.8f, 0.8f, 0.8f);
	static readonly Color selectedDaytime = new Color(147/255.0f, 144/255.0f, 93/255.0f);
	static readonly Color unselectedDaytime = new Color(0.4f, 0.4f,0.4f);

	/// <summary>
	/// Pro palette: only the table header (106 vs 156), button (176 vs 202) and modifier panel
	/// differ from the non-Pro values. The other six pairs hold identical values, so changing just
	/// one field of such a pair makes the two editions differ.
	/// </summary>
	static readonly Color proGreyHeaderColor = new Color(51/255.0f,51/255.0f,51/255.0f);
	static readonly Color proGreyHeaderTableColor = new Color(106/255.0f,106/255.0f,106/255.0f);
	static readonly Color proRedColor = new Color(187/255.0f, 110/255.0f, 110/255.0f);
	static readonly Color proYellowColor = new Color(184/255.0f, 178/255.0f, 128/255.0f);
	static readonly Color proGreenColor = new Color(136/255.0f, 153/255.0f, 134/255.0f);
	static readonly Color proButtonColor = new Color(176/255.0f, 176/255.0f, 176/255.0f);
	static readonly Color proModifierPanel = new Color(91/255.0f,91/255.0f,91/255.0f);
	static readonly Color proSelectedDaytime = new Color(147/255.0f, 144/255.0f, 93/255.0f);
	static readonly Color proUnselectedDaytime = new Color(0.4f, 0.4f,0.4f);

	public static Color GreyHeaderColor 
    {
		get
        {
			// The licence is checked on every read rather than cached, so each access makes one
			// call and reflects the licence state at that moment.
			return Application.HasProLicense()? proGreyHeaderColor : greyHeaderColor;
		}
	}

	public static Color GreyHeaderTableColor
	{
		get
		{
			return Application.HasProLicense()? proGreyHeaderTableColor : greyHeaderTableColor;
		}
	}

	public static Color RedColor
    {
		get
        {
			return Application.HasProLicense()? proRedColor : redColor;
		}
	}

	public static Color YellowColor
    {
		get
        {
			return Application.HasProLicense()? proYellowColor : yellowColor;
		}
	}

	public static Color GreenColor
    {
		get
        {
			return Application.HasProLicense()? proGreenColor : greenColor;
		}
	}

	public static Color ButtonColor
    {
		get
        {
			return Application.HasProLicense()? proButtonColor : buttonColor;
		}
	}

	public static Color ModifierPanel
    {
		get
        {
			return Application.HasProLicense()? proModifierPanel : modifierPanel;
		}
	}

	public static Color SelectedDaytime
	{
		get
		{
			return Application.HasProLicense()? proSelectedDaytime : selectedDaytime;
		}
	}

	public static Color UnselectedDaytime
	{
		get
		{
			return Application.HasProLicense()? proUnselectedDaytime : unselectedDaytime;
		}
	}
}
