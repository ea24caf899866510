/*
 * Extends the asset options for indication objects, whose record also holds a size, a vertical
 * flag and a color index. InitItem reads the record using the root name's id and applies its size
 * to the root. It also strips emission from every child mesh material, places new items and sets
 * opacity from the enable toggle. The vertical toggle moves the root by verticalDistanceToFloor,
 * rotates it 90 degrees about x, and writes both back through MoveItem and RotateItem. This
 * panel's own scale is kept at the inverse of the root's, cancelling the root's scale.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using TrainingManager;

public class IndicationController : AssetController
{
    private enum BlendMode
    {
        Opaque,
        Transparent
    }

    [Header("Indication")] [SerializeField]
    private Toggle verticalToggle;

    public static float VerticalDistanceToFloor => verticalDistanceToFloor;

    /// <summary>
    /// A const is not serialized by Unity, so this stays 3 whatever the Inspector shows.
    /// </summary>
    [SerializeField] private const float verticalDistanceToFloor = 3f;
    [SerializeField] private TMP_Dropdown colorDropdown;
    [SerializeField] private GameObject colorOptionRow;
    [SerializeField] private GameObject noPassIndicationPrefab;

    private GameObject assetPrefab;
    /// <summary>
    /// Alpha of every child material while the indication is disabled.
    /// </summary>
    private const float _invisibleHaloAlpha = 0.25f;
    private List<MeshRenderer> _indicatioRenderers;

    public override void InitItem()
    {
        InitItem(false);
    }

    private void InitItem(bool restoring)
    {
        var aName = transform.root.gameObject.name.Split('_');
        _aId = Convert.ToInt32(aName.Last());
        Asset = _tmGlobalService.TMAssetsManager.GetItem(_aId);

        assetPrefab = transform.root.gameObject;
        assetPrefab.transform.localScale = Asset.Size;
        _indicatioRenderers = assetPrefab.GetComponentsInChildren<MeshRenderer>().ToList();
        // Reading .material gives each renderer its own material instance, so these changes do not
        // touch shared material assets.
        _indicatioRenderers.ForEach(renderer => renderer.material.DisableKeyword("_EMISSION"));


        // A restored record already has its position and angle, so initial placement is skipped.
        if (!restoring)
        {
            PlaceInitial();
        }

        SetTransparency(enableToggle.isOn);

        // Indications whose root name contains the no-pass prefab name have no color option.
        // Restore skips SetColor for them as well.
        if (assetPrefab.name.Contains(noPassIndicationPrefab.name))
        {
            colorOptionRow.SetActive(false);
        }
    }

    public override void Restore(TMAsset asset)
    {
        Asset = asset;
        ReadScripts();
        InitItem(true);

        transform.localEulerAngles = Vector3.zero;
        // Inverse of the root size, so (2,1,4) gives (0.5,1,0.25). A zero component yields
        // infinity.
        var newScale = new Vector3(1 / Asset.Size.x, 1 / Asset.Size.y, 1 / Asset.Size.z);
        transform.localScale = newScale;

        // Sets the dropdown from the record before SetColor reads it back.
        UpdateValues();

        if (!assetPrefab.name.Contains(noPassIndicationPrefab.name))
        {
            SetColor();
        }
    }

    public void PlaceInitial()
    {
        // A vertical indication is lifted 3 units. Otherwise it is laid flat with +90 degrees
        // about x.
        if (Asset.Vertical)
        {
            assetPrefab.transform.localPosition += new Vector3(0, verticalDistanceToFloor, 0);
            MoveItem();
        }
        else
        {
            assetPrefab.transform.Rotate(new Vector3(90, 0, 0));
            RotateItem();
        }
    }

    /// <summary>
    /// Shows handles to scale indication
    /// </summary>
    public void ShowScaleGizmo()
    {
        _tmSceneService.ShowScaleGizmo(assetPrefab);
    }

    /// <summary>
    /// Stores the current scale in the asset
    /// </summary>
    public override void ScaleItem()
    {
        // Called after gizmo scaling: the root scale becomes the record size, and this panel's
        // scale becomes its inverse.
        Asset.Size = assetPrefab.transform.localScale;

        var newScale = new Vector3(1 / Asset.Size.x, 1 / Asset.Size.y, 1 / Asset.Size.z);
        transform.localScale = newScale;
    }

    public void SwitchToHorizontal()
    {
        // Exact reverse of SwitchToVertical: down 3 and +90 about x, where that method goes up 3
        // and -90.
        assetPrefab.transform.localPosition += new Vector3(0, -verticalDistanceToFloor, 0);
        MoveItem();
        assetPrefab.transform.Rotate(new Vector3(90, 0, 0));
        RotateItem();
        Asset.Vertical = false;
    }

    public void SwitchToVertical()
    {
        assetPrefab.transform.localPosition += new Vector3(0, verticalDistanceToFloor, 0);
        MoveItem();
        assetPrefab.transform.Rotate(new Vector3(-90, 0, 0));
        RotateItem();
        Asset.Vertical = true;
    }

    public void OnVerticalTogglePressed()
    {
        // A toggle that already matches the record does nothing, so the object is never moved
        // twice in the same direction.
        if (verticalToggle.isOn != Asset.Vertical)
        {
            if (verticalToggle.isOn)
            {
                SwitchToVertical();
                verticalToggle.GetComponent<ItemToggleController>().ChangeBackground();
            }
            else
            {
                SwitchToHorizontal();
                verticalToggle.GetComponent<ItemToggleController>().ChangeBackground();
            }
        }
    }

    public override void UpdateValues()
    {
        base.UpdateValues();
        verticalToggle.isOn = Asset.Vertical;
        colorDropdown.value = Asset.Color;
    }

    private void SetTransparency(bool isActive)
    {
        // Enabled gives opaque with alpha 1. Disabled gives transparent with alpha 0.25.
        foreach (var indicatioRenderer in _indicatioRenderers)
        {
            if (ObjectUtil.IsNotNull(indicatioRenderer.material))
            {
                var materialColor = indicatioRenderer.material.color;
                if (isActive)
                {
                    SetupMaterialWithBlendMode(indicatioRenderer.material, BlendMode.Opaque);
                    materialColor.a = 1;
                }
                else
                {
                    SetupMaterialWithBlendMode(indicatioRenderer.material, BlendMode.Transparent);
                    materialColor.a = _invisibleHaloAlpha;
                }

                indicatioRenderer.material.color = materialColor;
            }
        }
    }

    public override void SetEnabled()
    {
        base.SetEnabled();
        SetTransparency(enableToggle.isOn);
    }

    private void SetupMaterialWithBlendMode(Material material, BlendMode blendMode)
    {
        switch (blendMode)
        {
            case BlendMode.Opaque:
                // A render queue of -1 falls back to the shader's own queue.
                material.SetOverrideTag("RenderType", "");
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = -1;
                break;
            case BlendMode.Transparent:
                material.SetOverrideTag("RenderType", "Transparent");
                material.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.One);
                // Premultiplied alpha blending without depth writes.
                material.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = (int) UnityEngine.Rendering.RenderQueue.Transparent;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(blendMode), blendMode, null);
        }
    }

    public void SetColor()
    {
        Asset.Color = colorDropdown.value;
        var material = assetPrefab.GetComponent<MeshRenderer>().material;
        // Index 0 is green and 1 is white; any other value leaves the material unchanged. Only the
        // root's MeshRenderer is recolored, not its children.
        switch (Asset.Color)
        {
            case 0:
                material.SetColor("_Color", Color.green);
                material.SetColor("_EmissionColor", Color.green);
                break;
            case 1:
                material.SetColor("_Color", Color.white);
                material.SetColor("_EmissionColor", Color.white);
                break;
        }
    }
}
