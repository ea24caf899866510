/*
 * Attaches recorder components to a game object for recording, and builds the matching player
 * component when a recording is read back. ReplayRecordController calls RecordResolvePI when its
 * PI flag is set and RecordResolve otherwise, then collects the enabled ReplayBaseRecorder
 * components and groups them by Rate. On playback, ReplayPlayerController reads one RecorderID
 * short at a time until END_GAMEOBJECT. It asks PlayerResolve for each ID, then calls InitPlayer
 * and LoadData on the result, so each player is created before its data is read.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Resolver of the recorders
    /// </summary>
    public class ReplayResolver
    {

        /// <summary>
		///  We never create an instance of ReplayRecord so those methods should be static
		/// </summary>
		public static void RecordResolve(GameObject go, DiContainer container)
        {
            // Each call passes the same game object and container, so the list decides which
            // recorder types a full recording can hold. Only recorders that end up enabled on the
            // object are picked up by ReplayRecordController.LoadRecorders. Each one's stream is
            // written when the controller finishes, and there the order follows the rate groups
            // LoadRecorders built, not the order of this list.
            ReplayBaseRecorder.AddRecorder<ReplayTransformRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCameraPivotRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleWheelRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleWipersRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayWipersRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleGlassRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleBellowRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleDoorRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleOptionalGoRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayVehicleSkinRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPedestrianAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCyclistAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCrossingEntityRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMaterialRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleWheelsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficCrashRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficBusStopsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficLightRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayEnvironmentRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayInfractionRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayInfractionPointsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayParticleSystemRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayRearviewsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleMotorBikeRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPlatesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayWheelsPivotRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMultiplePlatesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMultipleWheelsPivotRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayGraphicVehicleRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayAttachToGraphicVehicleRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPoliceLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySnowplowBladesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySnowPlowRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleRotaryLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySnowplowParticleSystemRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayWheelLoaderRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayDumperRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayExcavatorRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayExcavatorLoaderRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySandCargoAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayDeformableTerrainRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayExcavatorTracksAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayBackhoeLoaderRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayRipperRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMachineryBladeRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMotograderRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayLoadWeightLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayDeformableTerrainParticlesnRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplaySceneryCargoManagerRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleChainsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayAGXForkliftRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayAGXTransformsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPassengerAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPassengerPiecesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayRampRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPassengerTypeRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPassengerActiveRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayOptionalCargoRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayCircuitLineRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayFreeRoutePedestrianAnimationRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTransformScaleRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayOffsetTextureRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayTrafficVehicleParticlesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayDolliesRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMultipleTransformsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayActiveStatusRecorder>(go, container);


        }

        /// <summary>
        /// Reduced set used when ReplayRecordController is built with PI set to true. It adds seven
        /// recorder types, and every one of them also appears in RecordResolve: transform, user
        /// vehicle wheels, lights and optional objects, graphic vehicle, material and plates.
        /// </summary>
        public static void RecordResolvePI(GameObject go, DiContainer container)
        {

            ReplayBaseRecorder.AddRecorder<ReplayTransformRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleWheelRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleLightsRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayUserVehicleOptionalGoRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayGraphicVehicleRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayMaterialRecorder>(go, container);
            ReplayBaseRecorder.AddRecorder<ReplayPlatesRecorder>(go, container);
        }

        /// <summary>
        /// The player type is not fixed here; ReplayCompatibility.GetPlayerForRecorder maps the
        /// recorder ID read from the file to it. The new component is added to the same replay game
        /// object that ReplayPlayerController has already stripped of physics and net components.
        /// </summary>
        public static IReplayPlayer PlayerResolve(GameObject go, RecorderID player, DiContainer container)
        {
            // The container's InstantiateComponent adds the component to go and injects it. The as
            // cast hands it back through the IReplayPlayer interface, which LoadGameObject uses
            // for InitPlayer and LoadData and later for Play, RewindTo, Pause and Unpause.
            return container.InstantiateComponent(ReplayCompatibility.GetPlayerForRecorder(player), go) as IReplayPlayer;
        }
    }
}
