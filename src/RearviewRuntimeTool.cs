/*
 * Runtime tool toggled by the input named cameraToolInputName. Each press re-finds the rearview
 * objects by fixed scene names, records their X scale, and flips shouldShow. Resolve destroys the
 * component when no input service is injected. Otherwise it subscribes to the button at once, or
 * when the service becomes ready. WriteFile builds semicolon-separated lines: the general scale
 * factor, then each found rearview's name, local position, local Euler rotation and captured
 * scale. It hands them to WriteTempFileUtils for Temp/CameraAndRearviews.csv.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class RearviewRuntimeTool : MonoBehaviour
{

    /// <summary>
    /// rearViews and scaleFactors are parallel lists: scaleFactors[i] holds rearViews[i]'s X scale
    /// at load time. LoadRearview always appends to both together.
    /// </summary>
    private List<GameObject> rearViews = new List<GameObject>();
    private List<float> scaleFactors = new List<float>();
    private const int cameraToolInputName = 96;

    private const string LeftRvName = "RearViewLeft_bn";
    private const string RightRvName = "RearViewRight_bn";
    private const string TopFrontRvName = "RearViewFrontSup_bn";
    private const string TopRightRvName = "RearViewLatSup_bn";

    private const string RearviewBackInterior = "RearviewBackInterior_bn";
    private const string RearviewFrontInterior = "RearviewFrontInterior_bn";
    private const string RearviewCenterInterior = "RearViewCenter_bn";
    private const string RearviewMidInterior = "RearViewMid_bn";

    [Inject]
    private IInputService inputService;

    private bool shouldShow = false;
    private Vector2 scrollPosition;
    private float scaleFactor = 1.0f;

    [Inject]
    private void Resolve(IInputService input)
    {
        inputService = input;

        // With no input service the tool removes itself. OnDestroy then skips unsubscribing
        // because inputService is null.
        if (inputService == null)
        {
            Destroy(this);
            return;
        }

        if (inputService.IsServiceReady)
        {
            OnInputReady(null);
            return;
        }

        inputService.OnServiceReady += OnInputReady;
    }

    private void OnInputReady(IService service)
    {
        // Null means the call came from Resolve, not from the event, so there is no event
        // subscription to remove.
        if (service != null)
        {
            inputService.OnServiceReady -= OnInputReady;
        }

        inputService.SubscribeButtonPressed(OnButtonPressed, cameraToolInputName);
    }

    private void LoadRearviews()
    {
        // Clearing first keeps repeated presses from stacking duplicates. Names missing from the
        // scene are skipped, so the lists can hold anywhere from zero to eight entries.
        rearViews.Clear();
        scaleFactors.Clear();

        LoadRearview(LeftRvName);
        LoadRearview(RightRvName);
        LoadRearview(TopFrontRvName);
        LoadRearview(TopRightRvName);
        LoadRearview(RearviewBackInterior);
        LoadRearview(RearviewFrontInterior);
        LoadRearview(RearviewCenterInterior);
        LoadRearview(RearviewMidInterior);
    }

    private void OnDestroy()
    {
        // The tool may be destroyed before the input service is ready, so both subscriptions go.
        if (inputService != null)
        {
            inputService.OnServiceReady -= OnInputReady;
            inputService.UnsubscribeButtonPressed(OnButtonPressed, cameraToolInputName);
        }

        rearViews.Clear();
        rearViews = null;
        scaleFactors.Clear();
        scaleFactors = null;
    }

    private void LoadRearview(string name)
    {
        GameObject rv = GameObject.Find(name);

        if (ObjectUtil.IsNull(rv))
        {
            return;
        }

        rearViews.Add(rv);
        // Only the X component of local scale is stored, as a single scale factor per rearview.
        scaleFactors.Add(rearViews.Last().transform.localScale.x);
    }

    private void OnButtonPressed(InputEventData inputEventData)
    {
        // The list is rebuilt on every press, whether the press shows or hides the tool.
        LoadRearviews();

        shouldShow = !shouldShow;
    }

    private void WriteFile()
    {
        List<string> data = new List<string>();

        data.Add("Rearview Options");

        data.Add("General Scale Factor;" + scaleFactor.ToString());

        // The index is shared across the two lists, so this relies on them always having equal
        // length.
        for (int i = 0; i < rearViews.Count; i++)
        {
            data.AddRange(WriteRearview(rearViews[i], scaleFactors[i]));
        }

        WriteTempFileUtils.WriteFile("Temp/CameraAndRearviews.csv", data);
    }

    /// <summary>
    /// Example: a rearview at local position (1, 0.5, 2) yields its name line, then "Local
    /// Position;1;0.5;2", a rotation line, and "Scale Factor;" followed by its captured scale.
    /// </summary>
    private List<string> WriteRearview(GameObject rearview, float scale)
    {
        List<string> data = new List<string>();

        data.Add(rearview.name);

        data.Add("Local Position;" + rearview.transform.localPosition.x + ";" + rearview.transform.localPosition.y + ";" + rearview.transform.localPosition.z);
        data.Add("Local Rotation;" + rearview.transform.localEulerAngles.x + ";" + rearview.transform.localEulerAngles.y + ";" + rearview.transform.localEulerAngles.z);
        data.Add("Scale Factor;" + scale.ToString());

        return data;
    }
}
