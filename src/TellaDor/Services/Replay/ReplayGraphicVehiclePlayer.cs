/*
 * Restores which scene objects act as graphic vehicles in a replay. The header holds an int count
 * followed by that many int object ids. Each id is resolved through the replay service, and the
 * resulting list is stored on that service. The first vehicle is handed to the environment
 * components. Play does nothing because there is no per-frame data.
 */
using System.Collections.Generic;
using System.IO;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayGraphicVehiclePlayer : ReplayBasePlayer<ReplayEmptyData>
    {
        [Inject]
        private IEnvironmentComponents _environmentComponents;

        [Inject]
        private ISceneReplayService _replayService;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            List<GameObject> graphicVehicles = new List<GameObject>();
            int amount = reader.ReadInt32();
            for (int i = 0; i < amount; i++)
            {
                // Each id is one the recorder wrote; the replay service maps it to the scene
                // object.
                GameObject vehicle = _replayService.GetReplayObjectById(reader.ReadInt32());
                graphicVehicles.Add(vehicle);
            }

            _replayService.GraphicVehicles = graphicVehicles;
            // Expects at least one id. When the count is 0, graphicVehicles[0] throws
            // ArgumentOutOfRangeException. The recorder always writes the main vehicle first.
            _environmentComponents.SetGraphicVehicle(graphicVehicles[0]);
        }

        public override void Play(int index)
        {
        }
    }
}
