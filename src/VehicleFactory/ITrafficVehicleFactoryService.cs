/*
 * Scene service that exposes the traffic factory and creates a vehicle by id, passing the
 * GameObject to a callback.
 */
using System;
using TellaDor.Services;
using UnityEngine;

namespace VehicleFactory
{
    public interface ITrafficVehicleFactoryService: ISceneService
    {
        TrafficVehicleFactory TrafficVehicleFactory { get; }

        void Create(TrafficVehicleInfo.Id vehiclesId, Action<GameObject> onVehicleCreated);
    }
}
