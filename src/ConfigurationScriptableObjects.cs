/*
 * Serializable assets describing the display layout: a list of screens, each with a display index,
 * position, name, resolution and orientation, and a list of the positions that host a HUD.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScreensConfiguration : ScriptableObject
{
    [SerializeField]
    public List<ScreenConfiguration> screens = new List<ScreenConfiguration>();
}

public class HudScreenConfiguration : ScriptableObject
{
    [SerializeField]
    public List<ScreenConfiguration.ScreenPosition> hudPositions = new List<ScreenConfiguration.ScreenPosition>();
}

[Serializable]
public class ScreenConfiguration
{
    public enum ScreenPosition { Main, Left, Right, Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Dashboard, Special, Eyes, MainRight };

    [SerializeField]
    public int displayIndex;

    [SerializeField]
    public ScreenPosition screenPosition;

    [SerializeField]
    public string name = "Name";

    /// <summary>
    /// New entries default to 1920 by 1080 pixels, portrait orientation and the name "Name".
    /// </summary>
    [SerializeField]
    public Vector2 resolution = new Vector2(1920, 1080);

    [SerializeField]
    public ScreenOrientation orientation = ScreenOrientation.Portrait;
}
