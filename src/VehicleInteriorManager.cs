/*
 * Places the main vehicle's interior items (the rearview transforms from its InteriorDescriptor)
 * using presets chosen by camera state, vehicle id and circulation direction. Resolve runs after
 * injection and waits on two independent sources. The bundle service loads the preset assets, and
 * the vehicle service supplies the interior transforms. For each, the handler runs at once if the
 * service is already ready, or subscribes to OnServiceReady otherwise. Both paths call
 * TryToFinishInitialization. Once IsReady holds, it applies the driving preset and subscribes to
 * camera pivot changes, so later pivot changes reapply a matching preset. Dispose unsubscribes and
 * drops the presets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services.VR;
using TellaDor.SimulatorModes;
using TellaDor.Services;
using TellaDor.Services.AWSCamera;
using UnityEngine;
using VehicleDynamics;
using Zenject;

public class VehicleInteriorManager : IVehicleInteriorManager, IDisposable
{
    private List<VehicleInteriorPreset> presets = new List<VehicleInteriorPreset>();
    private bool _hasInterior = true;
    private bool _presetsLoaded;

    [Inject] private VehicleDynamics.IVehicleService vehicleService;
    [Inject] private IAWSCameraService cameraService;
    [Inject] private IGlobalVRService globalVrService;
    [Inject] private IBundleService bundleService;
    [Inject] private ISimulatorModes simMode;
    [Inject] private ILocalizationService _localizationService;

    private static string InteriorBundleName = "vehicles/uservehicles/uservehicles_common";

    private List<UnityEngine.Transform> vehicleInterior;

    /// <summary>
    /// Zenject calls this after field injection, so the injected services are available here.
    /// </summary>
    [Inject]
    public void Resolve()
    {
        if (bundleService.IsServiceReady)
        {
            // Passing null makes the handler skip the unsubscribe, since no subscription was made
            // on this path.
            OnBundleReady(null);
        }
        else
        {
            bundleService.OnServiceReady += OnBundleReady;
        }

        if (vehicleService.IsServiceReady)
        {
            OnVehicleIsReady(null);
        }
        else
        {
            vehicleService.OnServiceReady += OnVehicleIsReady;
        }
    }

    private void OnBundleReady(IService service)
    {
        if (ObjectUtil.IsNotNull(service))
        {
            bundleService.OnServiceReady -= OnBundleReady;
        }
        bundleService.LoadAllAssetsFromBundle(InteriorBundleName, OnBundleLoaded);
    }

    private void OnVehicleIsReady(IService service)
    {
        if (ObjectUtil.IsNotNull(service))
        {
            vehicleService.OnServiceReady -= OnVehicleIsReady;
        }
        // With no main vehicle the handler returns, leaving _hasInterior true and vehicleInterior
        // null, so IsReady stays false.
        if (vehicleService.MainVehicle == null)
        {
            return;
        }
        var interiorDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<InteriorDescriptor>();
        // An interior needs both a descriptor and a non-null rearview list. Otherwise the vehicle
        // is treated as having none.
        _hasInterior = interiorDescriptor != null && interiorDescriptor.rearviews != null;
        if (_hasInterior)
        {
            vehicleInterior = interiorDescriptor.rearviews;
            TryToFinishInitialization();
        }
    }

    private void OnBundleLoaded(UnityEngine.Object[] objects)
    {
        LoadPresets(objects);
        _presetsLoaded = true;
        TryToFinishInitialization();
    }

    private void TryToFinishInitialization()
    {
        if (IsReady())
        {
            // The driving view is the starting state before any pivot change arrives.
            SetInterior(TCameraState.DRIVING);
            cameraService.OnCameraPivotChanged += HandleOnCameraPivotChanged;
        }
    }

    private void HandleOnCameraPivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type)
    {
        // Each pivot type is mapped to a camera state, which selects the preset.
        TCameraState cameraState = type.Convert();
        SetInterior(cameraState);
    }

    public void Dispose()
    {
        cameraService.OnCameraPivotChanged -= HandleOnCameraPivotChanged;
        presets.Clear();
        presets = null;
    }

    private void LoadPresets(UnityEngine.Object[] objects)
    {
        foreach (UnityEngine.Object obj in objects)
        {
            if (obj is VehicleInteriorPreset)
            {
                presets.Add(obj as VehicleInteriorPreset);
            }
        }
    }

    private void SetInterior(TCameraState cameraState)
    {
        // In VR the interior is never repositioned.
        if (globalVrService.IsVR())
        {
            return;
        }

        TCameraState camState = cameraState;

        // Training manager mode, cinematic views, and vehicle id 10 in instructor mode all use the
        // external preset whatever camera is active.
        if (simMode.IsTrainingManagerMode() || camState == TCameraState.CINEMATIC || (vehicleService.MainVehicle.Id == 10 && simMode.IsInstructorMode()))
        {
            camState = TCameraState.EXTERNAL;
        }

        // A preset must match camera state, vehicle id and the current circulation direction
        // setting. The first match wins, and with no match nothing moves.
        VehicleInteriorPreset preset = presets.FirstOrDefault(p => p.cameraState == camState && p.id == vehicleService.MainVehicle.Id && p.circulationDirection == _localizationService.GetSetting<CirculationDirectionSetting>().CirculationDirectionType);
        if (ObjectUtil.IsNull(preset))
        {
            return;
        }

        foreach (VehicleInteriorPreset.InteriorData interiorData in preset.itemsStatus)
        {
            // Names are compared case-insensitively. An item "Rear View" becomes "RearView_bn" and
            // matches a transform named "rearview_BN". A null interior list yields no match.
            UnityEngine.Transform transform = vehicleInterior?.FirstOrDefault(t => t.name.ToLowerInvariant() == interiorData.ToPrefabName().ToLowerInvariant());
            if (ObjectUtil.IsNotNull(transform))
            {
                transform.localPosition = interiorData.localPosition;
                transform.localEulerAngles = interiorData.localRotation;
                transform.localScale = interiorData.localScale;
            }
        }
    }

    /// <summary>
    /// Also true when the vehicle has no interior, since there is then nothing to wait for.
    /// </summary>
    private bool IsReady()
    {
        // Presets count as loaded only once the bundle callback has run, since the list is created at
        // construction.
        return (!_hasInterior) || (ObjectUtil.IsNotNull(vehicleInterior) && _presetsLoaded);
    }
}
