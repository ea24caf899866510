/*
 * Maps each recorder ID to the player class that replays that recorder's data, so code holding an
 * ID read from a recording can find the matching player type. The table is built once by the
 * static constructor before any member is first used. After that it is only read. The pairs line
 * up with the recorders' ID properties: for example, ReplayWipersRecorder reports WIPERS, which
 * maps to ReplayWipersPlayer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.Replay {
	public static class ReplayCompatibility {

		/// <summary>
		/// Public constant, so callers share one spelling of this marker.
		/// </summary>
		public const string EndOfFile = "@EF";
		/// <summary>
		/// Holds one entry per supported ID. An ID left out of the table has no player, and looking
		/// it up throws.
		/// </summary>
		private static Dictionary<RecorderID, Type> idToPlayer;

		/// <summary>
		/// The runtime runs a static constructor once, before any static member is first accessed,
		/// so idToPlayer is filled before GetPlayerForRecorder can run.
		/// </summary>
		static ReplayCompatibility() {
			Init ();
		}
			
		private static void Init () {
			// The collection initializer calls Add for each pair. Listing the same RecorderID
			// twice would throw ArgumentException during type initialization, and that would
			// surface as a TypeInitializationException on every later use of the class. A new
			// recorder/player pair needs its own line here, or its ID cannot be resolved.
			idToPlayer = new Dictionary<RecorderID, Type> {
				{RecorderID.TRANSFORM, typeof (ReplayTransformPlayer)},
				{RecorderID.CAMERAPIVOT, typeof (ReplayCameraPivotPlayer)},
				{RecorderID.USERVEHICLE_WHEELS, typeof (ReplayUserVehicleWheelPlayer)},
				{RecorderID.USERVEHICLE_WIPERS, typeof (ReplayUserVehicleWipersPlayer)},
				{RecorderID.USERVEHICLE_GLASS, typeof (ReplayUserVehicleGlassPlayer)},
				{RecorderID.USERVEHICLE_BELLOW, typeof (ReplayUserVehicleBellowPlayer)},
				{RecorderID.USERVEHICLE_DOOR, typeof (ReplayUserVehicleDoorPlayer)},
				{RecorderID.USERVEHICLE_LIGHTS, typeof (ReplayUserVehicleLightsPlayer)},
				{RecorderID.USERVEHICLE_OPTIONALGO, typeof (ReplayUserVehicleOptionalGoPlayer)},
				{RecorderID.PEDESTRIAN_ANIMATION, typeof (ReplayPedestrianAnimationPlayer)},
				{RecorderID.CYCLIST_ANIMATION, typeof (ReplayCyclistAnimationPlayer)},
				{RecorderID.GRAPHICS_MATERIAL, typeof (ReplayMaterialPlayer)},
				{RecorderID.TRAFFICVEHICLE_PARTICLES, typeof (ReplayTrafficVehicleParticlesPlayer)},
				{RecorderID.TRAFFICVEHICLE_LIGHTS, typeof (ReplayTrafficVehicleLightsPlayer)},
				{RecorderID.TRAFFICVEHICLE_WHEELS, typeof (ReplayTrafficVehicleWheelsPlayer)},
				{RecorderID.TRAFFIC_BUSSTOPS, typeof (ReplayTrafficBusStopsPlayer)},
				{RecorderID.TRAFFIC_LIGHTS, typeof (ReplayTrafficLightPlayer)},
				{RecorderID.TRAFFIC_CRASH, typeof (ReplayTrafficCrashPlayer)},
				{RecorderID.ENVIRONMENT, typeof (ReplayEnvironmentPlayer)},
				{RecorderID.VEHICLE_SKIN, typeof (ReplayVehicleSkinPlayer)},
				{RecorderID.PARTICLE_SYSTEM, typeof (ReplayParticleSystemPlayer)},
				{RecorderID.SNOW_PARTICLE_SYSTEM, typeof (ReplaySnowplowParticleSystemPlayer)},
				{RecorderID.USERVEHICLE_REARVIEWS, typeof (ReplayRearviewsPlayer)},
				{RecorderID.USERVEHICLE_HANDLEBAR, typeof (ReplayUserVehicleHandleBar)},
				{RecorderID.SNOWPLOW_BLADES, typeof (ReplaySnowplowBladesPlayer)},
				{RecorderID.CROSSING_ENTITY_ANIMATOR, typeof (ReplayCrossingEntityPlayer)},
				{RecorderID.GRAPHIC_VEHICLE, typeof (ReplayGraphicVehiclePlayer)},

				{RecorderID.SNOWPLOW, typeof (ReplaySnowPlowPlayer)},
				{RecorderID.USERVEHICLE_ROTARYLIGHTS, typeof (ReplayUserVehicleRotaryLightsPlayer)},
				{RecorderID.EXCAVATOR_TRACKS, typeof (ReplayExcavatorTracksAnimationPlayer)},
				{RecorderID.PICKUP_CHAINS, typeof (ReplayUserVehicleChainsPlayer)},
				{RecorderID.PLATE, typeof (ReplayPlatesPlayer)},
				{RecorderID.WHEELS, typeof (ReplayWheelsPivotPlayer)},
				{RecorderID.MULTIPLE_PLATE, typeof (ReplayMultiplePlatesPlayer)},
				{RecorderID.MULTIPLE_WHEELS, typeof (ReplayMultipleWheelsPivotPlayer)},
				{RecorderID.BACKHOE_TRANSFORMS, typeof (ReplayBackhoeLoaderPlayer)},
				{RecorderID.MACHINERY_BLADE, typeof (ReplayMachineryBladePlayer)},
				{RecorderID.RIPPER, typeof (ReplayRipperPlayer)},
				{RecorderID.SANDCARGO_ANIMATION, typeof (ReplaySandCargoAnimationPlayer)},
				{RecorderID.DEFORMABLEMESH, typeof (ReplayDeformableTerrainPlayer)},
				{RecorderID.WHEELLOADER_TRANSFORMS, typeof (ReplayWheelLoaderPlayer)},
				{RecorderID.DUMPER_TRANSFORMS, typeof (ReplayDumperPlayer)},
				{RecorderID.EXCAVATOR_TRANSFORMS, typeof (ReplayExcavatorPlayer)},
				{RecorderID.PASSENGER_ANIMATION, typeof (ReplayPassengerAnimationPlayer)},


				{RecorderID.PASSENGER_PIECES, typeof (ReplayPassengerPiecesPlayer)},
				{RecorderID.RAMP, typeof(ReplayRampPlayer)},
				{RecorderID.PASSENGER_TYPE, typeof (ReplayPassengerTypePlayer)},
				{RecorderID.PASSENGER_ACTIVE, typeof (ReplayPassengerActivePlayer)},
				{RecorderID.OPTIONAL_CARGO_PIECES, typeof (ReplayOptionalCargoPlayer)},
				{RecorderID.ATTACH_GRAPHIC_VEHICLE, typeof (ReplayAttachToGraphicVehiclePlayer)},
				{RecorderID.POLICE_LIGHTS, typeof (ReplayPoliceLightsPlayer)},
				{RecorderID.AGXFORKLIFT, typeof (ReplayAGXForkliftPlayer)},
				{RecorderID.AGXTRANSFORMS, typeof (ReplayAGXTransformsPlayer)},
				{RecorderID.WIPERS, typeof (ReplayWipersPlayer)},
				{RecorderID.CIRCUIT_LINE, typeof (ReplayCircuitLinePlayer)},
				{RecorderID.FREEROUTEPEDESTRIAN_ANIM, typeof (ReplayFreeRoutePedestrianAnimationPlayer)},
				{RecorderID.TRANSFORM_SCALE, typeof (ReplayTransformScalePlayer)},
				{RecorderID.LOADWEIGHT_LIGHTS, typeof (ReplayLoadWeightLightsPlayer)},
				{RecorderID.DEF_TERRAIN_PARTICLES, typeof (ReplayDeformableTerrainParticlesPlayer)},
				{RecorderID.EXCAVATOR_LOADER_TRANSFORMS, typeof (ReplayExcavatorLoaderPlayer)},
				{RecorderID.SCENERY_CARGO, typeof (ReplaySceneryCargoManagerPlayer)},
				{RecorderID.INFRACTION, typeof (ReplayInfractionPlayer)},
				{RecorderID.INFRACTION_POINTS, typeof (ReplayInfractionPointsPlayer)},
				{RecorderID.MOTOGRADER_TRANSFORMS, typeof (ReplayMotograderPlayer)},
				{RecorderID.OFFSET_TEXTURE, typeof (ReplayOffsetTexturePlayer)},
				{RecorderID.DOLLY_TRANSFORMS, typeof (ReplayDolliesPlayer)},
				{RecorderID.MULTIPLE_TRANSFORMS, typeof(ReplayMultipleTransformsPlayer)},
				{RecorderID.ACTIVE_STATUS, typeof (ReplayActiveStatusPlayer)}
			};
		}

		/// <summary>
		/// The Dictionary indexer throws KeyNotFoundException for an ID with no entry rather than
		/// returning null. Callers must pass only IDs listed in Init.
		/// </summary>
		public static Type GetPlayerForRecorder(RecorderID recorder) {
			return idToPlayer[recorder];
		}
	}
}
