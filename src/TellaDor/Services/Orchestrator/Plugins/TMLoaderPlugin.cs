/*
 * Prepares the scene at orchestrator start-up according to the configured base product. Initialize
 * first deactivates every object tagged as disabled for this mode. It then loads the product's
 * configuration parameters and picks one branch. A LOGSIM product hides the AGX simulation object,
 * switches the add-item menu and swaps dynamic-object placeholders for spawned prefabs. Any other
 * product with deformable meshes enabled shows native terrain instead. Completion is signalled
 * through Initialized once the chosen branch has run.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.HUD;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins {


public class TMLoaderPlugin : BaseOrchestratorPlugin, ITMLoaderPlugin
{
    /// <summary>
    /// Optional, so each menu setter below checks for null and does nothing when no controller is
    /// bound.
    /// </summary>
    [InjectOptional] private AddItemController addItemController;
    [Inject] private IGameObjectCreationService goCreationService;

    #region IOrchestratorPlugin implementation

    public override void Initialize(IHUDMessage progressMessage)
    {
        base.Initialize(progressMessage);

        // Runs before the product check, so tagged objects are hidden for every product, not only
        // for the branches below.
        DisableObjects();

        var tmBaseProductParams = GetTMBaseProductParams();

        if (IsLogsimProduct(tmBaseProductParams))
        {
            HideAGXLicenseMessage();
            LoadLogSimMenu();
            ShowDynamicObjectsInScene();
        } 
        else if (HasDeformableTerrains(tmBaseProductParams))
        {
            ShowDeformableTerrains();
        }
        
        Initialized();
    }

    private void ShowDynamicObjectsInScene()
    {
        var objects = UnityEngine.Object.FindObjectsOfType<Tellador.DynamicObject.Descriptors.BaseDynamicObjectDescriptor>();
            
        foreach(var instancedObject in objects)
        {
            GameObject go = null;

            // go is assigned inside the callback, so the positioning step that follows needs
            // GetEntity to have invoked it before returning.
            goCreationService.GetEntity(instancedObject.TMPlaceholderName, prefab => OnPrefabLoadedFromBundle(prefab, out go));

            go.transform.SetPositionAndRotation(instancedObject.gameObject.transform.position, instancedObject.gameObject.transform.rotation);

            // The spawned copy takes over the placeholder's world pose, and the placeholder is
            // then hidden so only the copy stays visible.
            instancedObject.gameObject.SetActive(false);
        }
    }

    public void OnPrefabLoadedFromBundle(GameObject loadedPrefab, out GameObject go)
    {
        go = goCreationService.Create(loadedPrefab);
    }

    #endregion

    private void DisableObjects()
    {
        IEnumerable<MultiTag> multiTags = UnityEngine.Object.FindObjectsOfType<MultiTag>().Where(multiTag => multiTag.ContainsTag(Tags.DisabledInTM));

        foreach (GameObject go in multiTags.Select(multitag => multitag.gameObject))
        {
            go.SetActive(false);
        }
    }
    private void HideAGXLicenseMessage()
    {
        GameObject.Find("AGXUnity.Simulation")?.SetActive(false);
    }

    private void LoadLogSimMenu()
    {
        // Swaps the generic asset button for the LogSim one and also shows the pallet button.
        SetAssetButtonActive(false);
        SetLogSimAssetButtonActive(true);
        SetPalletButtonActive(true);
    }

    private void SetPalletButtonActive(bool status)
    {
        if (addItemController != null)
        {
            addItemController.PalletButton.SetActive(status);
        }
    }

    private void SetAssetButtonActive(bool status)
    {
        if (addItemController != null)
        {
            addItemController.AssetButton.SetActive(status);
        }
    }

    private void SetLogSimAssetButtonActive(bool status)
    {
        if (addItemController != null)
        {
            addItemController.LogSimAssetButton.SetActive(status);
        }
    }

    public override void Dispose()
    {
        Disposed();
    }
    
    private void ShowDeformableTerrains()
    {
        // Only terrains whose own GameObject is active are switched to show the native terrain.
        foreach (var terrain in from terrain in UnityEngine.Object.FindObjectsOfType<TellaDor.Services.DeformableTerrains.UnityTerrainWrapper>() where terrain.gameObject.activeSelf select terrain)
        {
            terrain.ShowNativeTerrain = true;
        }
    }

    private Dictionary<string, Param> GetTMBaseProductParams()
    {
        var productId = "";
        globalConfiguration.TryGetValue("Configuration_TMBaseProduct", out productId);

        var productCountry = "";
        globalConfiguration.TryGetValue("Configuration_Country", out productCountry);

        IProductModel product = ProductModelFromFile.Load(productId, productCountry);

        return product.ProductConfigParameters;
    }

    private bool HasDeformableTerrains(Dictionary<string, Param> productParams)
    {
        Param hasDeformableTerrains;

        // bool.Parse accepts only "true" or "false" in any letter case and throws on anything
        // else, so a malformed value fails initialization rather than reading as false.
        return productParams.TryGetValue("Product_Has_DeformableMeshes", out hasDeformableTerrains)
                && bool.Parse(hasDeformableTerrains.value);
    }

    private bool IsLogsimProduct(Dictionary<string, Param> productParams)
    {
        Param productRoot;

        // A product without Product_Root is not LOGSIM.
        productParams.TryGetValue("Product_Root", out productRoot);

        // The comparison ignores case, so "logsim" and "LogSim" also select the LOGSIM branch.
        return productRoot != null && productRoot.value.Equals("LOGSIM", System.StringComparison.OrdinalIgnoreCase);
    }
}

}
