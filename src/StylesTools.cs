/*
 * Holds GUI style names as static strings, grouped into labels, buttons, popup and boxes, and
 * modifier-button states, so callers refer to a field instead of repeating the literal.
 */
using UnityEngine;

/// <summary>
/// Styles tools.
/// </summary>
public class StylesTools
{
	/// <summary>
	/// Each value equals its field name. Renaming a field leaves its string unchanged, while
	/// editing a string changes the key that every caller uses.
	/// </summary>
	public static readonly string
        labelSubtitle = "labelSubtitle",
        labelModifierTitle = "labelModifierTitle",
        enumLabel = "enumLabel",
		labelHeader = "labelHeader",
        labelTable = "labelTable",
		labelModifiersPanels = "labelModifiersPanels",
		labelDaytimeSelected = "labelDaytimeSelected",
		labelDaytimeUnselected = "labelDaytimeUnselected",
		labelValid = "labelValid",
		labelInvalid = "labelInvalid",

		buttonV = "buttonV",
        buttonX = "buttonX",
        buttonSave ="buttonSave",
        buttonOptions = "buttonOptions",
		buttonOptionsModifier = "buttonOptionsModifier",
        buttonNewLoad = "buttonNewLoad",
		buttonDefault = "buttonDefault",

		enumPopup = "enumPopup",    
		boxModifier = "boxModifier",
		boxModifiersPanels = "boxModifiersPanels",

		unchargedModifierButton = "unchargedModifierButton",
		chargedModifierButton = "chargedModifierButton",
		modifiedModifierButton = "modifiedModifierButton",
		selectedModifierButton = "selectedModifierButton";
}
