using DG.Tweening;
using RouteCreator;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using TrainingManager.UI;
using Zenject;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TrainingManager
{
/// <summary>
/// Option panel for the selected circuit-line node: width, transparency, node deletion and moving.
/// </summary>
public class CircuitLinePanelController : PanelController, IInitializable
{
    [Inject]
    private TrainingManagerEditorCircuitLinesManager _lineManager;

    [Inject]
    private ITrainingManagerEditorGlobalService tmGlobalService;

    [Inject]
    private ILocalizationService localization;

    private bool _panelAdjusted;
    private CircuitLineController _underEditionLine; // Esto es para poder restablecer el modo de edicion de la ultima linea a modificar que se guardo en nuestro linemanager.selectedSections

    [SerializeField]
    private TMPro.TMP_InputField lineWidthInputField;

    [SerializeField]
    private Slider slider;

    [SerializeField]
    private TMPro.TMP_InputField alphaInputField;

    [SerializeField]
    private List<GameObject> _dynamicButtons; // los botones de calcular en rafagas  o de eliminar nodos varian en funcion de si el punto es del inicio o de cierre de la linea en cuestion

    [SerializeField]
    private RectTransform _verticalLayoutRectTransf;

    public List<GameObject> dynamicButtons { get => _dynamicButtons; }

    public RectTransform verticalLayoutRextTransf { get => _verticalLayoutRectTransf; }

    [Inject]
    public void Initialize()
    {
        _underEditionLine = _lineManager.GetUnderEditModeLine();
        _tmSceneService.ItemOptionsPanel = this;
    }

    void Start()
    {
        SetKeyboardMapEnabled(false);
        lineWidthInputField.text = _lineManager.GetSelectedLine().lineData.LineWidth.ToString();

        // Activa o desactiva los botones en funcion de si la linea se esta acabando o no.
        bool isFirstOrLast = _lineManager._selectedNode.IsTheFirst() || _lineManager._selectedNode.IsTheLast();

        // The dynamic buttons show only when the selected node is the line's first or last.
        _dynamicButtons.ForEach(button =>
         {
             button.SetActive(isFirstOrLast);
         }
        );
    }

    public virtual void ShowMoveGizmo()
    {
        // The node is made unclickable while the move gizmo is shown.
        _lineManager._selectedNode.SetNodeUIClickable(false);

        _tmSceneService.ShowMoveGizmo(_lineManager._selectedNode.gameObject);
    }

    public void DeleteLine()
    {
        _lineManager.DeleteCircuitLine(_lineManager.GetLineFromLineId(_lineManager.GetLineIdFromSelectedNode()));
    }

    void OnDestroy()
    {
        // On close, the line under edition leaves edit mode.
        if (_lineManager.GetUnderEditModeLine().IsNotNull())
        {
            _lineManager.GetUnderEditModeLine().EditionStatus = false;
        }
    }

    #region "PANEL CONTROLLER" - VAR AND METHODS OVERWRITE

    /// <summary>
    /// Moves the panel only once per panel, left when it would spill past the right screen edge and
    /// up when it would fall below the bottom.
    /// </summary>
    public void AdjustEditItemPanelToScreen()
    {
        if (_panelAdjusted)
        {
            return;
        }

        Vector3 mousePos = _lineManager._selectedNode.pixelCoorsMousePosOnClick;
        Rect parent = (transform as RectTransform).rect;
        Rect panelRect = panel.GetComponent<RectTransform>().rect;
        // Example: parent width 200 and panel width 300 at scale 1 give 500, so a click at x 1600
        // on a 1920-wide screen moves the panel 500 left.
        float widthRect = parent.width + (panelRect.width * panel.transform.localScale.y);
        float heightRect = Mathf.Abs(panel.transform.localPosition.y) + (panelRect.height * panel.transform.localScale.y);

        if (mousePos.x + widthRect > Screen.width)
        {
            panel.transform.localPosition -= new Vector3(widthRect, 0, 0);
        }

        if (mousePos.y - heightRect < 0)
        {
            panel.transform.localPosition += new Vector3(0, heightRect - mousePos.y, 0);
        }

        _panelAdjusted = true;
    }

    public void SetLineWidth()
    {
        if (!string.IsNullOrEmpty(lineWidthInputField.text))
        {
            string text = lineWidthInputField.text;
            // A comma becomes a dot before float.Parse, so parsing uses the invariant culture;
            // invalid text throws.
            if (text.Contains(","))
                text = lineWidthInputField.text.Replace(',', '.');
            SetLineWidth(float.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public void SetLineWidth(float width)
    {
        CircuitLineController line = _lineManager.getLineFromSelectedNodeTransform();
        _lineManager.SetLineWidth(line, width);
    }

    public void UpdatealphaInputField()
    {
        alphaInputField.text = slider.value.ToString();
    }

    public void SetLineAlpha()
    {
        float alpha = slider.value;
        SetLineAlpha(alpha);
    }

    public void SetLineAlpha(float alpha)
    {
        CircuitLineController line = _lineManager.getLineFromSelectedNodeTransform();
        _lineManager.SetLineAlpha(line, alpha);
    }

    public void UpdateSliderOnInputFieldUpdate()
    {
        float value = float.Parse(alphaInputField.text.Replace(',', '.'), CultureInfo.InvariantCulture);
        // Si ha terminado de editar guardar el valor en la instancia de la línea en edición o si el usuario da click  fuera del input field.
        slider.value = Mathf.Clamp(value, 0f, 1f);
    }

    public void DeleteNode()
    {
        CircuitLineController line = _lineManager.GetLineFromLineId(_lineManager.GetLineIdFromSelectedNode());
        // A line keeps at least two nodes; deleting one more is refused with a popup.
        if (line.lineData.nodes.nodeCount == 2)
        {
            string header = _localization.Get("hud_not_available_title");
            string body = _localization.Get("locution_1931");

            _lineManager.ShowPopUp(header, body);
            return;
        }           

        _lineManager.AllSelectedRouteNodesPartOfRenderPath();
        line.DeleteNode(_lineManager._selectedNode);
        // The node is removed from the line before its object is destroyed and the selection
        // cleared.
        Destroy(_lineManager._selectedNode.gameObject);
        _lineManager._selectedNode = null;
    }

    #endregion
}
}
