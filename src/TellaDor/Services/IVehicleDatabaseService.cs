/*
 * Global vehicle database that lists user vehicles and exposes the pieces collection. It finds a
 * vehicle by menu key or int id, and GetMenuKeyFromId converts an id to its key.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    public interface IVehicleDatabaseService : IGlobalService
    {
        List<VehicleDatabase.UserVehicleHelper> UserVehicles { get; }

        VehicleFactory.VehiclePiecesCollection PiecesCollection { get; }
        
        VehicleDatabase.UserVehicleHelper GetByMenuKey(string menuKey);

        VehicleDatabase.UserVehicleHelper GetById(int id);
        string GetMenuKeyFromId(int id);
    }
}
