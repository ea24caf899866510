/*
 * Puts a RalleriaDiagnosticsChart in as the custom chart of the performance display on this
 * object.
 */
using UnityEngine;
using VehiclePhysics;

[RequireComponent(typeof(VPPerformanceDisplay))]
public class RalleriaDisplay : MonoBehaviour 
{
    private VPPerformanceDisplay display;
	private RalleriaDiagnosticsChart ralleriaDiagnostics;

	void Awake()
	{
		ralleriaDiagnostics = new RalleriaDiagnosticsChart();
		display = GetComponent<VPPerformanceDisplay>();
	}

	void Start () 
	{
		// Assigned in Start, after Awake has created the chart and found the display.
		display.customChart = ralleriaDiagnostics;
	}
}
