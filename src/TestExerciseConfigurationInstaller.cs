/*
 * Builds a test exercise configuration from an inspector template and a key-value parameter
 * dictionary, binding both only for injection into SceneExerciseConfigurationPlugin under the ids
 * testConfiguration and testParameters. The dictionary is bound after OverrideExerciseParameters
 * fills it; with overriding off it stays empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using Services = TellaDor.Services;

public class TestExerciseConfigurationInstaller : MonoInstaller
{
    [Serializable]
    public class Settings
    {
        public bool overrideExerciseParameters;

        [ConstPopup(typeof(VehicleDatabase.UserVehicleId))]
        public int userVehicleId;
    }

    private TellaDor.IExerciseConfiguration exerciseConf;
    [SerializeField] private TellaDor.ExerciseTemplate template;

    [Serializable]
    public class KeyValue
    {
        public string key;
        public string value;

        public KeyValue(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }

    public Settings settings;
    public List<KeyValue> exerciseParameters;
    private Dictionary<string, string> exerciseParametersDict;
    /// <summary>
    /// Injected into the installer and used only when overriding, to turn the inspector's vehicle
    /// id into its menu key.
    /// </summary>
    [Inject] private IVehicleDatabaseService vehicledb;

    public override void InstallBindings() 
    {
	    exerciseConf = new TellaDor.ExerciseConfiguration(template);
	    
        Container.BindInstance<TellaDor.IExerciseConfiguration>(exerciseConf)
            .WithId("testConfiguration")
            .AsSingle()
            .WhenInjectedInto<Services.Orchestrator.Plugins.SceneExerciseConfigurationPlugin>();

        exerciseParametersDict = new Dictionary<string, string>();
        
        OverrideExerciseParameters();


        Container.BindInstance<Dictionary<string, string>>(exerciseParametersDict)
            .WithId("testParameters")
            .AsSingle()
            .WhenInjectedInto<Services.Orchestrator.Plugins.SceneExerciseConfigurationPlugin>();
        
    }

    private void OverrideExerciseParameters()
    {
        if (!settings.overrideExerciseParameters)
        {
            return;
        }

        string vehicleId = vehicledb.GetMenuKeyFromId(settings.userVehicleId);
        // The vehicle entry is appended to the serialized list itself, after its entries, and
        // duplicate keys keep their first value, so an earlier VEHICLE_TYPE wins: with
        // VEHICLE_TYPE=bus already listed, the dictionary keeps bus.
        exerciseParameters.Add(new KeyValue("VEHICLE_TYPE", vehicleId)); 

        foreach (var keyValue in exerciseParameters)
        {
            if (!exerciseParametersDict.ContainsKey(keyValue.key))
            {
                exerciseParametersDict.Add(keyValue.key, keyValue.value);
            }
        }
    }
}
