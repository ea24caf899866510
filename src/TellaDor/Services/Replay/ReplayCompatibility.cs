using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay {
	/// <summary>
	/// Maps each recorded data kind to the player type that replays it.
	/// </summary>
	public static class ReplayCompatibility {

		/// <summary>
		/// Marker string that ends a replay file.
		/// </summary>
		public const string EndOfFile = "@EF";
		private static Dictionary<RecorderID, Type> idToPlayer;

		/// <summary>
		/// Builds the table once, when the class is first used.
		/// </summary>
		static ReplayCompatibility() {
			Init ();
		}
			
		private static void Init () {
			// Each ID appears only once; a duplicate key would make the initializer throw and the
			// type fail to load.
			idToPlayer = new Dictionary<RecorderID, Type> {
				{RecorderID.TRANSFORM, typeof (ReplayTransformPlayer)},
				{RecorderID.CAMERA_PIVOT, typeof (ReplayCameraPivotPlayer)},
				{RecorderID.USERVEHICLE_WHEELS, typeof (ReplayUserVehicleWheelPlayer)},
				{RecorderID.USERVEHICLE_WIPERS, typeof (ReplayUserVehicleWipersPlayer)},
				{RecorderID.USERVEHICLE_GLASS, typeof (ReplayUserVehicleGlassPlayer)},
				{RecorderID.USERVEHICLE_BELLOW, typeof (ReplayUserVehicleBellowPlayer)},
				{RecorderID.USERVEHICLE_DOOR, typeof (ReplayUserVehicleDoorPlayer)},
				{RecorderID.USERVEHICLE_LIGHTS, typeof (ReplayUserVehicleLightsPlayer)},
				{RecorderID.USERVEHICLE_OPTIONALGO, typeof (ReplayUserVehicleOptionalGoPlayer)},
				{RecorderID.PEDESTRIAN_ANIMATION, typeof (ReplayPedestrianAnimationPlayer)},
				{RecorderID.CYCLIST_ANIMATION, typeof (ReplayCyclistAnimationPlayer)},
				{RecorderID.MATERIAL, typeof (ReplayMaterialPlayer)},
				{RecorderID.TRAFFIC_VEHICLE_PARTICLES, typeof (ReplayTrafficVehicleParticlesPlayer)},
				{RecorderID.TRAFFIC_VEHICLE_LIGHTS, typeof (ReplayTrafficVehicleLightsPlayer)},
				{RecorderID.TRAFFIC_VEHICLE_WHEELS, typeof (ReplayTrafficVehicleWheelsPlayer)},
				{RecorderID.TRAFFIC_BUSSTOP, typeof (ReplayTrafficBusStopsPlayer)},
				{RecorderID.TRAFFIC_LIGHT, typeof (ReplayTrafficLightPlayer)},
				{RecorderID.TRAFFIC_CRASH, typeof (ReplayTrafficCrashPlayer)},
				{RecorderID.ENVIRONMENT, typeof (ReplayEnvironmentPlayer)},
				{RecorderID.VEHICLE_SKIN, typeof (ReplayVehicleSkinPlayer)},
				{RecorderID.PARTICLES, typeof (ReplayParticleSystemPlayer)},
				{RecorderID.SNOWPLOW_PARTICLE_SYSTEM, typeof (ReplaySnowplowParticleSystemPlayer)},
				{RecorderID.REARVIEWS, typeof (ReplayRearviewsPlayer)},
				{RecorderID.USERVEHICLE_HANDLEBAR, typeof (ReplayUserVehicleHandleBar)},
				{RecorderID.SNOWPLOWBLADES, typeof (ReplaySnowplowBladesPlayer)},
				{RecorderID.CROSSING_ENTITY, typeof (ReplayCrossingEntityPlayer)},
				{RecorderID.GRAPHIC_VEHICLE, typeof (ReplayGraphicVehiclePlayer)},

				{RecorderID.SNOW_PLOW, typeof (ReplaySnowPlowPlayer)},
				{RecorderID.USERVEHICLE_ROTARYLIGHTS, typeof (ReplayUserVehicleRotaryLightsPlayer)},
				{RecorderID.EXCAVATOR_TRACKS_ANIMATION, typeof (ReplayExcavatorTracksAnimationPlayer)},
				{RecorderID.USERVEHICLE_CHAINS, typeof (ReplayUserVehicleChainsPlayer)},
				{RecorderID.PLATES, typeof (ReplayPlatesPlayer)},
				{RecorderID.WHEELS, typeof (ReplayWheelsPivotPlayer)},
				{RecorderID.MULTIPLEPLATES, typeof (ReplayMultiplePlatesPlayer)},
				{RecorderID.MULTIPLEWHEELS, typeof (ReplayMultipleWheelsPivotPlayer)},
				{RecorderID.BACKHOE_LOADER_ANIMATION, typeof (ReplayBackhoeLoaderPlayer)},
				{RecorderID.MACHINERY_BLADE, typeof (ReplayMachineryBladePlayer)},
				{RecorderID.RIPPER, typeof (ReplayRipperPlayer)},
				{RecorderID.SAND_CARGO, typeof (ReplaySandCargoAnimationPlayer)},
				{RecorderID.DEFORMABLE_TERRAIN, typeof (ReplayDeformableTerrainPlayer)},
				{RecorderID.WHEELLOADER_TRANSFORMS, typeof (ReplayWheelLoaderPlayer)},
				{RecorderID.DUMPER_TRANSFORMS, typeof (ReplayDumperPlayer)},
				{RecorderID.EXCAVATOR_TRANSFORMS, typeof (ReplayExcavatorPlayer)},
				{RecorderID.PASSENGER_ANIMATION, typeof (ReplayPassengerAnimationPlayer)},


				{RecorderID.PIECES, typeof (ReplayPassengerPiecesPlayer)},
				{RecorderID.RAMP, typeof(ReplayRampPlayer)},
				{RecorderID.TYPE, typeof (ReplayPassengerTypePlayer)},
				{RecorderID.ACTIVE, typeof (ReplayPassengerActivePlayer)},
				{RecorderID.OPTIONALCARGO, typeof (ReplayOptionalCargoPlayer)},
				{RecorderID.ATTACHTO, typeof (ReplayAttachToGraphicVehiclePlayer)},
				{RecorderID.POLICELIGHTS, typeof (ReplayPoliceLightsPlayer)},
				{RecorderID.FORKLIFTUNLOADFORK, typeof (ReplayAGXForkliftPlayer)},
				{RecorderID.AGXTRANSFORMS, typeof (ReplayAGXTransformsPlayer)},
				{RecorderID.WIPERS, typeof (ReplayWipersPlayer)},
				{RecorderID.CIRCUITLINE, typeof (ReplayCircuitLinePlayer)},
				{RecorderID.FREE_ROUTE_PEDESTRIAN_ANIMATION, typeof (ReplayFreeRoutePedestrianAnimationPlayer)},
				{RecorderID.TRANSFORMSCALE, typeof (ReplayTransformScalePlayer)},
				{RecorderID.WEIGHT, typeof (ReplayLoadWeightLightsPlayer)},
				{RecorderID.DEFORMABLETERRAIN_PARTICLES, typeof (ReplayDeformableTerrainParticlesPlayer)},
				{RecorderID.EXCAVATORLOADER, typeof (ReplayExcavatorLoaderPlayer)},
				{RecorderID.SCENERY_CARGO_MANAGER, typeof (ReplaySceneryCargoManagerPlayer)},
				{RecorderID.INFRACTION, typeof (ReplayInfractionPlayer)},
				{RecorderID.INFRACTION_POINTS, typeof (ReplayInfractionPointsPlayer)},
				{RecorderID.MOTOGRADER_PLAYER, typeof (ReplayMotograderPlayer)},
				{RecorderID.OFFSETTEXTURE, typeof (ReplayOffsetTexturePlayer)},
				{RecorderID.DOLLIES, typeof (ReplayDolliesPlayer)},
				{RecorderID.MULTIPLE_TRANSFORMS, typeof(ReplayMultipleTransformsPlayer)},
				{RecorderID.ACTIVE_STATUS, typeof (ReplayActiveStatusPlayer)}
			};
		}

		/// <summary>
		/// An ID with no entry throws KeyNotFoundException.
		/// </summary>
		public static Type GetPlayerForRecorder(RecorderID recorder) {
			return idToPlayer[recorder];
		}
	}
}
