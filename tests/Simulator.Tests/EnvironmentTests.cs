/*
 * Each test builds the player's simulation scene with the Testland scenery from exercise
 * parameters, waits for the orchestrator to bring the services up in the given order, and then
 * drives the environment service. It checks the results through shader globals, quality and render
 * settings, applied modifiers, raised events and the road's grip. The grip is read back from the
 * ground material manager and compared with WetGrip's blend of the wet and dry rows. Scenery data
 * can be edited in Scene's callback before any service reads it. Dispose tears the world down
 * after every test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.platform.installers;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.SceneryService;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using VehicleFactory;
using Xunit;
using Zenject;
using static TellaDor.Services.EnvironmentService.EnvironmentParams;

namespace Simulator.Tests
{
    /// <summary>
    /// The environment (job 32): daytime, weather and its intensity, wind and road modifiers, and the adherence that the
    /// physic environment gives the ground under them.
    /// </summary>
    public class EnvironmentTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes the instance after each test, so every test starts from a world without
        /// the previous test's contexts and objects.
        /// </summary>
        public void Dispose()
        {
            // Destroys the roots and registers the player's prefabs again, which the next
            // ProjectContainer call relies on.
            ExerciseOutcomeTests.NewWorld();
        }

        /// <summary>
        /// SimulationScene as the player builds it (with the Testland scenery's road), the exercise's parameters in the
        /// context, brought up by its orchestrator in the scene's order up to the environment service: the scenery, the
        /// vehicle's parser, creation and physic environment, the spawn, the vehicle, then the environment (the road's grip at
        /// each weather as the player's ground holds it). The scenery's data get the night's light and hour, and the allowed daytimes given.
        /// </summary>
        private static SceneContext Scene(Action<ScenesDataModifier> scenery, params (string key, string value)[] parameters)
        {
            // Must run first: it resets the world and frame loop and validates the parameters into
            // the context, which the services read when the orchestrator starts them.
            DiContainer project = ExerciseOutcomeTests.ProjectContainer(parameters);

            // BuildTestland is non-public and static, so it is reached through reflection; the
            // default Scene value is passed as its only argument.
            typeof(Player.Scenes).GetMethod("BuildTestland", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
                .Invoke(null, new object[] { default(UnityEngine.SceneManagement.Scene) });
            // The callback runs while the scene context installs, before the orchestrator starts
            // any service, so edits to the scenery data here are what the services load.
            SceneContext scene = ExerciseOutcomeTests.Scene(ExerciseOutcomeTests.InfractionsPrefab(), (container, simulation) =>
            {
                container.BindInterfacesTo<SpawnPointService>().FromComponentInNewPrefab(simulation.spawnPointService).AsSingle();
                container.BindInterfacesTo<VehicleSpawnerService>().AsSingle();
                // All edits target the DEFAULT scenery's entry of the installer's scenes data.
                ScenesDataModifier data = simulation.GetComponent<SceneryServiceInstaller>().ScenesData.Setting[new ScenesDataKey(SceneryParams.TScenery.DEFAULT)];
                DaytimeModifier daytime = (DaytimeModifier)data.EnvSetting.Setting[TModifiers.DAYTIME].ModifierEnvironment;
                // Night gets a light of 1 and an hour of 22, so tests can see them in the
                // ArtificialLight shader global and in CurrentDaytimeHour.
                daytime.Dictionary[TDaytime.NIGHT].ArtificialLight = 1f;
                daytime.Dictionary[TDaytime.NIGHT].DaytimeHour = 22f;
                // Per-test edits run after the night values, so a test may override them.
                scenery?.Invoke(data);
            }, typeof(ISceneryService), typeof(IDataBusService), typeof(IVehicleConfigurationParserService), typeof(IGameObjectCreationService),
                typeof(IPhysicEnvironmentService), typeof(ISpawnPointService), typeof(IVehicleFactoryService), typeof(IVehicleService),
                typeof(IVehicleSpawnerService), typeof(IEnvironmentService));
            // The orchestrator is resolved only after Run; its readiness is polled through the
            // frame loop.
            IOrchestrator orchestrator = scene.Container.Resolve<IOrchestrator>();
            // A scene whose services never finish starting fails here, not in the assertions that
            // follow.
            Assert.True(FrameLoop.RunUntil(() => orchestrator.OrchestratorReady, 600));
            return scene;
        }

        private static SceneContext Scene(params (string key, string value)[] parameters)
        {
            // The same scene without scenery edits.
            return Scene(null, parameters);
        }

        /// <summary>
        /// The grip that the physic environment's ground manager gives the road now.
        /// </summary>
        private static float RoadGripNow(SceneContext scene)
        {
            // Through Ground, the lookup reaches the ground manager under the physic environment
            // service.
            ExtendedGroundMaterialManager ground = Ground(scene);
            // Finds the "Asphalt" entry, then asks the manager for the current data of its physic
            // material, so the grip includes weather, snow, chains and tyre pressure.
            return ground.GetGroundMaterial(ground.GetExtendedGroundMaterial("Asphalt").physicMaterial).grip;
        }

        /// <summary>
        /// The ground manager that the physic environment made from the installer's prefab.
        /// </summary>
        private static ExtendedGroundMaterialManager Ground(SceneContext scene)
        {
            // The service is cast to Component to search its child objects for the manager.
            return ((Component)scene.Container.Resolve<IPhysicEnvironmentService>()).GetComponentInChildren<ExtendedGroundMaterialManager>();
        }

        /// <summary>
        /// Wet grip at a rain intensity (LOW 1/3, MODERATE 2/3, HIGH 1): the wet row blended with the dry one.
        /// </summary>
        private static float WetGrip(float intensity)
        {
            // The wet grip falls from 0.8 to 0.5 as intensity rises and is weighted by intensity
            // against a dry grip of 1. At 1/3: Lerp gives 0.7, so 0.2333 + 0.6667 = 0.9. At 2/3:
            // 0.4 + 0.3333 = 0.7333. At 1: 0.5.
            return intensity * Mathf.Lerp(0.8f, 0.5f, intensity) + (1 - intensity) * 1f;
        }

        [Fact]
        public void TheExercisesWeatherBringsUpItsModifierAndTheGroundsAdherence()
        {
            // These values override the free-practice template's parameters of the same keys.
            SceneContext scene = Scene(("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "HIGH"), ("DAYTIME", "NIGHT"));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();

            Assert.True(environment.IsServiceReady);
            Assert.Equal((TDaytime.NIGHT, TWeather.RAINY, TIntensity.HIGH),
                (environment.EnvironmentConfig.CurrentDaytime, environment.EnvironmentConfig.CurrentWeather, environment.EnvironmentConfig.CurrentIntensity));
            // 22 comes from the night hour set in Scene.
            Assert.Equal(22f, environment.EnvironmentConfig.CurrentDaytimeHour);
            Assert.Equal(1f, Shader.GetGlobalFloat("ArtificialLight"));
            // HIGH rain gives a wetness of 1.
            Assert.Equal(1f, Shader.GetGlobalFloat("_GlobalWetnessAmount"));
            Assert.True(environment.IsLowVisibility());
            // Rain at its highest intensity: the road gets its whole wet grip.
            Assert.Equal(0.5f, RoadGripNow(scene), 3);
        }

        [Fact]
        public void AWeatherChangeAtRunTimeRevertsTheWeatherItReplacesAndTheGroundFollows()
        {
            // With no parameters the template's own weather applies, which the next assert expects
            // to leave a grip of 1.
            SceneContext scene = Scene();
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();
            List<TWeather> weathers = new List<TWeather>();
            // Records every weather the service announces, in order.
            environment.OnWeather += weathers.Add;
            Assert.Equal(1f, RoadGripNow(scene), 3);

            // From sunny (no intensity) the rain starts at its lowest level.
            environment.SetModifier(TWeather.RAINY);
            // LOW corresponds to an intensity of 1/3 in WetGrip.
            Assert.Equal(TIntensity.LOW, environment.EnvironmentConfig.CurrentIntensity);
            // The wetness is already 1 at LOW, while the grip still depends on the intensity.
            Assert.Equal(1f, Shader.GetGlobalFloat("_GlobalWetnessAmount"));
            // WetGrip(1/3) = 0.9.
            Assert.Equal(WetGrip(1 / 3f), RoadGripNow(scene), 3);

            environment.SetModifier(TWeather.ICY);
            // ICY has no intensity levels, so the intensity drops to NONE and the wetness to 0.
            Assert.Equal(TIntensity.NONE, environment.EnvironmentConfig.CurrentIntensity);
            Assert.Equal(0f, Shader.GetGlobalFloat("_GlobalWetnessAmount"));
            // Ordering by the enum's integer value makes the comparison independent of the order
            // in which modifiers were applied; RAINY is no longer among them.
            Assert.Equal(new[] { TModifiers.ICY, TModifiers.WIND, TModifiers.DAYTIME }, environment.EnvironmentConfig.ModifiersApplied.Select(m => ((ModifierEnvironment)m).ModifierType).OrderBy(t => (int)t));
            Assert.Equal(0.1f, RoadGripNow(scene), 3);
            Assert.True(environment.IsLowVisibility());

            // Snow makes the road icy by its intensity.
            environment.SetModifier(TWeather.SNOW);
            Assert.Equal(TIntensity.LOW, environment.EnvironmentConfig.CurrentIntensity);
            // Snow at LOW: Lerp(0.4, 0.1, 1/3) = 0.3, so 1/3 × 0.3 + 2/3 ≈ 0.7667.
            Assert.Equal(1 / 3f * Mathf.Lerp(0.4f, 0.1f, 1 / 3f) + 2 / 3f, RoadGripNow(scene), 3);

            environment.SetModifier(TWeather.SUNNY);
            Assert.Equal(new[] { TModifiers.SUNNY, TModifiers.WIND, TModifiers.DAYTIME }, environment.EnvironmentConfig.ModifiersApplied.Select(m => ((ModifierEnvironment)m).ModifierType).OrderBy(t => (int)t));
            Assert.Equal(1f, RoadGripNow(scene), 3);
            Assert.False(environment.IsLowVisibility());
            // Each SetModifier call raised OnWeather exactly once.
            Assert.Equal(new[] { TWeather.RAINY, TWeather.ICY, TWeather.SNOW, TWeather.SUNNY }, weathers);
        }

        [Fact]
        public void WeatherIntensityStepsWithinTheLevelsOfItsWeatherAndTheWetGroundFollows()
        {
            SceneContext scene = Scene(("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "LOW"));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();
            int refused = 0;
            // Each refused change raises OnValidateFail; the counter totals them across the test.
            environment.OnValidateFail += () => refused++;

            environment.UpIntensity();
            Assert.Equal(TIntensity.MODERATE, environment.EnvironmentConfig.CurrentIntensity);
            Assert.Equal(WetGrip(2 / 3f), RoadGripNow(scene), 3);
            // From MODERATE the first step reaches HIGH; the second is refused, which gives the
            // count of 1.
            environment.UpIntensity();
            environment.UpIntensity();
            Assert.Equal((TIntensity.HIGH, 1), (environment.EnvironmentConfig.CurrentIntensity, refused));
            Assert.Equal(WetGrip(1f), RoadGripNow(scene), 3);

            // From HIGH two steps reach LOW; the third is refused, which brings the total to 2.
            environment.DownIntensity();
            environment.DownIntensity();
            environment.DownIntensity();
            Assert.Equal((TIntensity.LOW, 2), (environment.EnvironmentConfig.CurrentIntensity, refused));
            Assert.Equal(WetGrip(1 / 3f), RoadGripNow(scene), 3);

            // A weather without levels takes none.
            environment.SetModifier(TWeather.CLOUDY);
            environment.SetIntensity(TIntensity.HIGH);
            environment.UpIntensity();
            Assert.Equal((TIntensity.NONE, 4), (environment.EnvironmentConfig.CurrentIntensity, refused));
        }

        [Fact]
        public void NextDaytimeAndNextWeatherGoRoundWhatTheSceneryAllowsAndSetTheirLightHourAndIntensity()
        {
            SceneContext scene = Scene(data =>
            {
                EnvironmentSetting setting = data.EnvSetting;
                // The flag arrays run parallel to the allowed lists, so IndexOf finds the flag for
                // DAY; the same holds for SUNNY below.
                setting.IsDaytimeAllowed[setting.DaytimeAllowed.IndexOf(TDaytime.DAY)] = false;
                setting.IsWeatherAllowed[setting.WeatherAllowed.IndexOf(TWeather.SUNNY)] = false;
            }, ("DAYTIME", "NIGHT"), ("WEATHER_TYPE", "SNOW"), ("WEATHER_INTENSITY", "HIGH"));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();
            int refused = 0;
            environment.OnValidateFail += () => refused++;
            List<TDaytime> daytimes = new List<TDaytime>();
            environment.OnDaytime += daytimes.Add;

            // Going from NIGHT to DAWN turns the artificial light off.
            environment.NextDaytime();
            Assert.Equal(0f, Shader.GetGlobalFloat("ArtificialLight"));
            environment.NextDaytime();
            environment.NextDaytime();
            // DAY is skipped because the scenery disallows it, and the cycle returns to NIGHT.
            Assert.Equal(new[] { TDaytime.DAWN, TDaytime.DUSK, TDaytime.NIGHT }, daytimes);
            // Returning to night applies the light and hour set in Scene.
            Assert.Equal((1f, 22f), (Shader.GetGlobalFloat("ArtificialLight"), environment.EnvironmentConfig.CurrentDaytimeHour));
            environment.SetModifier(TDaytime.DAY);
            // Setting a disallowed daytime directly is refused and leaves NIGHT in place.
            Assert.Equal((TDaytime.NIGHT, 1), (environment.EnvironmentConfig.CurrentDaytime, refused));

            // The next weather starts with no intensity (its lowest level), and the sun the scenery leaves out is passed.
            environment.NextWeather();
            // From SNOW the cycle lands on CLOUDY, a weather without levels.
            Assert.Equal((TWeather.CLOUDY, TIntensity.NONE), (environment.EnvironmentConfig.CurrentWeather, environment.EnvironmentConfig.CurrentIntensity));
            environment.NextWeather();
            // RAINY starts at LOW.
            Assert.Equal((TWeather.RAINY, TIntensity.LOW), (environment.EnvironmentConfig.CurrentWeather, environment.EnvironmentConfig.CurrentIntensity));
        }

        [Fact]
        public void TheTemperatureIsTheWeathersOwnWithTheVariationOfTheDaytime()
        {
            SceneContext scene = Scene(data =>
            {
                // The temperature is the weather's default degrees plus the daytime's variation.
                data.EnvSetting.Setting[TModifiers.RAINY].DefaultDegrees = 10;
                data.EnvSetting.Setting[TModifiers.SUNNY].DefaultDegrees = 25;
                DaytimeModifier daytime = (DaytimeModifier)data.EnvSetting.Setting[TModifiers.DAYTIME].ModifierEnvironment;
                daytime.Dictionary[TDaytime.NIGHT].VariationDegrees = -3;
                daytime.Dictionary[TDaytime.DAY].VariationDegrees = 4;
            }, ("WEATHER_TYPE", "RAINY"), ("DAYTIME", "NIGHT"));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();

            // Rainy 10 + night −3 = 7.
            Assert.Equal(7, environment.EnvironmentConfig.CurrentDegrees);
            environment.SetModifier(TDaytime.DAY);
            // Rainy 10 + day 4 = 14.
            Assert.Equal(14, environment.EnvironmentConfig.CurrentDegrees);
            environment.SetModifier(TWeather.SUNNY);
            // Sunny 25 + day 4 = 29.
            Assert.Equal(29, environment.EnvironmentConfig.CurrentDegrees);
        }

        [Fact]
        public void InATunnelTheShadowsOfTheDaytimeReachFurtherUntilTheVehicleIsOut()
        {
            SceneContext scene = Scene(data =>
            {
                // The night's shadow distance of 80 and this multiplier of 40 lead the test to
                // expect 120 inside a tunnel.
                data.ShadowSetting.TunnelDistanceMultiplier = 40f;
                // Writes the named field on the night's shadow entry through SceneBuilder.Set.
                Player.SceneBuilder.Set(data.ShadowSetting.Setting[new TellaDor.Services.EnvironmentService.Shadow.ShadowKey(TDaytime.NIGHT)], "_shadowDistance", 80f);
            }, ("DAYTIME", "NIGHT"));
            TellaDor.Services.EnvironmentService.Shadow.IShadowManager shadows = scene.Container.Resolve<TellaDor.Services.EnvironmentService.Shadow.IShadowManager>();

            // At startup the night entry sets QualitySettings.shadowDistance.
            Assert.Equal(80f, QualitySettings.shadowDistance);
            shadows.ToggleTunnelDistance();
            Assert.Equal(120f, QualitySettings.shadowDistance);
            shadows.OutOfTunnel();
            // Leaving the tunnel restores the daytime's own distance.
            Assert.Equal(80f, QualitySettings.shadowDistance);
        }

        [Fact]
        public void RoadModifiersToggleWithinTheirRulesAndChangeTheRoadUnderTheVehicle()
        {
            SceneContext scene = Scene(("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "LOW"));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();
            // The road's collider is found by the object's name, "Ground".
            Collider road = GameObject.Find("Ground").GetComponent<Collider>();

            environment.SetModifier(TModifier.DEGRADEDASPHALT);
            Assert.Equal("DegradedAsphalt", road.sharedMaterial.name);
            // Setting the same road modifier again toggles it off and restores the plain asphalt
            // material.
            environment.SetModifier(TModifier.DEGRADEDASPHALT);
            Assert.Equal("Asphalt", road.sharedMaterial.name);

            // Oil turns the road to ice and puts off the aquaplaning; the icy adherence puts off the oil.
            environment.SetModifier(TModifier.AQUAPLANING);
            // OIL replaces AQUAPLANING, leaving only OIL in the current events.
            environment.SetModifier(TModifier.OIL);
            Assert.Equal(new[] { TModifier.OIL }, environment.EnvironmentConfig.CurrentModifierEvents);
            // With oil the road takes the icy grip of 0.1.
            Assert.Equal(0.1f, RoadGripNow(scene), 3);
            VehicleDynamics.IWheels wheels = scene.Container.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<VehicleDynamics.IWheels>();
            // Wheel 1's friction is captured before the icy adherence so its scaling can be
            // checked.
            float grip = wheels.GetAdherence(1).settings.adherentFriction;
            environment.SetModifier(TModifier.ICYADHERENCE);
            Assert.Equal(new[] { TModifier.ICYADHERENCE }, environment.EnvironmentConfig.CurrentModifierEvents);
            // The icy adherence puts the oil off, so the road returns to the LOW rain grip of 0.9.
            Assert.Equal(WetGrip(1 / 3f), RoadGripNow(scene), 3);
            // The wheel's own friction is scaled to a tenth.
            Assert.Equal(grip * 0.1f, wheels.GetAdherence(1).settings.adherentFriction, 3);
            environment.SetModifier(TModifier.ICYADHERENCE);
            // Toggling it off gives back the exact earlier value.
            Assert.Equal(grip, wheels.GetAdherence(1).settings.adherentFriction);

            // The fog of the rain's preset; the sun puts it off and refuses it, and the ice refuses every road modifier.
            int refused = 0;
            environment.OnValidateFail += () => refused++;
            environment.SetModifier(TModifier.FOG);
            // Fog uses the rain preset's density of 0.002.
            Assert.Equal((true, 0.002f), (RenderSettings.fog, RenderSettings.fogDensity));
            environment.SetModifier(TWeather.SUNNY);
            // The change to SUNNY clears every road modifier and turns the fog off.
            Assert.Empty(environment.EnvironmentConfig.CurrentModifierEvents);
            Assert.False(RenderSettings.fog);
            environment.SetModifier(TModifier.FOG);
            environment.SetModifier(TWeather.ICY);
            environment.SetModifier(TModifier.OIL);
            // FOG under sun and OIL under ice are the two refusals.
            Assert.Equal(2, refused);
            Assert.Empty(environment.EnvironmentConfig.CurrentModifierEvents);
        }

        [Fact]
        public void AquaplaningWetsTheRoadAboveTheRainAndTakesTheGripOnlyFromAVehicleAbove75KilometresAnHour()
        {
            SceneContext scene = Scene(data =>
            {
                // The HIGH rain preset wets the assets at 0.6 and the aquaplaning modifier at 1,
                // so the two sources can be told apart.
                Player.SceneBuilder.Set(((RainyModifier)data.EnvSetting.Setting[TModifiers.RAINY].ModifierEnvironment).SetsModifier[(int)TIntensity.HIGH], "_wetAssetIntensity", 0.6f);
                Player.SceneBuilder.Set(data.EnvSetting.Setting[TModifiers.AQUAPLANING].ModifierEnvironment, "_wetAssetIntensity", 1f);
            }, ("WEATHER_TYPE", "RAINY"), ("WEATHER_INTENSITY", "HIGH"));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();
            IUserVehicle truck = scene.Container.Resolve<VehicleDynamics.IVehicleService>().MainVehicle;

            environment.SetModifier(TModifier.AQUAPLANING);
            // Aquaplaning raises RainAmount to its own 1.
            Assert.Equal(1f, Shader.GetGlobalFloat("RainAmount"));
            // The truck is standing still, so the grip stays at the rain's WetGrip(1) = 0.5.
            Assert.Equal(WetGrip(1f), RoadGripNow(scene), 3);
            // Put off, the road is as wet as the rain leaves it.
            environment.SetModifier(TModifier.AQUAPLANING);
            Assert.Equal(0.6f, Shader.GetGlobalFloat("RainAmount"));
            // 25 m/s is 90 km/h, above the 75 km/h of the test's name; one frame lets the
            // simulation take the velocity.
            truck.Dynamics.VehicleBase.cachedRigidbody.velocity = truck.Dynamics.VehicleBase.transform.forward * 25f;
            FrameLoop.Run(1);
            environment.SetModifier(TModifier.AQUAPLANING);
            // At that speed aquaplaning brings the grip down to 0.05.
            Assert.Equal(0.05f, RoadGripNow(scene), 3);
        }

        [Fact]
        public void WindIntensityStepsSetTheWindThatPushesTheVehicle()
        {
            // The wind's direction comes from the exercise parameter.
            SceneContext scene = Scene(("WIND_DIRECTION", "EAST"));
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();
            // The drag manager sits on the same object as the ground manager.
            DragForceManager wind = Ground(scene).GetComponent<DragForceManager>();
            List<(TIntensity, TDirection)> winds = new List<(TIntensity, TDirection)>();
            environment.OnWindConfiguration += (intensity, direction) => winds.Add((intensity, direction));

            environment.SetWindIntensity(TIntensity.HIGH);
            // HIGH from the east gives a main velocity of (37, 0, 0).
            Assert.Equal(new Vector3(37f, 0f, 0f), wind.mainVelocity);
            // The truck's drag takes the wind from the east: a force to the west on its side.
            IDragForce drag = scene.Container.Resolve<VehicleDynamics.IVehicleService>().MainVehicle.Dynamics.GetInteriorComponent<IDragForce>();
            FrameLoop.Run(2);
            // Two frames let the truck's drag take the wind; the force is passed as the failure
            // message.
            Assert.True(drag.Force.x > 100f, drag.Force.ToString());
            environment.UpWindIntensity();
            // Only one event is recorded for these two calls, so the up step from HIGH raises none
            // and the down step gives MODERATE at 30.
            environment.DownWindIntensity();
            Assert.Equal(new Vector3(30f, 0f, 0f), wind.mainVelocity);
            environment.SetWindIntensity(TIntensity.NONE);
            // Stepping down from NONE keeps the wind at zero and raises no event.
            environment.DownWindIntensity();
            Assert.Equal(Vector3.zero, wind.mainVelocity);
            FrameLoop.Run(2);
            // With no wind, the drag force disappears after two frames.
            Assert.Equal(0f, drag.ForceMagnitude);
            Assert.Equal(new[] { (TIntensity.HIGH, TDirection.EAST), (TIntensity.MODERATE, TDirection.EAST), (TIntensity.NONE, TDirection.EAST) }, winds);
        }

        [Fact]
        public void SnowOnTheRoadHoldsTheWeatherBackUntilItMeltsAndChainsOnIceKeepTheirOwnGrip()
        {
            SceneContext scene = Scene();
            ExtendedGroundMaterialManager ground = Ground(scene);

            // Snow set before the weather keeps the road at the snow's 0.65 even though it is wet.
            ground.UpdateSnowLevel(ThicknessSnowMode.Snow15);
            ground.UpdateWeather(WeatherGroundMaterialData.Weather.Wet, 1 / 3f);
            Assert.Equal(0.65f, RoadGripNow(scene), 3);
            ground.UpdateSnowLevel(ThicknessSnowMode.Snow0);
            // Once the snow melts, the wet weather held back returns: WetGrip(1/3) = 0.9.
            Assert.Equal(WetGrip(1 / 3f), RoadGripNow(scene), 3);

            ground.UpdateWeather(WeatherGroundMaterialData.Weather.Icy, 1f, true);
            ground.UpdateWeatherWithChains(true);
            // Chains on ice give 0.85, and taking them off returns ice's 0.1.
            Assert.Equal(0.85f, RoadGripNow(scene), 3);
            ground.UpdateWeatherWithChains(false);
            Assert.Equal(0.1f, RoadGripNow(scene), 3);
            // Chains put on and taken off while snow lies leave the snow's grip.
            ground.UpdateSnowLevel(ThicknessSnowMode.Snow15);
            ground.UpdateWeatherWithChains(true);
            // Snow's 0.65 holds both with and without chains.
            Assert.Equal(0.65f, RoadGripNow(scene), 3);
            ground.UpdateWeatherWithChains(false);
            Assert.Equal(0.65f, RoadGripNow(scene), 3);
        }

        [Fact]
        public void TyrePressureAddsItsGripToTheRoadThroughWeatherChangesUntilItIsSetBack()
        {
            SceneContext scene = Scene();
            // The pressure update is reached through the concrete type.
            PhysicEnvironmentService physic = (PhysicEnvironmentService)scene.Container.Resolve<IPhysicEnvironmentService>();
            IEnvironmentService environment = scene.Container.Resolve<IEnvironmentService>();

            physic.UpdatePhysicMaterialWithPressureTire(PresureTireCondition.Critic);
            // Critical pressure adds 0.6 to the dry grip of 1.
            Assert.Equal(1.6f, RoadGripNow(scene), 3);
            // Chains put on and taken off on ice give back the ice's grip with the tyres' offset once.
            Ground(scene).UpdateWeather(WeatherGroundMaterialData.Weather.Icy, 1f, true);
            Ground(scene).UpdateWeatherWithChains(true);
            Ground(scene).UpdateWeatherWithChains(false);
            // Ice's 0.1 plus the 0.6 offset, counted once after the chains come off.
            Assert.Equal(0.1f + 0.6f, RoadGripNow(scene), 3);
            environment.SetModifier(TWeather.RAINY);
            // The offset carries through the weather change: 0.9 + 0.6 = 1.5.
            Assert.Equal(WetGrip(1 / 3f) + 0.6f, RoadGripNow(scene), 3);
            // Sand pressure acts on sand only.
            physic.UpdatePhysicMaterialWithPressureTire(PresureTireCondition.Sand);
            // Sand pressure removes the offset from asphalt.
            Assert.Equal(WetGrip(1 / 3f), RoadGripNow(scene), 3);
            environment.SetModifier(TWeather.SUNNY);
            Assert.Equal(1f, RoadGripNow(scene), 3);
        }

        /// <summary>
        /// The spawn for the vehicle that the environment's scene brings up: a student starts at the zone's first point that
        /// allows students, passing over a point that forbids both roles.
        /// </summary>
        [Fact]
        public void AStudentSpawnsAtTheFirstPointOfTheZoneThatAllowsStudents()
        {
            SceneContext scene = Scene();
            SpawnPointService spawn = (SpawnPointService)scene.Container.Resolve<ISpawnPointService>();
            // Index 1 selects the second zone that the service reports.
            SpawnZoneDescriptor zone = spawn.GetAvaliableSpawnPoints()[1];
            // The zone is expected to hold a single point, which is then closed to both roles.
            SpawnPointDescriptor closed = Assert.Single(zone.GetSpawnPoints());
            closed.instructorCanSpawn = false;
            closed.studentCanSpawn = false;
            GameObject point = new GameObject("OpenSpawnPoint");
            point.transform.SetParent(zone.transform);
            SpawnPointDescriptor open = point.AddComponent<SpawnPointDescriptor>();
            // The new point copies the closed point's vehicle list, so only the role flags set
            // them apart.
            open.vehicles = closed.vehicles.ToList();

            // The lookup by zone index passes the closed point and returns the new one.
            Assert.Same(open, spawn.GetSpawnPointByIndex(1));
        }
    }
}
