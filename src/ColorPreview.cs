/*
 * Keeps a color picker and an alpha slider in step with a circuit line held by the injected line
 * manager. On Start it reads the line's color, converts it to hue, saturation and value for the
 * picker, and loads its clamped alpha into the slider; after that, each picker change is written
 * back to the selected line.
 */
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ColorPreview : MonoBehaviour
{
    [Inject]
    private TrainingManagerEditorCircuitLinesManager _lineManager;
    public ColorPickerTM colorPicker;
    public Slider alphaSlider;



    // Start is called before the first frame update
    void Start()
    {
        colorPicker.onColorChanged += OnColorChanged;
        UpdateColorPickerFromLineColor();
        UpdateAlphaSliderFromLineColor();
    }

    public void OnColorChanged(Color c)
    {
        _lineManager.SetLineRendererColor(_lineManager.GetSelectedLine(), c);
    }

    private void UpdateColorPickerFromLineColor()
    {
        RouteCreator.CircuitLineController line = _lineManager.getLineFromSelectedNodeTransform();
        // RGBToHSV drops alpha, so the slider reads alpha on its own.
        Color.RGBToHSV(_lineManager.GetLineColor(line), out float H, out float S, out float V);
        colorPicker.ApplyColor(H, S, V);
    }

    private void UpdateAlphaSliderFromLineColor()
    {
        RouteCreator.CircuitLineController line = _lineManager.getLineFromSelectedNodeTransform();
        float alpha = _lineManager.GetLineAlpha(line);

        alphaSlider.value = Mathf.Clamp(alpha, 0, 1);
    }


    private void OnDestroy()
    {
        // The picker may already be destroyed, so the handler is removed only if the picker still
        // exists.
        if (colorPicker != null)
            colorPicker.onColorChanged -= OnColorChanged;
    }
}
