/*
 * Lets scripts watch for specific infractions and ask whether they happened. After construction
 * Zenject calls Initialize, which stores the infraction service and subscribes OnInfraction
 * through SubscribeAnyInfraction; the finalizer removes that subscription. StartChecking adds an
 * id to the static checkingInfraction map with false, OnInfraction flips a watched id to true,
 * HasBeenCommitted reads the flag and StopChecking forgets the id. Count bypasses the map and asks
 * the service for its total, and ShowPanel forwards panel visibility on the main thread.
 */
using MojoSharp.Utils;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using System;
using System.Collections.Generic;
using Zenject;

namespace MojoSharp.Machine
{
    public class Infractions : Class
    {
        private IInfractionService infractionService;
        /// <summary>
        /// Static, so the watch list is shared by all Infractions instances: an id started by one
        /// script is flagged by any instance's OnInfraction and can be stopped by another. A
        /// present key means the id is watched, and its value records whether it fired since the
        /// last StartChecking.
        /// </summary>
        private static Dictionary<InfractionId, bool> checkingInfraction = new Dictionary<InfractionId, bool>();

        public Infractions(VirtualMachine vm, Stack stack, MojoSharp.Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        /// <summary>
        /// Undoes the subscription made in Initialize.
        /// </summary>
        ~Infractions()
        {
            infractionService.UnSubscribeAnyInfraction(OnInfraction);
        }

        [Inject]
        private void Initialize(IInfractionService infractionService)
        {
            this.infractionService = infractionService;
            infractionService.SubscribeAnyInfraction(OnInfraction);
        }

        private void OnInfraction(InfractionEventData infractionData) 
        {
            // Events for ids nobody started checking are ignored, so the map never gains keys
            // here. A watched id stays true however many more times it fires.
            if (checkingInfraction.ContainsKey(infractionData.Id))
            {
                checkingInfraction[infractionData.Id] = true;
            }
        }

        [ClassMethod("void", "string infractionId", "Starts checking an infraction. Possible Values: " +
            "WrongGearShift, SecurityBelt, Stalled, Wiper, HandBrake, SkipBusStop, BusPark, OpenDoor, Clutch, Collision, " +
            "TrafficVehicleCollision, AnimalCollision, PedestrianCollision, BikeCollision, DrivingLaneReserved, " +
            "DrivingInOppositeDirection, BadRetarder, OpenTrailer, BusBadPosition, FifthWheelError, BreakDown, PourSnowDown, " +
            "DrivingOnSnowWithoutShovel, LaneChange, HittingExpansionJoints, RemoveSnowWithoutEmergencyLights, SpreadSaltWithoutEmergencyLights, " +
            "ExcessSpeedRemovingSnowToPlow, PourSnowToAdjacentLanes, PourSnowOnVehicles, FreeAcceleration, GearShiftAcceleration, " +
            "IgnitionWithKickstand, DrivingWithoutSnowWithShovel, PriorityNoRespectedInPedestrianCrossing, PriorityNoRespected, SpeedLimit, " +
            "TooSlow, Offroad, ConeCollision, LightsInfractionBadSituation, LightsInfractionMandatorySituation, ExcessSpeedRemovingSnowToWedge, RotaryLights, Traction, TransferBox, Differential, Chains, Inclination, " +
            "RespectCyclist, CollisionWithTrain, DistanceExceededAtBusStop, AggressiveDriving, UnboardHandicappedNotDone, BoardHandicappedNotDone, UnboardPassengersNotDone, BoardPassengersNotDone, " +
            "ToRunARedLight, InstructorCollision, ToRunAStop, ObstructionToEmergencyVehicles, SettedSpeedLimit, NeutralGearDriving, OperatorsSecurityDistance, " +
            "Overturn, WrongApproachToCrusher, UnloadWhileMoving, OperatorCollision, DumperBucketCollision, PowerLineCollisionInfraction, NotUseRetarderDownhill, " +
            "DrivingWithBucketRaised, ParkWithBucketRaised, ToRunAStopWithTrigger, UnloadInWrongPlace, DrivingWithForkRaised, " +
            "DamagedFurniture, DamagedLoad, WrongGearShiftMX, " +
            "ToRunARailway, StoppedInRailway, ParkedInRailway, ClimbRampBackwards, DownRampForwards, StoppedEngineWithElevatedFork, StartingEngineWithActivatedTransmission, ForkliftOperationsWithCargo, DirectionChangeOnSlope, DirectionChangeWithElevatedForks, DriveWithLifterShifted, "+
            "ForbiddenEntry, AggresiveDrivingAGX, DrivingWithOverturnRisk, GasPedalExcess, "+
            "SpeedLimitExtremeWeather, SpeedLimitModerateWeather, SpeedLimitOnIcyTrack, BrakeExtremeWeather, BrakeOnIcyTrack, SpeedLimitAquaplaning, BrakeOnAquaplaning, BrakingUphill, " +
            "OverRevolutionizedEngine, ExtremeOverRevolutionizedEngine, SpeedLimitCrash, DrivingWithOverturnRisk, AggresiveDrivingAGX, AccelerateWithRetarder, NotUseRetarderPedalDownhill, " +
            "WrongIgnition, ExcavatorWrongIgnition, NoDrivingLightsWhileDriving, NoWorkingLightsWhileDriving, CollisionWithTracks, NotUseClaxonBeforeDriving, NotUseClaxonBeforeIgnite, " +
            "MovingDumpWithHighRPM, WrongDiggingOperation, DrivingWithExcavatorArmExtended, DrivingWithUnalignedCabin, WrongDumperFillOperation, ExcavatorUnloadingFromTooHigh, " +
            "LightsInTunnel")]
        public void StartChecking()
        {
            string infractionName = Stack.PopString();
            // An unknown name logs an error and leaves the map untouched.
            if (Enum.TryParse(infractionName, out InfractionId infractionId))
            {
                // Assigning rather than adding means a second StartChecking on the same id resets
                // an already committed flag to false instead of throwing.
                checkingInfraction[infractionId] = false;
            }
            else
            {
                UnityEngine.Debug.LogError("Can't convert '" + infractionName + "' to InfractionNames enum");
            }
        }

        [ClassMethod("void", "string infractionId", "Stops checking an infraction. Possible Values: Same as previous method.")]
        public void StopChecking()
        {
            string infractionName = Stack.PopString();
            if (Enum.TryParse(infractionName, out InfractionId infractionId))
            {
                // Removing an id that is not watched does nothing, so stopping twice has no
                // effect.
                checkingInfraction.Remove(infractionId);
            }
            else
            {
                UnityEngine.Debug.LogError("Can't convert '" + infractionName + "' to InfractionNames enum");
            }
        }

        [ClassMethod("bool", "string infractionId", "Returns a value indicating if an infraction thas is being checked has been committed." +
            "Possible Values: Same as previous method.")]
        public void HasBeenCommitted()
        {
            string infractionName = Stack.PopString();
            if (Enum.TryParse(infractionName, out InfractionId infractionId))
            {
                // An unwatched id answers false, the same as a watched one that has not fired, so
                // callers cannot tell the two apart from this result alone.
                if (checkingInfraction.ContainsKey(infractionId))
                {
                    Stack.Push(checkingInfraction[infractionId]);
                }
                else
                {
                    Stack.Push(false);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("Can't convert '" + infractionName + "' to InfractionNames enum");
            }
        }

        [ClassMethod("int", "string infractionId", "Returns the number of times an infraction has been committed " +
            "since the beginning of the exercise." +
            "Possible Values: Same as previous method")]
        public void Count()
        {
            string infractionName = Stack.PopString();
            if (Enum.TryParse(infractionName, out InfractionId infractionId))
            {
                // The total comes from the service, so it counts occurrences whether or not the id
                // was ever passed to StartChecking. It is read on the calling thread rather than
                // through MainThread.
                var count = infractionService.Count(infractionId);
                Stack.Push(count);
            }
            else
            {
                UnityEngine.Debug.LogError("Can't convert '" + infractionName + "' to InfractionNames enum");
            }
        }

        [ClassMethod("void", "bool display", "Set infractions' panel visibility")]
        public void ShowPanel()
        {
            // The boolean is popped before queuing, and only the service call runs on the main
            // thread.
            bool display = Stack.PopBoolean();
            MainThread.Execute(() =>
            {
                infractionService.SetDisplayInfractions(display);
            });
        }
    }
}
