using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Graph : MonoBehaviour
{

    [SerializeField] private GameObject emptygraphPrefab;
    private WMG_Axis_Graph graph;

    // Maps a channel ID to its series in the graph
    private Dictionary<int, WMG_Series> seriesDict;

    public float lengthX = 5f;

    // Create a new channel in the graph
    // Colors and sets stuff
    public void CreateChannel(int id, Color c, bool useSecondYaxis)
    {
        // A duplicate id is ignored and the first color and axis are kept.
        if (seriesDict.ContainsKey(id)) return;
        WMG_Series series = graph.addSeries();
        series.hidePoints = false;
        series.pointColor = c;
        series.pointWidthHeight = 10;
        series.lineScale = 1;
        series.lineColor = c;
        series.comboType = WMG_Series.comboTypes.bar;
        series.useSecondYaxis = useSecondYaxis;
        seriesDict.Add(id, series);
    }

    /// <summary>
    /// Throws for an id without a channel. x values must be added in ascending order for Refresh to
    /// trim correctly.
    /// </summary>
    public void AddPoint(int id, Vector2 point)
    {
        // add new point
        seriesDict[id].pointValues.Add(point);
    }

    // Sets the visiblity of channel id's series
    // Checks if the id exists in the graph, because sometimes you can toggle a channel and the
    // corresponding series won't show up due to async creation of the channel
    // Also checks if the channel is enabled in hierarchy (because graph object could be hidden)
    public void SetChannelVisible(int id, bool isVisible)
    {
        if (seriesDict.ContainsKey(id) && seriesDict[id].isActiveAndEnabled) seriesDict[id].hideLines = seriesDict[id].hidePoints = !isVisible;
    }

    // Set the Channel id to be visible
    public void ShowChannel(int id)
    {
        SetChannelVisible(id, true);
    }

    // Set the Channel id to be invisible
    public void HideChannel(int id)
    {
        SetChannelVisible(id, false);
    }

    /// <summary>
    /// Flips only the lines, not the points, and throws for an unknown id.
    /// </summary>
    public void ToggleChannel(int id)
    {
        seriesDict[id].hideLines = !seriesDict[id].hideLines;
    }

    /// <summary>
    /// seriesDict is created here, so CreateChannel and the other methods must run after Awake.
    /// </summary>
    private void Awake()
    {
        GameObject graphobj = Instantiate(emptygraphPrefab, this.transform, false);
        graph = graphobj.GetComponent<WMG_Axis_Graph>();

        // Hide the Legend
        graph.legend.hideLegend = true;
        seriesDict = new Dictionary<int, WMG_Series>();
        SetupXAxis();
        
    }

    /// <summary>
    /// The view starts at 0..lengthX. Changing lengthX later only takes effect through Refresh.
    /// </summary>
    private void SetupXAxis()
    {
        graph.xAxis.AxisMaxValue = lengthX;
        graph.xAxis.AxisMinValue = 0;
        graph.xAxis.HideAxisArrowTopRight = false;
        graph.xAxis.hideTicks = true;
        graph.xAxis.hideLabels = true;
    }

    // fixes graph so that it displays and deletes all points from before the min value
    public void Refresh()
    {
        // Update the view min
        float maxXVal = GetMaxXValue();
        graph.xAxis.AxisMaxValue = maxXVal;

        // Example: with lengthX 5 and a newest x of 12.3, the view becomes 7.3..12.3 and points at
        // or below 7.3 are dropped.
        float minVal = maxXVal - lengthX ;
        graph.xAxis.AxisMinValue = minVal;

        RemoveValuesLessThan(minVal);
    }

    // helper function for Refresh
    private void RemoveValuesLessThan(float min)
    {
        foreach (var p in seriesDict)
        {
            WMG_List<Vector2> points = p.Value.pointValues;
            // find first point with x > min
            int ind = 0;
            // Stops at the first x above min, so this relies on points being in ascending x order.
            while (ind < points.Count)
            {
                if (points[ind].x > min) break;
                ind++;
            }

            // remove all points with x <= min
            points.RemoveRange(0, ind);
        }
    }

    // helper function for Refresh
    private float GetMaxXValue()
    {
        // Starting from the current maximum means the window never moves backward.
        float ans = graph.xAxis.AxisMaxValue;
        foreach (var p in seriesDict)
        {
            WMG_List<Vector2> points = p.Value.pointValues;
            if (points.Count == 0) continue;

            // get the last point, which should have the max x value
            int last = points.Count - 1;
            float newVal = points[last].x;
            if (newVal > ans) ans = newVal;
        }
        return ans;
    }

    // pause Graph by stopping all the real time updates
    public void PauseGraph()
    {
        foreach (var p in seriesDict.Values)
        {
            p.StopRealTimeUpdate();
        }
    }

    // play Graph by starting all the real time updates
    public void PlayGraph()
    {
        foreach (var p in seriesDict.Values)
        {
            p.StartRealTimeUpdate();
        }
    }

}
