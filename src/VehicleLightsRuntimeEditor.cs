/*
 * Runtime tool for tuning vehicle lights. Its input button reloads every light listed on the main
 * vehicle's and the trailers' VehicleLightsDescriptor into a map keyed by descriptor name, and
 * toggles a visibility flag. ManageLight draws IMGUI controls for one light and writes the edited
 * values straight back to it. WriteFile exports all loaded lights as semicolon-separated lines to
 * "Temp/VehicleLights.csv". Dependencies arrive through Zenject injection, and the button
 * subscription is removed on destroy.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using TellaDor.Services;
using UnityEngine;
using Zenject;

public class VehicleLightsRuntimeEditor : MonoBehaviour
{
	/// <summary>
	/// Formats numbers with the es-ES decimal comma, so 0,5 and not 0.5 appears after each
	/// semicolon.
	/// </summary>
	protected static CultureInfo cultureInfo = new CultureInfo("es-ES");
	
	private const int VehicleLightsToolInputName = 100;
	private IInputService inputService;
	private VehicleDynamics.IVehicleService vehicleService;
	private bool shouldShow = false;
	
	private Dictionary<string, List<Light>> allLightsByDescriptor = new ();
	
	private Vector2 scrollPosition = Vector2.zero;
	
	[Inject]
    void Resolve(IInputService input, VehicleDynamics.IVehicleService vehicle)
    {
	    inputService = input;
	    vehicleService = vehicle;
	    // Without an input service the tool can never be opened, so the component removes itself
	    // before subscribing.
	    if (inputService == null)
	    {
		    Destroy(this);
		    return;
	    }
	    
	    inputService.SubscribeButtonPressed(OnButtonPressed, VehicleLightsToolInputName);
    }
    
    void OnDestroy()
    {
	    if (inputService != null)
	    {
		    inputService.UnsubscribeButtonPressed(OnButtonPressed, VehicleLightsToolInputName);
	    }
	    allLightsByDescriptor.Clear();
	    allLightsByDescriptor = null;
    }

    private void OnButtonPressed(InputEventData obj)
    {
	    // Lights are reloaded on every press, including the one that hides the tool, so trailers
	    // attached since the last press are picked up.
	    LoadLights();
	    shouldShow = !shouldShow;
    }

    private void LoadLights()
    {
	    allLightsByDescriptor.Clear();
	    
	    var mainDescriptor = vehicleService.MainVehicle.GetComponentInVehicle<VehicleLightsDescriptor>();
	    
	    // Dictionary.Add throws ArgumentException if a descriptor name is already a key, for
	    // example a trailer whose descriptor has the same name as the main vehicle's.
	    allLightsByDescriptor.Add(mainDescriptor.name, AllLightsFromDescriptor(mainDescriptor));
	    
	    foreach (var trailer in vehicleService.Trailers)
	    {
		    var trailerDescriptor = trailer.GetComponentInVehicle<VehicleLightsDescriptor>();
		    
		    if (ObjectUtil.IsNotNull(trailerDescriptor))
		    {
			    allLightsByDescriptor.Add(trailerDescriptor.name, AllLightsFromDescriptor(trailerDescriptor));
		    }
	    }
    }

    private List<Light> AllLightsFromDescriptor(VehicleLightsDescriptor descriptor)
    {
	    List<Light> lights = new List<Light>();

	    // The group order here sets the export order, and a light listed in several groups appears
	    // once per group.
	    lights.AddRange(descriptor.PositionLights);
	    lights.AddRange(descriptor.BeamLights);
	    lights.AddRange(descriptor.FullBeamLights);
	    lights.AddRange(descriptor.LeftBlinkerLights);
	    lights.AddRange(descriptor.RightBlinkerLights);
	    lights.AddRange(descriptor.FrontFogLights);
	    lights.AddRange(descriptor.RearFogLights);
	    lights.AddRange(descriptor.RearGearLights);
	    lights.AddRange(descriptor.BrakeLights);
	    
	    return lights;
    }
    
    /// <summary>
    /// Current values are copied to locals, and the slider helpers return the edits through out.
    /// Everything is assigned back after the layout closes. Spot angle is only editable for spot
    /// lights; other lights get their unchanged angle back.
    /// </summary>
    void ManageLight(Light light)
	{
		var range = light.range;
		var angle = light.spotAngle;
		var color = light.color;
		var intensity = light.intensity;
		var shadowOption = (int)light.shadows;
			
		GUILayout.BeginHorizontal(GUI.skin.box);

		GUILayout.BeginVertical(GUILayout.Width(RuntimeOnGUIUtils.ScreenWidthPixelsByPercentage(0.03f)));
		GUILayout.Label(light.name);
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical(GUI.skin.box);
		
		RuntimeOnGUIUtils.PrintIncrementalSlider("Range", range, 0.1f, out range);
		
		if (light.type == LightType.Spot)
		{
			RuntimeOnGUIUtils.PrintIncrementalSlider("Spot Angle", angle, 10, out angle);
		}

		RuntimeOnGUIUtils.PrintColor("Color", color, out color);
		
		RuntimeOnGUIUtils.PrintIncrementalSlider("Intensity", intensity, 0.1f, out intensity);

		// The toolbar index maps onto LightShadows: 0 None, 1 Hard, 2 Soft.
		shadowOption = GUILayout.Toolbar(shadowOption, new []{"None", "Hard Shadows", "Soft Shadows"});
		
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();

		light.range = range;
		light.spotAngle = angle;
		light.color = color;
		light.intensity = intensity;
		light.shadows = (LightShadows)shadowOption;
	}

    /// <summary>
    /// Output is a "&lt;descriptor name&gt;Lights" header line for each descriptor, followed by
    /// each light's name and its key;value lines.
    /// </summary>
    void WriteFile()
    {
	    List<string> text = new List<string>();

	    foreach (var key in allLightsByDescriptor.Keys)
	    {
		    text.Add(key + "Lights");

		    foreach (var light in allLightsByDescriptor[key])
		    {
			    text.AddRange(WriteLight(light));
		    }
	    }
	    
	    WriteTempFileUtils.WriteFile("Temp/VehicleLights.csv", text);
    }

    private List<string> WriteLight(Light light)
    {
	    List<string> text = new List<string>();
	    
	    text.Add(light.name);
	    text.Add($"Range;{light.range.ToString(cultureInfo)}");
	    
	    if (light.type == LightType.Spot)
	    {
		    text.Add($"Spot Angle;{light.spotAngle.ToString(cultureInfo)}");
	    }
	    
	    // Color and shadow type use their own ToString, not cultureInfo; a soft-shadow light
	    // writes "Shadow Type;Soft".
	    text.Add($"Color;{light.color}");
	    text.Add($"Intensity;{light.intensity.ToString(cultureInfo)}");
	    text.Add($"Shadow Type;{light.shadows}");

	    return text;
    }
    
}
