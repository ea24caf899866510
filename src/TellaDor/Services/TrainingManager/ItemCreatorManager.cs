/*
 * Places training-manager items in the scene and registers them with the per-type managers held by
 * the injected global service. It does this when the user creates an item (CreateItem) and when a
 * saved exercise is reloaded (Restore). CreateItem builds spawn points and triggers from the given
 * prefab object, but loads assets, log sim assets, indications and pallets by prefab name through
 * the creation service. Asset-like items also get an options panel, a click handler, instantiated
 * descriptor templates and special components. The assetManager map is filled in Start, so
 * creating asset-like items depends on Start having run.
 */
using TrainingManager;
using UnityEngine;
using Zenject;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using TellaDor.SimulatorModes;
using System.Collections.Generic;
using System;
using TellaDor.Services.Registry;

namespace TellaDor.Services.TrainingManager
{
    public class ItemCreatorManager : MonoBehaviour
    {
        /// <summary>
        /// Prefabs used when restoring saved spawn points, triggers and pallets. The three panel
        /// prefabs are attached as options panels under asset-like items, and GetPrefab hands
        /// several of them out.
        /// </summary>
        [SerializeField] private SpawnPointController spawnPointPrefab;
        [SerializeField] private TriggerController triggerPrefab;
        [SerializeField] private GameObject palletPrefab;
        [SerializeField] private AssetController assetsPanelPrefab;
        [SerializeField] private IndicationController indicationsPanelPrefab;
        [SerializeField] private LogSimAssetController logSimAssetsPanelPrefab;

        [Inject] private IGameObjectCreationService gameObjectCreationService;
        [Inject] private ITrainingManagerEditorGlobalService tmGlobalService;
        [Inject] private DiContainer container;

        /// <summary>
        /// Local position of each options panel under its item, applied after parenting in
        /// AddOptionsPanel.
        /// </summary>
        public Vector3 OptionsPanelOffset = Vector3.zero;

        /// <summary>
        /// Maps asset-like item types to the manager that stores their data. Asset and Indication
        /// share TMAssetsManager, while SpawnPoint, Trigger and Pallet have no entry, so
        /// CreateAsset must only be reached with the three mapped types.
        /// </summary>
        private Dictionary<TMItemType, IAssetManagerContainer> assetManager;

        private void Start()
        {
            // Filled from the injected service. CreateAsset reads this map, so creating an
            // asset-like item before Start would hit a null dictionary.
            assetManager = new Dictionary<TMItemType, IAssetManagerContainer>()
            {
                { TMItemType.Asset, tmGlobalService.TMAssetsManager },
                { TMItemType.Indication, tmGlobalService.TMAssetsManager },
                { TMItemType.LogSimAsset, tmGlobalService.TMLogSimAssetsManager }
            };
        }

        /// <summary>
        /// Creates one item of the given type at ground with rotation q and records its data with
        /// the matching manager to obtain an id. The object is named prefab name plus id: a prefab
        /// "Crate" given id 7 becomes "Crate_7". InitItem is then called on the first
        /// ItemController in the object's children, so every created prefab needs one.
        /// </summary>
        public GameObject CreateItem(
            GameObject prefab,
            TMItemType type,
            Vector3 ground,
            Quaternion q)
        {
            GameObject newObject = null;
            int id = 0;

            switch (type)
            {
                case TMItemType.SpawnPoint:
                    newObject = InstantiateTMObject(prefab, ground, q);
                    // The stored data gets identity angles and unit scale; only the scene object
                    // takes q.
                    id = tmGlobalService.TMSpawnPointsManager.AddOrModify(prefab.name, ground, Quaternion.identity.eulerAngles, Vector3.one, true);
                    tmGlobalService.TMSpawnPointsManager.AddObject(newObject);
                    break;
                case TMItemType.Trigger:
                    newObject = InstantiateTMObject(prefab, ground, q);
                    // Triggers are stored with a scale of 15 on each axis.
                    id = tmGlobalService.TMTriggersManager.AddOrModify(prefab.name, ground, Quaternion.identity.eulerAngles, new Vector3(15f, 15f, 15f), true, false);
                    tmGlobalService.TMTriggersManager.AddObject(newObject);
                    break;
                case TMItemType.Asset:
                    // From here on the object is loaded by prefab name through GetEntity, unlike
                    // the two cases above, which instantiate the passed prefab object.
                    newObject = InstantiateTMObject(prefab.name, ground, q);
                    id = CreateAsset(TMItemType.Asset, prefab, assetsPanelPrefab.gameObject, newObject, ground);
                    break;
                case TMItemType.LogSimAsset:
                    newObject = InstantiateTMObject(prefab.name, ground, q);
                    id = CreateAsset(TMItemType.LogSimAsset, prefab, logSimAssetsPanelPrefab.gameObject, newObject, ground);
                    break;
                case TMItemType.Indication:
                    newObject = InstantiateTMObject(prefab.name, ground, q);
                    id = CreateAsset(TMItemType.Indication, prefab, indicationsPanelPrefab.gameObject, newObject, ground);
                    break;
                case TMItemType.Pallet:
                    newObject = InstantiateTMObject(prefab.name, ground, q);
                    // Pallet data is recorded with identity angles and three zero values, then the
                    // object joins the pallet manager's object list.
                    id = tmGlobalService.TMPalletsManager.AddOrModify(prefab.name, ground, Quaternion.identity.eulerAngles, true, 0, 0, 0, true);
                    tmGlobalService.TMPalletsManager.AddObject(newObject);
                    break;
            }
            newObject.name = prefab.name + "_" + id;
            newObject.GetComponentInChildren<ItemController>().InitItem();
            return newObject;
        }

        /// <summary>
        /// Registers an asset-like item from the prefab rather than the placed object. The stored
        /// rotation and scale are the prefab's local ones, and the GUID comes from a
        /// RegistrableIdentity in the prefab's children, or is null when none exists. The manager's
        /// id names the options panel and is returned to CreateItem.
        /// </summary>
        private int CreateAsset(TMItemType itemType, GameObject prefabBase, GameObject panelPrefab, GameObject newObject, Vector3 ground)
        {
            int id = assetManager[itemType].AddOrModify(prefabBase.name, prefabBase.GetComponentInChildren<RegistrableIdentity>()?.GUID,
                                                        ground, prefabBase.transform.localRotation.eulerAngles, prefabBase.transform.localScale, true);

            AddOptionsPanel(panelPrefab, id, newObject.transform);

            //Initialize editor after asset has been created
            newObject.AddComponent<ShowOptionsPanelOnClick>();
            // Descriptors and special components are set up before the object is handed to the
            // manager by AddObject.
            InstantiateDescriptors(newObject);
            newObject.GetComponentInChildren<TMSpecialComponents>()?.AddComponents();
            assetManager[itemType].AddObject(newObject);

            return id;
        }

        /// <summary>
        /// A GameObject can carry several BaseDescriptor components, so duplicates are filtered by
        /// GameObject and each one is passed to CreatorTemplates.Instantiate once in Simulation
        /// mode. For example, two descriptors on one child plus one on another give two calls.
        /// </summary>
        private void InstantiateDescriptors(GameObject go)
        {
            var alreadyInstantiatedTemplates = new List<GameObject>();
            //Puede que vengan repetidos
            var descriptors = go.GetComponentsInChildren<BaseDescriptor>();
            foreach (var descriptor in descriptors)
            {
                if (!alreadyInstantiatedTemplates.Contains(descriptor.gameObject))
                {
                    CreatorTemplates.Instantiate(descriptor.gameObject, Mode.Simulation);
                    alreadyInstantiatedTemplates.Add(descriptor.gameObject);
                }
            }
        }

        /// <summary>
        /// Instantiates the panel through the Zenject container so its injected members are filled,
        /// and parents it under the item. The name suffix is the item id, so a template named P
        /// with id 3 gives "P_3".
        /// </summary>
        private void AddOptionsPanel(GameObject panelTemplate, int id, Transform parent)
        {
            GameObject panelObject = container.InstantiatePrefab(panelTemplate);
            panelObject.transform.SetParent(parent);
            // SetParent keeps the world position, so the local position is set afterwards to move
            // the panel to the offset from its parent.
            panelObject.transform.localPosition = OptionsPanelOffset;
            panelObject.name = panelTemplate.name + "_" + id;
        }

        /// <summary>
        /// Overload for prefabs already referenced by this component: the creation service builds
        /// the instance, then it is placed in world space.
        /// </summary>
        private GameObject InstantiateTMObject(GameObject prefab, Vector3 pos, Quaternion q)
        {
            GameObject newGameObject = gameObjectCreationService.Create(prefab);
            newGameObject.transform.SetPositionAndRotation(pos, q);

            return newGameObject;
        }
        /// <summary>
        /// Overload that loads by prefab name. go is assigned only inside the callback, so this
        /// relies on GetEntity invoking it before returning; otherwise go is still null on the next
        /// line.
        /// </summary>
        private GameObject InstantiateTMObject(string prefabName, Vector3 pos, Quaternion q)
        {
            GameObject go = null;
            gameObjectCreationService.GetEntity(prefabName, (loadedPrefab) => OnPrefabLoadedFromBundle(loadedPrefab, out go));
            go.transform.SetPositionAndRotation(pos, q);
            return go;
        }

        /// <summary>
        /// Callback target for the name-based overload; the out parameter lets the lambda write
        /// into that method's local.
        /// </summary>
        public void OnPrefabLoadedFromBundle(GameObject loadedPrefab, out GameObject go)
        {
            go = gameObjectCreationService.Create(loadedPrefab);
        }

        /// <summary>
        /// Rebuilds the scene from the saved exercise in this order. The saved lists already hold
        /// ids, so unlike CreateItem nothing calls AddOrModify, and objects are named from the
        /// stored ids.
        /// </summary>
        public void Restore()
        {
            RestoreSpawnPoints();
            RestoreTriggers();
            RestoreAssets();
            RestorePallets();
            RestoreLogSimAssets();
        }

        private void RestoreSpawnPoints()
        {
            List<TMSpawnPoint> sps = tmGlobalService.Exercise.TrainingManagerExercise.SpawnPoints;
            GameObject prefab = spawnPointPrefab.gameObject;
            for (int i = 0; i < sps.Count; i++)
            {
                GameObject go = InstantiateTMObject(prefab, sps[i].Position, Quaternion.Euler(sps[i].Angle));
                go.name = prefab.name + "_" + sps[i].Id.ToString();

                SpawnPointController controller = go.GetComponent<SpawnPointController>();
                // Without a SpawnPointController the object stays in the scene but is neither
                // restored nor registered; only an error is logged.
                if (ObjectUtil.IsNotNull(controller))
                {
                    controller.Restore(sps[i]);
                    tmGlobalService.TMSpawnPointsManager.AddObject(go);
                }
                else
                {
                    UnityEngine.Debug.LogError("Could not find ItemController for " + sps[i].Name);
                }
            }
        }

        private void RestoreTriggers()
        {
            List<TMTrigger> triggers = tmGlobalService.Exercise.TrainingManagerExercise.Triggers;
            GameObject prefab = triggerPrefab.gameObject;

            for (int i = 0; i < triggers.Count; i++)
            {
                GameObject go = InstantiateTMObject(prefab, triggers[i].Position, Quaternion.Euler(triggers[i].Angle));
                go.name = prefab.name + "_" + triggers[i].Id.ToString();

                TriggerController controller = go.GetComponent<TriggerController>();
                // Same rule as for spawn points: a missing controller leaves an unregistered
                // object and an error log.
                if (ObjectUtil.IsNotNull(controller))
                {
                    controller.Restore(triggers[i]);
                    tmGlobalService.TMTriggersManager.AddObject(go);
                }
                else
                {
                    UnityEngine.Debug.LogError("Could not find ItemController for " + triggers[i].Name);
                }
            }
        }

        private void RestorePallets()
        {
            List<TMPallet> pallets = tmGlobalService.Exercise.TrainingManagerExercise.Pallets;
            // Pallets are restored from the serialized prefab object, whereas CreateItem loads
            // them by prefab name.
            GameObject prefab = palletPrefab.gameObject;
            foreach (var pallet in pallets)
            {
                GameObject go = InstantiateTMObject(prefab, pallet.Position, Quaternion.Euler(pallet.Angle));
                go.name = prefab.name + "_" + pallet.Id.ToString();
                TMPalletController controller = go.GetComponent<TMPalletController>();
                if (controller != null)
                {
                    controller.Restore(pallet);
                    tmGlobalService.TMPalletsManager.AddObject(go);
                }
                else
                {
                    UnityEngine.Debug.LogError("Could not find ItemController for " + pallet.Name);
                }
            }
        }

        private void RestoreAssets()
        {
            // Assets and indications share this list and TMAssetsManager, and are loaded by their
            // stored prefab name.
            List<TMAsset> assets = tmGlobalService.Exercise.TrainingManagerExercise.Assets;
            for (int i = 0; i < assets.Count; ++i)
            {
                GameObject go = InstantiateTMObject(assets[i].Prefab, assets[i].Position, Quaternion.Euler(assets[i].Angle));
                go.name = assets[i].Prefab + "_" + assets[i].Id.ToString();

                // Indications are told apart by the instantiated object's "TM_Indication" tag,
                // which picks the indication panel; every other entry gets the assets panel.
                var panel = go.CompareTag("TM_Indication") ? indicationsPanelPrefab.gameObject : assetsPanelPrefab.gameObject;

                // The panel is attached before the controller check, so it exists even when the
                // error branch is taken.
                AddOptionsPanel(panel, assets[i].Id, go.transform);

                AssetController controller = go.GetComponentInChildren<AssetController>();
                if (ObjectUtil.IsNotNull(controller))
                {
                    controller.Restore(assets[i]);
                    tmGlobalService.TMAssetsManager.AddObject(go);
                    // Here the click handler, descriptors and special components follow
                    // registration, while CreateAsset adds them before calling AddObject. The set
                    // of steps is the same.
                    go.AddComponent<ShowOptionsPanelOnClick>();
                    InstantiateDescriptors(go);
                    go.GetComponentInChildren<TMSpecialComponents>()?.AddComponents();
                }
                else
                {
                    UnityEngine.Debug.LogError("Could not find ItemController for " + assets[i].Name);
                }
            }

        }

        private void RestoreLogSimAssets()
        {
            // Log sim assets follow the asset path with their own panel prefab, controller type
            // and manager.
            List<TMLogSimAsset> assets = tmGlobalService.Exercise.TrainingManagerExercise.LogSimAssets;
            for (int i = 0; i < assets.Count; ++i)
            {
                GameObject assetInstance = InstantiateTMObject(assets[i].Prefab, assets[i].Position, Quaternion.Euler(assets[i].Angle));
                assetInstance.name = assets[i].Prefab + "_" + assets[i].Id.ToString();
                GameObject panel = logSimAssetsPanelPrefab.gameObject;
                AddOptionsPanel(panel, assets[i].Id, assetInstance.transform);

                LogSimAssetController controller = assetInstance.GetComponentInChildren<LogSimAssetController>();
                if (ObjectUtil.IsNotNull(controller))
                {
                    controller.Restore(assets[i]);
                    // Log sim assets are registered with TMLogSimAssetsManager here, as in
                    // CreateItem.
                    tmGlobalService.TMLogSimAssetsManager.AddObject(assetInstance);
                    assetInstance.AddComponent<ShowOptionsPanelOnClick>();
                    InstantiateDescriptors(assetInstance);
                    assetInstance.GetComponentInChildren<TMSpecialComponents>()?.AddComponents();
                }
                else
                {
                    UnityEngine.Debug.LogError("Could not find ItemController for " + assets[i].Name);
                }
            }
        }


        /// <summary>
        /// Maps a type to a prefab held by this component. None gives null, and any type without an
        /// arm, Indication among them, throws ArgumentOutOfRangeException. The Asset and
        /// LogSimAsset arms return panel prefabs.
        /// </summary>
        public GameObject GetPrefab(TMItemType type)
        {
            return type switch
            {
                TMItemType.None => null,
                TMItemType.SpawnPoint => spawnPointPrefab.gameObject,
                TMItemType.Asset => assetsPanelPrefab.gameObject, // Devuelve el panel que contiene los assets
                TMItemType.LogSimAsset => logSimAssetsPanelPrefab.gameObject,
                TMItemType.Trigger => triggerPrefab.gameObject,
                TMItemType.Pallet => palletPrefab.gameObject,
                _ => throw new ArgumentOutOfRangeException(nameof(type), type, null),
            };
        }
    }

}
