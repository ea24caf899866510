using System;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using Zenject;

/// <summary>
/// The user vehicle's windscreen wipers, driven by the wiper switch: the slow, mid and fast
/// positions give status 1, 2 and 3, no position (or the off position) gives 0. Starting the
/// wipers raises OnPlayWiper with the wipers' animator and sets the animator's speed to the
/// status; stopping raises OnStopWiper. This older manager reads the animator of the vehicle's
/// <see cref="WiperDescriptor"/>.
/// </summary>
[Obsolete("Use VehicleWiperManagerAnimation")]
public class VehicleWiperManager : MonoBehaviour, IVehicleWiperManager, IInitializeInScene, IFinalizeInScene
{
    [Inject] protected IVehicleService vehicleService;
    [InjectOptional] protected IInputService inputService;

    public event Action<Animator> OnPlayWiper;
    public event Action OnStopWiper;

    protected Animator wiperAnimator;
    private int wiperStatus;
    private bool initialized;

    [Inject]
    void Init(IOrchestrator orchestrator)
    {
        SubscribeToFlow(orchestrator);
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeInitializeInScene(this);
        orchestrator.SubscribeFinalizeInScene(this);
    }

    public int GetWiperStatus()
    {
        return wiperStatus;
    }

    /// <summary>
    /// Waits for the vehicle service when it is not ready yet.
    /// </summary>
    public void InitializeInScene()
    {
        if (vehicleService.IsServiceReady)
            InitializeWipers(null);
        else
            vehicleService.OnServiceReady += InitializeWipers;
    }

    public void FinalizeInScene()
    {
        SetStatus(0);
        initialized = false;
        wiperAnimator = null;
    }

    void InitializeWipers(IService service)
    {
        if (service != null)
            vehicleService.OnServiceReady -= InitializeWipers;
        if (vehicleService.MainVehicle == null)
            return;
        wiperAnimator = FindWiperAnimator();
        initialized = true;
    }

    protected virtual Animator FindWiperAnimator()
    {
        var descriptor = vehicleService.MainVehicle.GetComponentInVehicle<WiperDescriptor>();
        return descriptor != null ? descriptor.WiperAnimator : null;
    }

    protected virtual void Update()
    {
        if (!initialized || inputService == null || !inputService.IsServiceReady)
            return;
        SetStatus(ReadSwitch());
    }

    /// <summary>
    /// The fastest position pressed wins; the off position stops the wipers.
    /// </summary>
    int ReadSwitch()
    {
        if (inputService.GetButton(RewiredActions.Vehicle_Wiper0))
            return 0;
        if (inputService.GetButton(RewiredActions.Vehicle_WiperFast))
            return 3;
        if (inputService.GetButton(RewiredActions.Vehicle_WiperMid))
            return 2;
        if (inputService.GetButton(RewiredActions.Vehicle_WiperSlow))
            return 1;
        return 0;
    }

    protected void SetStatus(int status)
    {
        if (status == wiperStatus)
            return;
        int previous = wiperStatus;
        wiperStatus = status;
        if (status > 0)
        {
            PlayAnimator(status);
            // Only the start is announced; a speed change while wiping just changes the speed.
            if (previous == 0)
                OnPlayWiper?.Invoke(wiperAnimator);
        }
        else
        {
            StopAnimator();
            OnStopWiper?.Invoke();
        }
    }

    protected virtual void PlayAnimator(int status)
    {
        if (wiperAnimator == null)
            return;
        wiperAnimator.enabled = true;
        wiperAnimator.speed = status;
    }

    protected virtual void StopAnimator()
    {
        if (wiperAnimator == null)
            return;
        wiperAnimator.speed = 0;
    }
}
