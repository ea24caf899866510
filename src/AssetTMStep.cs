/*
 * Spawns every asset in the exercise's training-manager data and sets each one up once it exists
 * in the scene. For each asset the prefab is first loaded and then network-created through the
 * injected creation service. Only in the innermost callback does the spawned object get its name,
 * transform, scripts and active state. Compiled scripts go onto its smart objects, its first smart
 * object is registered with the scene service, its descriptors are instantiated, and tagged
 * special assets get extra setup.
 */
using System.Collections.Generic;
using UnityEngine;
using MojoSharp.Compilator;
using MojoSharp.IO;
using MojoSharp.SmartObjects;
using Sprache;
using TrainingManager;
using TellaDor;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using Zenject;

public class AssetTMStep : BaseTrainingManagerStep
{
    [Inject]
    private IGameObjectCreationService goCreationService;

    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        CreateAssets(exerciseConfiguration);
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }

    private void CreateAssets(IExerciseConfiguration exerciseConfiguration)
    {
        foreach (TMAsset asset in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.Assets)
        {
            // Both steps complete through callbacks, so assets can finish spawning in any order
            // and after InitializeInScene has returned; the lambda captures this iteration's asset
            // for use at that point.
            goCreationService.GetEntity(asset.Prefab, loadedObject =>
            {
                goCreationService.NetCreate(loadedObject, spawned =>
                {
                    OnAssetSpawned(spawned, asset);
                });
            });
        }
    }

    private void OnAssetSpawned(GameObject spawned, TMAsset asset)
    {
        spawned.name = asset.Name;
        spawned.transform.position = asset.Position;
        spawned.transform.eulerAngles = asset.Angle;
        spawned.transform.localScale = asset.Size;

        spawned.GetComponentInChildren<TMSpecialComponents>().AddComponents();

        SmartObject[] smartObjects = spawned.GetComponentsInChildren<SmartObject>();
        if (smartObjects != null)
        {
            foreach (TMScript script in asset.Scripts)
            {
                // Each script is read and compiled again for every smart object. Any exception is
                // logged and appended to the scene service's ParsingErrors. Smart objects after
                // the failing one in the array don't get that script, but later scripts are still
                // tried.
                try
                {
                    foreach (SmartObject smartObject in smartObjects)
                        smartObject.AddMethod(script.MethodName, GetCompiledCode(script));
                }
                catch
                {
                    string message = "TM exercise parsing error in script " + script.MethodName + " of asset " + spawned.name + ".\nScript file name: " + script.FileName;
                    Debug.LogError(message);
                    TmService.ParsingErrors += message + "\n\n";
                }
            }

            // Only the first smart object found is registered with the scene service.
            if(smartObjects.Length != 0)
                TmService.AddSmartObject(smartObjects[0]);
        }
        else
        {
            Debug.LogError("Instantiating a Training Manager Asset without any SmartObject component.");
        }

        InstantiateDescriptors(spawned);
        spawned.SetActive(asset.Enabled);

        CheckSpecialAssets(spawned, asset);
    }

    private void CheckSpecialAssets(GameObject spawned, TMAsset asset)
    {
        // An indication-tagged asset returns here and never gets the cone setup.
        if (spawned.CompareTag("TM_Indication"))
        {
            InitIndication(spawned, asset);
            return;
        }

        MultiTag tags = spawned.GetComponentInChildren<MultiTag>();
        if (tags != null)
        {
            if (tags.ContainsTag(Tags.Cone))
            {
                InitCone(spawned, asset);
            }
        }
    }

    private void InstantiateDescriptors(GameObject go)
    {
        List<GameObject> gos = new List<GameObject>();
        foreach (BaseDescriptor descriptor in go.GetComponentsInChildren<BaseDescriptor>())
        {
            // A GameObject that holds several descriptors is instantiated only once.
            if (!gos.Contains(descriptor.gameObject))
            {
                CreatorTemplates.Instantiate(descriptor.gameObject, Mode.Simulation);
                gos.Add(descriptor.gameObject);
            }
        }
    }

    private void InitIndication(GameObject prefab, TMAsset asset)
    {
        prefab.GetComponentInChildren<BoxCollider>().isTrigger = true;
       
        if (asset.Vertical)
        {
            prefab.AddComponent<OccilatePosition>();
        }

        // Only a Color value of 1 changes the material; Renderer.material yields this renderer's
        // own material instance, so other objects sharing the material are unaffected.
        if (asset.Color == 1)
        {
            var mat = prefab.GetComponent<MeshRenderer>().material;
            mat.SetColor("_Color", Color.white);
            mat.SetColor("_EmissionColor", Color.white);
        }
    }

    private void InitCone(GameObject prefab, TMAsset asset)
    {
        ConeInteraction interaction = prefab.GetComponentInChildren<ConeInteraction>();
        if (interaction != null)
        {
            interaction.OriginalPosition = asset.Position;
        }
    }
}
