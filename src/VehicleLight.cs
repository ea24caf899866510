/*
 * Controls one light function of a vehicle: a group of Light components and a shader float on
 * skinned mesh renderers, switched together. The steady on/off state comes from getMethod, gated
 * by isEnabled, and is cached in CurrentStatus. setMethod passes the light's id onward when that
 * state is refreshed. Blink toggles both outputs on a timer without touching CurrentStatus. Burst
 * flips a separate burst state that overrides CurrentStatus and, while on, blocks full-beam
 * updates.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;

public class VehicleLight
{
    public VehicleLightsController.LightID action;
    public Func<bool> getMethod;
    public Action<VehicleLightsController.LightID> setMethod;
    private bool burstStatus = false;

    private MaterialPropertyBlock _block;
    private string keyForShader = "";

    List<Light> allLights = new List<Light>();
    List<SkinnedMeshRenderer> renderers = new List<SkinnedMeshRenderer>();
    private bool isEnabled = true;
    /// <summary>
    /// Makes the first Burst call a no-op.
    /// </summary>
    private bool firstRun = true;

    public VehicleLight(VehicleLightsController.LightID action, string keyForShader, List<SkinnedMeshRenderer> renderers, Func<bool> getMethod, Action<VehicleLightsController.LightID> setMethod, List<Light> lights)
    {
        this.keyForShader = keyForShader;
        this.action = action;
        this.setMethod = setMethod;
        this.getMethod = getMethod;
        this.allLights = lights;
        this.renderers = renderers;
        this.isEnabled = true;
        // One property block is reused for every renderer, refilled from each renderer before
        // writing.
        _block = new MaterialPropertyBlock();
        // The constructor applies the initial state immediately, so getMethod must be callable
        // when the light is built.
        InitLights();
    }

    public void InitLights()
    {
        SetCurrentStatus();
        SetLights();
        SetShader();
    }

    public bool CurrentStatus { get; private set; }

    private void SetCurrentStatus()
    {
        // A disabled light reads as off whatever getMethod returns.
        CurrentStatus = isEnabled && getMethod();
    }

    public void SetLights()
    {
        SetLights(CurrentStatus);
    }

    private void SetLights(bool status)
    {
        foreach (Light light in allLights)
        {
            light.enabled = status;
        }
    }

    public void SetShader()
    {
        SetShader(CurrentStatus);
    }

    private void SetShader(bool status)
    {
        foreach (SkinnedMeshRenderer renderer in renderers)
        {
            // Reading the renderer's current block first preserves its other properties, so only
            // this light's key changes.
            renderer.GetPropertyBlock(_block);
            _block.SetFloat(keyForShader, status ? 1 : 0);
            renderer.SetPropertyBlock(_block);
        }
    }

    public void DoSetMethod(bool force = false)
    {
        // Nothing happens when the cached status already equals the source and the call is not
        // forced.
        if (CurrentStatus == getMethod() && !force)
        {
            return;
        }
        // While a burst is on, full-beam changes are ignored so the burst pattern is not
        // overwritten.
        if (action == VehicleLightsController.LightID.FullBeam && burstStatus)
            return;
        SetCurrentStatus();
        // This refreshes the cached status and calls setMethod, but does not itself switch the
        // lights or shader.
        setMethod(action);
    }

    /// <summary>
    /// Never ends on its own and starts in the on state, so the caller must stop the coroutine and
    /// then restore the steady state.
    /// </summary>
    public IEnumerator<float> Blink(float blinkTime)
    {
        bool currentState = true;
        while (true)
        {
            SetShader(currentState);
            SetLights(currentState);
            currentState = !currentState;
            yield return CoroutineUtils.WaitForSeconds(blinkTime);
        }
    }

    public void Burst()
    {
        if (firstRun)
        {
            firstRun = false;
            return;
        }

        // After the ignored first call, calls alternate on, off, on, and the burst state also
        // replaces CurrentStatus.
        burstStatus = !burstStatus;
        CurrentStatus = burstStatus;
        SetShader(burstStatus);
        SetLights(burstStatus);
    }

    public void SetEnable(bool isEnabled)
    {
        this.isEnabled = isEnabled;
        // Forced so that a change to isEnabled propagates even when getMethod's value is
        // unchanged.
        DoSetMethod(true);
    }
    /// <summary>
    /// Shader property names. The caller passes one of them as keyForShader.
    /// </summary>
    public class ShaderKeys
    {
        public const string Position = "_Position";
        public const string DippedBeam = "_Dips";
        public const string FullBeam = "_Beams";
        public const string FrontFog = "_FFog";
        public const string RearFog = "_BFog";
        public const string LeftBlinker = "_LBlinker";
        public const string RightBlinker = "_RBlinker";
        public const string Brake = "_Brakes";
        public const string RearGear = "_BackGear";
        public const string Emergency = "_Emergency";
        public const string Rotative = "_R";
        public const string FrontWork = "_B";
        public const string BackWork = "_G";
        public const string CabinLight = "_Cabin";
    }
}
