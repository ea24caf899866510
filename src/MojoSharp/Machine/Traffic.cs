/*
 * Lets scripts control simulated traffic. Scripts can set traffic density, spawn hazards in front
 * of or behind the user vehicle, clear spawned entities, and start or stop routes. Methods that
 * take arguments pop them from the stack and upper-case any enum strings, then parse them on the
 * calling thread. Every service call is then queued on the main thread through MainThread.Execute.
 * Two tables built in the constructor turn named intensities into a level from 0 to 1 and
 * difficulties into spawn distances.
 */
using System;
using System.Collections.Generic;
using MojoSharp.Context;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using Zenject;

namespace MojoSharp.Machine
{
    public class Traffic : Class
    {
        [Inject] private ITrafficService traffic;
        [Inject] private ITrainingManagerSceneService tm;

        /// <summary>
        /// Maps each named intensity to the level written to the traffic service: NONE 0, LOW 0.33,
        /// MODERATE 0.66, HIGH 1.
        /// </summary>
        private Dictionary<TrafficIntensity, float> intensitiesToValue;
        /// <summary>
        /// Maps each difficulty to the distance passed to SpawnVehicleByDistance. Harder means
        /// closer, so Hard gives 30 and Easy gives 100.
        /// </summary>
        private Dictionary<TDifficulty, float> distancesToDifficulty;

        /// <summary>
        /// The member names must match the upper-cased strings that ChangeIntensity parses, so
        /// renaming a member breaks scripts that use the old name.
        /// </summary>
        private enum TrafficIntensity { NONE, LOW, MODERATE, HIGH}


        public Traffic(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
            // Both tables must exist before any script method runs, because the main-thread
            // callbacks index into them.
            InitDictionary();
        }

        void InitDictionary()
        {
            this.intensitiesToValue = new Dictionary<TrafficIntensity, float>()
            {
                {TrafficIntensity.NONE, 0},
                {TrafficIntensity.LOW, 0.33f},
                {TrafficIntensity.MODERATE, 0.66f},
                {TrafficIntensity.HIGH, 1}
            };

            // Dictionary indexing throws KeyNotFoundException for any difficulty not keyed here,
            // and that throw would happen inside the main-thread callback.
            this.distancesToDifficulty = new Dictionary<TDifficulty, float>()
            {
                {TDifficulty.Hard, 30f},
                {TDifficulty.Medium, 50f },
                {TDifficulty.Easy, 100f }
            };
        }

        [ClassMethod("void", "string selectedIntensity", "Sets the traffic intensity. Values: NONE - LOW - MODERATE - HIGH")]
        public void ChangeIntensity()
        {
            // Upper-casing makes the name case-insensitive for scripts, so "low" and "Low" both
            // select LOW before the table lookup.
            TrafficIntensity intensity = EnumUtils.ParseValue<TrafficIntensity>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.TrafficIntensity = intensitiesToValue[intensity];
            });
        }

        [ClassMethod("void", "float intensity", "Sets the traffic intensity to a percentage." )]
        public void ChangeIntensityPct()
        {
            // The script passes a percentage, and dividing by 100 gives the same 0 to 1 scale as
            // the named levels, so 50 becomes 0.5. No clamping is applied here.
            float intensity = Stack.PopNumber() / 100;
            MainThread.Execute(() =>
            {
                traffic.TrafficIntensity = intensity;
            });
        }

        [ClassMethod("void", "string selectedEntity, string selectedDifficulty", "Makes an entity cross in front of the user vehicle. Values for Entity: PEDESTRIAN - ANIMAL - BICYCLE - TORNADO - " +
                                                                                 "DOG - HORSE - COW - PIG." +
                                                                                 "Values for Difficulty: EASY - MEDIUM - HARD")]
        public void Cross()
        {
            // Difficulty is popped before the entity type because it is the last declared
            // parameter.
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            TCrossingEntityType type = EnumUtils.ParseValue<TCrossingEntityType>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.SpawnCrossingEntityByDifficulty(type, difficulty);
            });
        }

        [ClassMethod("void", "string selectedDifficulty", "Spawns an accident in front of the user vehicle. Values: EASY - MEDIUM - HARD" )]
        public void Accident()
        {
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.SpawnAccidentByDifficulty(difficulty);
            });
        }

        [ClassMethod("void", "string selectedDifficulty", "Spawns a broken car in front of the user vehicle. Values: EASY - MEDIUM - HARD")]
        public void BrokenCar()
        {
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.SpawnBrokenCarByDifficulty(difficulty);
            });
        }

        [ClassMethod("HideMethod", "string selectedDifficulty", "Spawns an ambulance behind the user vehicle, Values: EASY - MEDIUM - HARD")]
        public void Ambulance()
        {
            // Works like EmergencyVehicle with the vehicle fixed to Ambulance. The difficulty
            // becomes a distance through distancesToDifficulty, so MEDIUM gives 50.
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.SpawnVehicleByDistance(VehicleFactory.TrafficVehicleInfo.Id.Ambulance, distancesToDifficulty[difficulty], true);
            });
        }

        [ClassMethod("void", "string vehicleType, string selectedDifficulty", "Spawns an emergency vehicle behind the user vehicle." +
                                                                            "Values for emergencyVehicle: AMBULANCE, FIREMANTRUCK, POLICE" +
                                                                            "Values for selectedDifficulty: EASY - MEDIUM - HARD")]
        public void EmergencyVehicle()
        {
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            // The vehicle string is upper-cased and parsed against the members of Id, so those
            // member names form the accepted vehicle names.
            VehicleFactory.TrafficVehicleInfo.Id vehicleId = EnumUtils.ParseValue<VehicleFactory.TrafficVehicleInfo.Id>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.SpawnVehicleByDistance(vehicleId, distancesToDifficulty[difficulty], true);
            });
        }

        [ClassMethod("void", "", "Clears all spawned traffic entities.")]
        public void ClearTrafficEntities() => MainThread.Execute(() =>
        {
            traffic.ClearCrossingEntities();
        });

        [ClassMethod("HideMethod", "string routeName", "Starts traffic route")]
        public void StartTrafficRoute()
        {
            // Route names are passed as given, without the upper-casing applied to enum arguments.
            string route = Stack.PopString();
            MainThread.Execute(() =>
            {
                // The route step is fetched from the training manager inside the main-thread
                // callback, at execution time rather than when the script makes the call.
                tm.GetStep<RouteTMStep>().PlayTrafficRoute(route);
            });
        }

        [ClassMethod("HideMethod", "string routeName", "Stops traffic route")]
        public void StopTrafficRoute()
        {
            string route = Stack.PopString();
            MainThread.Execute(() =>
            {
                tm.GetStep<RouteTMStep>().StopTrafficRoute(route);
            });
        }

        [ClassMethod("void", "", "Spawns a traffic jam in front of User Vehicle")]
        public void TrafficJam() {
            MainThread.Execute(() => { 
                traffic.CreateTrafficJam();});
        }

        [ClassMethod("void", "string selectedDifficulty", "Spawns an ambush in front of the user vehicle. Values: EASY - MEDIUM - HARD")]
        public void Ambush()
        {
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.SpawnAmbushByDifficulty(difficulty);
            });
        }

        [ClassMethod("void", "string selectedDifficulty", "Spawns a barricade in front of the user vehicle. Values: EASY - MEDIUM - HARD")]
        public void Barricade()
        {
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.SpawnBarricadeByDifficulty(difficulty);
            });
        }

        [ClassMethod("void", "string id, string selectedDifficulty", "Spawns an improvised explosive device (IED) in front of the user vehicle. Values for id: SUSPICIOUSVEHICLE - DEADANIMAL . Values for selectedDifficulty: EASY - MEDIUM - HARD" )]
        public void IED()
        {
            TDifficulty difficulty = EnumUtils.ParseValue<TDifficulty>(Stack.PopString().ToUpperInvariant());
            // As in Cross, the last parameter, difficulty, is popped first, then the event id.
            TArmyExplosionEvents id = EnumUtils.ParseValue<TArmyExplosionEvents>(Stack.PopString().ToUpperInvariant());
            MainThread.Execute(() =>
            {
                traffic.SpawnArmyExplosionEventByDifficulty(id, difficulty);
            });
        }
    }
}
