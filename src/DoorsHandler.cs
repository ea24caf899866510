/*
 * Mirrors the vehicle's door states onto animators. After injection it caches animator parameter
 * hashes and waits for the vehicle to be ready. It then hooks spawn start, spawn completion and
 * the door collection's toggle event. Each toggle sets a bool on the matching door animator. With
 * singleAnimator, it sets a bool on the first animator instead: one parameter for door 0 and
 * another for every other door. Spawn start sets Reset on every animator, spawn completion closes
 * any open door, and OnDestroy unhooks all three events.
 */
using System.Collections.Generic;
using VehicleDynamics;
using Zenject;
using UnityEngine;
using UnityEngine.Serialization;

public class DoorsHandler : BaseVehicleDescriptor
{
    [System.Serializable]
    public class DoorDescriptor
    {
        public Animator animator;

        public void SetParam(int hash, bool isActive)
        {
            animator.SetBool(hash, isActive);
        }
    }

    [SerializeField] private bool singleAnimator = false;
    private IDoorCollection doors;
    private int isOpenHash;
    private int resetHash;
    private IVehicleService _vehicleService;
    public List<DoorDescriptor> doorsDescritors;
    private int isOpenFrontHash;

    [Inject]
    private void Init(IVehicleService vehicleService)
    {
        isOpenHash = Animator.StringToHash("IsOpen");
        // This field holds the IsOpenBack hash, which drives every door except index 0 in
        // single-animator mode.
        isOpenFrontHash = Animator.StringToHash("IsOpenBack");
        resetHash = Animator.StringToHash("Reset");

        _vehicleService = vehicleService;
        _vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    private void OnVehicleReady()
    {
        Vehicle v = GetComponentInParent<Vehicle>();
        if (ObjectUtil.IsNull(v))
        {
            enabled = false;
            return;
        }

        _vehicleService.OnCompletedSpawn += OnCompletedVehicleSpawned;
        _vehicleService.OnStartSpawn += GoToIdleAnimation;
        doors = v.GetInteriorComponent<IDoorCollection>();
        doors.OnDoorToggled += OnToggled;
    }

    private void OnToggled(int index, Door door)
    {
        // Single-animator mode needs only one descriptor; otherwise the index must fall inside the
        // list. Example: index 3 with 2 descriptors is ignored.
        if (singleAnimator ? doorsDescritors.Count == 0 : index >= doorsDescritors.Count)
        {
            return;
        }

        if (singleAnimator)
        {
            if (index == 0)
            {
                doorsDescritors[0].SetParam(isOpenHash, door.IsOpen);
            }
            else
            {
                doorsDescritors[0].SetParam(isOpenFrontHash, door.IsOpen);
            }
        }
        else
        {
            doorsDescritors[index].SetParam(isOpenHash, door.IsOpen);
        }
    }

    void OnDestroy()
    {
        if (doors != null)
        {
            doors.OnDoorToggled -= OnToggled;
            // The spawn handlers are added in the same step that sets doors, so they are removed
            // only when doors was set.
            _vehicleService.OnCompletedSpawn -= OnCompletedVehicleSpawned;
            _vehicleService.OnStartSpawn -= GoToIdleAnimation;
        }
    }

    public override bool ValidateDescriptor()
    {
        if (doorsDescritors == null || doorsDescritors.Count == 0)
        {
            // Replaces the message rather than appending to it, adds no title, and skips the base
            // check.
            ValidateMsg = "Doors Descriptor empty or null";
            return false;
        }

        return base.ValidateDescriptor();
    }


    private void OnCompletedVehicleSpawned()
    {
        if (ObjectUtil.IsNull(doors)) return;
        
        // Closing runs only when the main door or a secondary door is open.
        if (doors.IsMainDoorOpen() || doors.IsSecondaryDoorsOpen()) doors.CloseAll();
    }

    private void GoToIdleAnimation()
    {
        for (int i = 0; i < doorsDescritors.Count; i++)
        {
                doorsDescritors[i].SetParam(resetHash, true);
        }
    }
}
