/*
 * Scene service that exposes user vehicle static info and the user, motor vehicle and trailer
 * factories, with the trailer factories held in a list.
 */
using System.Collections.Generic;
using TellaDor.Services;
using VehicleDatabase;
using VehiclePhysics;

namespace VehicleFactory {
	public interface IVehicleFactoryService: ISceneService {
		UserVehicleHelper UserVehicleStaticInfo { get; }
		UserVehicleFactory UserVehicleFactory { get; }
		MotorVehicleFactory MotorVehicleFactory { get; }
		List<TrailerFactory> TrailerFactories { get; }
	}
}
