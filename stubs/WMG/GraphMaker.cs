// Stand-in for Graph Maker (WMG): an axis graph and its series keep their points and settings; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class WMG_List<T> : List<T> { }

public class WMG_Legend { public bool hideLegend; }

public class WMG_Axis
{
    public float AxisMinValue, AxisMaxValue = 1f;
    public bool HideAxisArrowTopRight, hideTicks, hideLabels;
}

public class WMG_Series : MonoBehaviour
{
    public enum comboTypes { line, bar }
    public comboTypes comboType;
    public bool hidePoints, hideLines, useSecondYaxis;
    public Color pointColor, lineColor;
    public float pointWidthHeight = 5f, lineScale = 1f;
    public WMG_List<Vector2> pointValues = new WMG_List<Vector2>();
    public bool realTimeRunning { get; private set; }
    public void StartRealTimeUpdate() { realTimeRunning = true; }
    public void StopRealTimeUpdate() { realTimeRunning = false; }
}

public class WMG_Axis_Graph : MonoBehaviour
{
    public WMG_Axis xAxis = new WMG_Axis();
    public WMG_Legend legend = new WMG_Legend();
    public WMG_Series addSeries() => new GameObject("Series").AddComponent<WMG_Series>();
}
