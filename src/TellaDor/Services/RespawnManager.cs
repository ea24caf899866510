/*
 * Watches restricted-area triggers in the scene. When the user's vehicle enters one, it shows an
 * auto-closing popup and asks the vehicle spawner to move the vehicle to the nearest spawn point.
 * The observables are gathered once in the constructor, so areas added to the scene later are not
 * watched. Release detaches the handlers and drops the popup data.
 */
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.Services
{
    public class RespawnManager
    {
        private IVehicleSpawnerService vehicleSpawnerService;
        private IGUIService guiService;

        private RigidBodyObservable[] rigidBodyObservables;
        private PopUpData pdata;
        public RespawnManager(IVehicleSpawnerService vehicleSpawner, IGUIService gService)
        {
            vehicleSpawnerService = vehicleSpawner;
            guiService = gService;
            // Unity's FindObjectsOfType returns active objects only, so restricted areas that are
            // inactive at this moment are not subscribed.
            rigidBodyObservables = GameObject.FindObjectsOfType<RigidBodyObservable>();
            
            InitManagerMessages();
            SubscribeToRestrictedAreas();
        }
       
        void SubscribeToRestrictedAreas()
        {
            for (int i = 0; i < rigidBodyObservables.Length; i++)
            {
                if (rigidBodyObservables[i].gameObject.GetComponent<MultiTag>().IsNotNull() &&
                    rigidBodyObservables[i].gameObject.GetComponent<MultiTag>().ContainsTag(Tags.RestrictedArea))
                {
                    rigidBodyObservables[i].OnTriggerEnterObserver += OnTriggerEnterToRestrictedArea;
                }
            }
        }

        void OnTriggerEnterToRestrictedArea(Collider col, GameObject self)
        {
            // Only trigger colliders on the P_UserVehicle layer count, so colliders on other
            // layers and non-trigger colliders are ignored.
            if (col.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle") && col.isTrigger)
            {
                ShowRespawnPopup();
                vehicleSpawnerService.SpawnToTheNearestPoint();
            }
        }

        void UnsubscribeToRestrictedAreas()
        {
            if (rigidBodyObservables == null) return;
            for (int i = 0; i < rigidBodyObservables.Length ; i++)
            {
                // Unity's overloaded == treats destroyed objects as null, so areas destroyed since
                // subscription are skipped instead of being dereferenced.
                if (rigidBodyObservables[i] ==null)continue;
                if (rigidBodyObservables[i].gameObject==null)continue;
                if (rigidBodyObservables[i].gameObject.GetComponent<MultiTag>().IsNotNull() &&
                    rigidBodyObservables[i].gameObject.GetComponent<MultiTag>().ContainsTag(Tags.RestrictedArea))
                {
                    rigidBodyObservables[i].OnTriggerEnterObserver -= OnTriggerEnterToRestrictedArea;
                }
            }
        }
        public void Release()
        {
            UnsubscribeToRestrictedAreas();
            // Nulling the array makes a second Release return at the guard in
            // UnsubscribeToRestrictedAreas.
            rigidBodyObservables = null;
            pdata = null;
        }
        
        void InitManagerMessages()
        {
            // The popup data is built once and reused for every entry. The title and message are
            // localization keys, and with autoClose set the popup closes after closeAt of 4.
            pdata = ScriptableObject.CreateInstance<PopUpData>();
            pdata.title = "Locution_0074";
            pdata.message = "Locution_1572";
            pdata.closeAt = 4f;
            pdata.hideScreenOnShow = false;
            pdata.autoClose = true;
        }

        void ShowRespawnPopup()
        {
            guiService.ShowPopup(pdata, "DefaultBlockSmallPopupPrefab", POPUP_CLOSE_MODE.LAST);
        }
        
    }
    

}
