/*
 * Fills a confirmation popup with one row per exercise parameter, showing each parameter's
 * localized title and value, and sets a scenario image from a sprite atlas. Injection stores the
 * configuration's parameter database and requests the atlas. Each Show lets COM_Popup handle the
 * title and separator, then rebuilds the rows from the ExerciseParamsPopupData params. The atlas
 * field may be filled later by HandleOnAtlasReady, which overwrites whatever the request returned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.HUD;
using TellaDor.Configuration;
using TellaDor.Services;
using Zenject;
using UnityEngine.U2D;

/// <summary>
/// Display the config of the selected exercise on the interlude
/// </summary>
internal class ExerciseConfirmationPopup : COM_Popup
{
    [SerializeField]
    private VerticalLayoutGroup _gridComponent;

    private IConfiguration _configuration;
    private ParamDB _paramDB;

    public Image image;
    private SpriteAtlas atlas;

    [Inject]
    private void PostInject(IConfiguration configuration, ILocalizationService localization)
    {
        _configuration = configuration;
        _localization = localization;
        _paramDB = _configuration.OriginalSimParametersDB;

        // The returned value is stored now and replaced when the HandleOnAtlasReady callback
        // fires.
        atlas = _guiService.GetSpriteAtlas(HUDDefaultConstants.ATLAS_GP_COMMON, HandleOnAtlasReady);
    }

    public override void Show(IPopupData data)
    {
        var paramsPopupData = data as ExerciseParamsPopupData;
        base.Show(paramsPopupData);

        CreateParamsHUDElement(paramsPopupData);


    }

    public override void Show(IPopupData data, Func<string, bool> callback)
    {
        var paramsPopupData = data as ExerciseParamsPopupData;
        base.Show(data, callback);
        CreateParamsHUDElement(paramsPopupData);
    }

    private void CreateParamsHUDElement(ExerciseParamsPopupData paramsPopupData)
    {
        // Loaded from Resources each call; rows from a previous show are removed first.
        var componentDescriptor = Resources.Load<GameObject>("XMLParamsInfoButton");

        // Walks children from the last index down while destroying them. Destroy is deferred, so
        // each row is also deactivated at once, which keeps the layout group from counting it this
        // frame.
        for (int i = _gridComponent.transform.childCount - 1; i >= 0; i--)
        {
            var oldRow = _gridComponent.transform.GetChild(i).gameObject;
            oldRow.SetActive(false);
            Destroy(oldRow);
        }

        foreach (var keyValuePair in paramsPopupData.Params)
        {
            var hudElementControl = HUDTools.AddChild(_gridComponent.gameObject, componentDescriptor).GetComponent<HDES_InfoParam>();
            if (hudElementControl != null)
            {
                var param = _paramDB.GetParamByID(keyValuePair.Key);

                // Only the SCENARIO parameter changes the image; the Icon of its chosen value is
                // looked up by name in the atlas.
                if (keyValuePair.Key.Equals("SCENARIO"))
                    image.sprite = atlas.GetSprite(param.GetValue(keyValuePair.Value).Icon);

                hudElementControl.m_Title.text = _localization.Get(param.Title);
                hudElementControl.SetParamValue(_localization.Get(param.GetValue(keyValuePair.Value).ShowValueAs));
            }
        }

        // Forces the layout to recompute now, so the new rows are positioned in this frame.
        _gridComponent.SetLayoutHorizontal();
        _gridComponent.SetLayoutVertical();

        Resources.UnloadUnusedAssets();
        GC.Collect();
    }


    private void HandleOnAtlasReady(UnityEngine.Object _atlas)
    {
        atlas = _atlas as SpriteAtlas;
    }
}
