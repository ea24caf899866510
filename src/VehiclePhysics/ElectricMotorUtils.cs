using UnityEngine;
using System;
using NorvoVia;


namespace VehiclePhysics
{


public static class ElectricMotorUtils
{
	public static float EvaluateTorque (float input, float rpm, ElectricMotor.Settings torqueMap)
	{
		float throttlePosition = SplitThrottlePosition(input);
		// Scales the 0..1 brake split to the 0..maxBrakePressure range (0..100) passed to the
		// torque map.
		float brakePosition = SplitBrakePosition(input) * maxBrakePressure;

		float torque = torqueMap.GetElectricalTorque(rpm, throttlePosition, brakePosition, 1.0f);

		float efficiency = torqueMap.GetEfficiencyFactor(rpm);	// Efficiency correction

		// Positive torque is multiplied by efficiency and negative torque is divided by it, so
		// losses always lower drive torque and deepen regen torque. With efficiency 0.9, 100
		// becomes 90 and -50 becomes about -55.6. Efficiency must stay above zero while torque is
		// negative.
		return (torque >= 0) ? (torque * efficiency) : (torque / efficiency);
	}


	public static float EvaluateMaxTorque (float input, float maxRpm, Func<float, float, float> evaluateTorqueFn, int resolution = 20)
	{
		float rpm0 = 0.0f;
		float maxTorque = evaluateTorqueFn(input, rpm0);

		for (int i = 1; i <= resolution; i ++) {
			// Samples run from 0 to maxRpm inclusive, so resolution + 1 points are taken. With
			// maxRpm 8000 and resolution 20, the step is 400 rpm. With resolution 0, only 0 rpm is
			// sampled.
			float rpm = maxRpm * i / resolution;
			float torque = evaluateTorqueFn(input, rpm);

			if (torque > maxTorque)
				maxTorque = torque;
		}

		return maxTorque;
	}


	public static float EvaluateMinTorque (float input, float maxRpm, Func<float, float, float> evaluateTorqueFn, int resolution = 20)
	{
		float rpm0 = 0.0f;
		float minTorque = evaluateTorqueFn(input, rpm0);

		for (int i = 1; i <= resolution; i ++) {
			float rpm = maxRpm * i / resolution;
			float torque = evaluateTorqueFn(input, rpm);

			if (torque < minTorque)
				minTorque = torque;
		}

		return minTorque;
	}


	public static void PlotTorqueMap (TextureCanvas canvas, float maxRange, Func<float, float, float> evaluateTorqueFn)
	{
		float minTorque = EvaluateMinTorque(-1.0f, maxRange, evaluateTorqueFn);	// Test with fully opened regen
		float maxTorque = EvaluateMaxTorque(1.0f, maxRange, evaluateTorqueFn);	// Test with fully opened acceleration

		// Prevent too small graphs
		minTorque = MathUtility.Min(-minTorqueRange, minTorque);
		// Keeps the vertical range at least -10..10 so the viewport height is never zero.
		maxTorque = MathUtility.Max(minTorqueRange, maxTorque);

		canvas.rect = ComputeViewport(maxRange, minTorque, maxTorque);

		DrawGridAndAxis(canvas);
		PlotCurves(canvas, evaluateTorqueFn);
	}


	static void PlotCurves (TextureCanvas canvas, Func<float, float, float> evaluateCurveFn, bool showZeroInputCurve = true)
	{
		float xMax = canvas.rect.xMax;

		// Only inputs 0.1..0.9 are drawn here. Full and zero input are drawn last so they stay on
		// top.
		for (int i = 1; i < numCurves; i ++) {
			float input = (float)i / numCurves;

			// Regen
			canvas.color = (evaluateCurveFn(input, 0) >= 0) ? secondaryMotorCurveColor : secondaryRegenCurveColor;
			canvas.Function(rpm => evaluateCurveFn(input, rpm), 0, xMax);

			// Brake+regen
			canvas.color = secondaryBrakeRegenCurveColor;
			canvas.Function(rpm => evaluateCurveFn(-input, rpm), 0, xMax);
		}

		// Main motor curve
		canvas.color = mainMotorCurveColor;
		canvas.Function(rpm => evaluateCurveFn(1, rpm), 0, xMax);

		// Main brake+regen curve
		canvas.color = mainBrakeRegenCurveColor;
		canvas.Function(rpm => evaluateCurveFn(-1, rpm), 0, xMax);

		// Main regen curve
		if (showZeroInputCurve) {
			canvas.color = mainRegenCurveColor;
			canvas.Function(rpm => evaluateCurveFn(0, rpm), 0, xMax);
		}
	}


	static void DrawGridAndAxis (TextureCanvas canvas, bool partialXAxis = true)
	{
		// The spacing is derived from the vertical torque range. A height of 444 gives 100 for
		// main lines and 10 for secondary lines.
		float mainDeltaRpm = GetAdaptiveDelta(canvas.rect.height);
		float secondaryDeltaRpm = mainDeltaRpm / 10;

		canvas.color = secondaryGridColor;
		canvas.Grid(100, secondaryDeltaRpm);

		canvas.color = mainGridColor;
		canvas.Grid(1000, mainDeltaRpm);

		canvas.color = axisColor;
		if (partialXAxis)
			canvas.Line(canvas.rect.xMin, 0, 0, 0);
		else
			canvas.HorizontalLine(0);

		canvas.VerticalLine(0);
	}


	// Get an adaptive RPM delta to draw grid lines and RPM graduations
	// so they are better visible and don't overlap

	static float GetAdaptiveDelta (float maxValue)
	{
		float delta;

		// Thresholds at 11 times a power of ten keep about 10 to 110 lines per step.
		if (maxValue < 11) delta = 1f;
		else if (maxValue < 110) delta = 10f;
		else if (maxValue < 1100) delta = 100f;
		else if (maxValue < 11000) delta = 1000f;
		else delta = 10000f;

		return delta;
	}


	// Common conversion methods for opening and brake parameters

	public static float SplitThrottlePosition (float input)
	{
		// Input runs -1..1. Only the positive part counts as throttle, so throttle and brake are
		// never both above zero.
		return Mathf.Clamp01(input);
	}


	public static float SplitBrakePosition (float input)
	{
		return Mathf.Clamp01(-input);
	}


	// Get viewport with the current aspect ratio, with horizontal RPM range starting at 0 (zero)
	// and vertical torque range respecting the range of two poles.

	private static Rect ComputeViewport (float horizontalMax, float functionMin, float functionMax)
	{
		// Prevent too small graphs
		horizontalMax = Mathf.Max(horizontalMax, minRpmRange);

		Vector2 horizontalOffsetAndRange = ComputeHorizontalOffsetAndRange(horizontalMax);
		Vector2 verticalOffsetAndRange = ComputeVerticalOffsetAndRange(functionMin, functionMax);

		// Rect is: x offset, y offset, width and height
		return new Rect(-horizontalOffsetAndRange.x, -verticalOffsetAndRange.x, horizontalOffsetAndRange.y, verticalOffsetAndRange.y);
	}


	private static Vector2 ComputeHorizontalOffsetAndRange (float horizontalMax)
	{
		// The horizontal screen space has additional space to the right of the torque axis. We take that
		// into account to obtain the real range of the x axis.

		float horizontalUITotal = 1.0f - verticalRulerX - rightMarginX;	// X span of the plot (minus rulers and margins)

		// The plot covers 0.93 of the width, so 8000 rpm gives a range of 8602 and an offset of
		// 344 left of the torque axis.
		float horizontalRange = horizontalMax / horizontalUITotal;		// X range of the viewport
		float horizontalOffset = horizontalRange * verticalRulerX;		// X offset of the viewport

		return new Vector2(horizontalOffset, horizontalRange);
	}


	private static Vector2 ComputeVerticalOffsetAndRange (float functionMin, float functionMax)
	{
		float verticalUITotal = 1.0f - horizontalHeaderY - horizontalRulerY;	// Y span of the plot (minus headers and rulers)

		float verticalRange = (functionMax - functionMin) / verticalUITotal;	// Y range of the viewport
		// With min -100 and max 300, the range is 400 / 0.9 = 444.4 and the offset is 444.4 * 0.05
		// + 100 = 122.2. This leaves 22.2 of ruler space below the minimum.
		float verticalOffset = verticalRange * horizontalRulerY - functionMin;	// Y offset of the viewport

		return new Vector2(verticalOffset, verticalRange);
	}


	private static int numCurves = 10;

	private static Color mainMotorCurveColor = GColor.accentGreen;
	private static Color secondaryMotorCurveColor = mainMotorCurveColor * 0.45f;

	private static Color mainRegenCurveColor = GColor.accentBlue;
	private static Color secondaryRegenCurveColor = mainRegenCurveColor * 0.45f;

	private static Color mainBrakeRegenCurveColor = GColor.accentRed;
	private static Color secondaryBrakeRegenCurveColor = mainBrakeRegenCurveColor * 0.45f;

	private static Color mainGridColor = GColor.green * 0.4f;
	private static Color secondaryGridColor = GColor.green * 0.2f;
	private static Color axisColor = GColor.white * 0.5f;

	private static float minTorqueRange = 10.0f;
	private static float minRpmRange = 20.0f;

	private static float verticalRulerX = 0.04f;
	private static float rightMarginX = 0.03f;
	private static float horizontalHeaderY = 0.05f;
	private static float horizontalRulerY = 0.05f;

	private static float maxBrakePressure = 100.0f;
}


}	// namespace VehiclePhysics
