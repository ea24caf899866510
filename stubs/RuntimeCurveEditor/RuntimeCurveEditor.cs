// Stand-in for the Runtime Curve Editor asset: holds the curve it edits; no editing window is drawn, so the curve comes back unchanged.
using UnityEngine;

public class RuntimeCurveEditor
{
    private readonly AnimationCurve curve;
    public RuntimeCurveEditor(AnimationCurve curve) { this.curve = curve; }
    public void Init() { }
    public AnimationCurve ModifyCurve() => curve;
}
