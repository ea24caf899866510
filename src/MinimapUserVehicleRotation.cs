/*
 * On pointer down over this image with Left Shift held, asks the minimap's relocation component to
 * respawn the vehicle. The new spawn uses Target's current position, turned 180 degrees about the
 * vertical axis, and goes through that component's confirmation popup.
 */
using TellaDor.Services;
using Zenject;
using UnityEngine;
using UnityEngine.EventSystems;
using VehiclePhysics;
using VehicleDynamics;

public class MinimapUserVehicleRotation : MonoBehaviour
{
    /// <summary>
    /// Event trigger componente for the user vehicle img
    /// </summary>
    public EventTrigger trigger;
    public Transform Target;
    [Inject] IMiniMapService _miniMapService;

    void Start()
    {
        // Replaces any trigger assigned in the inspector with the one on this object.
        trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        entry.callback.AddListener((data) =>
        {
            OnPointerDownDelegate((PointerEventData)data);
        });
        trigger.triggers.Add(entry);
    }
    public void OnPointerDownDelegate(PointerEventData data)
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            Vector3 orientation = Target.rotation.eulerAngles;
            // Only the yaw is flipped. For example, a yaw of 30 becomes 210, while pitch and roll
            // are kept.
            orientation = new Vector3(orientation.x, orientation.y + 180f, orientation.z);
            _miniMapService.MinimapUserVehicleRelocation.RequestRelocateVehicle(Target.position, Quaternion.Euler(orientation), "Locution_2058");
        }
    }
}
