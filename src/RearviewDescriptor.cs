/*
 * Sets up one rearview mirror. After injection it waits for the main vehicle, or runs at once when
 * a replay service was injected. It swaps targetRenderTexture for the vehicle's texture of the
 * same name and finds the renderer whose material name contains that name. It parents the injected
 * rearview camera here and renders it into the texture. It then registers with the rearview
 * service, optionally spawns a world-space canvas under the camera, sets IsReady and raises
 * OnReady. OnDestroy detaches the texture from the camera and releases it.
 */
using System;
using UnityEngine;
using TellaDor.Services;
using TellaDor.HUD;
using VehicleDynamics;
using Zenject;

public class RearviewDescriptor : MonoBehaviour
{
    [SerializeField]
    private string descriptionKey = string.Empty;
    public string DescriptionKey { get { return this.descriptionKey; } }

    [SerializeField]
    private string idConfig = string.Empty;
    public string IdConfig { get { return this.idConfig; } }

    [SerializeField]
    private int idOrder = 0;
    public int IdOrder { get { return this.idOrder; } }

    [Inject]
    private IRearviewService _rearviewService;

    [Inject]
    private IVehicleService vehicleService;
    [InjectOptional]
    private ISceneReplayService replayService;

    [Inject]
    private RearviewCameras rearviewCamera;
    public RearviewCameras RearviewCamera { get { return this.rearviewCamera; } }

    [SerializeField]
    private bool hasCanvas = false;

    [SerializeField]
    private GameObject canvasPrefab;
    [SerializeField]
    private bool isRightRearview = false;

    public bool isRearViewVRAdjustable = false;
    public bool InvertHAxis = false;
    public bool InvertVAxis = false;
    public RenderTexture targetRenderTexture;
    public Renderer rearviewRenderer;
    public bool IsCullingRearview = true;

    [Inject]
    DiContainer container;

    GameObject goCanvas;

    public bool IsReady { get; set; }
    public event Action OnReady;

    #region METHODS
    [Inject]
    private void AddRearview()
    {
        // If ZenJect injection
        if (ObjectUtil.IsNull(replayService))
        {
            vehicleService.SubscribeVehicleReady(Init);
        }
        else
        {
            // If replay injection
            Init();
        }
    }

    private void Init()
    {
        // The texture lookup must come before SetRenderTexture so the camera targets the vehicle's
        // texture instance rather than the serialized one.
        GetTextureFromVehicle();
        AddChild(rearviewCamera.transform);
        rearviewCamera.InvertHAxis = InvertHAxis;
        rearviewCamera.InvertVAxis = InvertVAxis;
        SetRenderTexture();

        // Registration happens only after the camera is parented and its texture set, so the
        // service sees a configured rearview.
        _rearviewService.AddRearview(this);

        // Canvas
        if (hasCanvas && ObjectUtil.IsNotNull(canvasPrefab))
        {
            AddCanvas();
        }

        IsReady = true;

        if (ObjectUtil.IsNotNull(OnReady))
        {
            OnReady.Invoke();
        }
    }

    private void GetTextureFromVehicle()
    {
        var rearviewContainer = ObjectUtil.IsNull(replayService) ? vehicleService.MainVehicle.GetComponentInVehicle<VehicleRearviewsDescriptor>() : replayService.FindReplayObjectOfType<VehicleRearviewsDescriptor>();

        // The serialized targetRenderTexture acts only as a name key. It is replaced by the
        // vehicle's texture with the same name, and kept as is if none matches. If it is null,
        // every entry is skipped.
        foreach (var texture in rearviewContainer.rearviews)
        {

            if (ObjectUtil.IsNull(texture) || ObjectUtil.IsNull(targetRenderTexture))
            {
                continue;
            }

            if (texture.name != targetRenderTexture.name)
            {
                continue;
            }

            targetRenderTexture = texture;
            break;
        }

        // Surface Renderer
        foreach (var rend in rearviewContainer.rearviewsRenderers)
        {

            foreach (var material in rend.sharedMaterials)
            {

                if (ObjectUtil.IsNull(material))
                {
                    Debug.LogError("Hay materiales nulos en " + rend.name);
                    continue;
                }

                if (ObjectUtil.IsNotNull(targetRenderTexture) && material.name.Contains(targetRenderTexture.name))
                {
                    rearviewRenderer = rend;
                    break;
                }
            }
        }
    }

    private void AddCanvas()
    {
        goCanvas = container.InstantiatePrefab(canvasPrefab);
        goCanvas.transform.parent = rearviewCamera.transform;

        Canvas canvas = goCanvas.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.WorldSpace;
        canvas.worldCamera = rearviewCamera.GetComponent<Camera>();
        canvas.planeDistance = 0.2f;

        // Left mirrors turn the canvas's first child 180 degrees around Y. Both sides pass the
        // flag to that child's panel handler, which must exist on it.
        if (!isRightRearview)
        {
            goCanvas.transform.GetChild(0).localEulerAngles = new Vector3(0.0f, 180f, 0.0f);
        }

        goCanvas.transform.GetChild(0).GetComponent<IG_RearviewPanelHandler>().isRightRearview = isRightRearview;
    }

    /// <summary>
    /// Reparents t and zeroes its local pose, so t sits exactly at this transform's position and
    /// orientation.
    /// </summary>
    public void AddChild(Transform t)
    {
        t.parent = this.transform;
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
    }

    private void SetRenderTexture()
    {
        rearviewCamera.gameObject.GetComponent<Camera>().targetTexture = targetRenderTexture;
    }

    private void OnDestroy()
    {
        // The camera's target is cleared before release, so the camera no longer points at the
        // texture being freed.
        rearviewCamera.gameObject.GetComponent<Camera>().targetTexture = null;

        if (targetRenderTexture != null)
        {
            targetRenderTexture.Release();
        }
        targetRenderTexture = null;
    }
    #endregion
}
