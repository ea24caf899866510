/*
 * Adapts a route manager to IRouteEditor. Every property reads or writes the info of whatever
 * Route getRoute returns at that moment, so the editor follows the manager's current route without
 * caching it. Edit and Delete invoke the supplied delegates, which must be set before use.
 */
using System;
using RouteCreator;

namespace TellaDor.Services.TrainingManager
{
	public class RouteEditor : IRouteEditor
    {
        public Action edit;
        public Action delete;
        public Func<Route> getRoute;

        Route Route => getRoute();

        public string Name
        {
            get => Route.info.name;
            set => Route.info.name = value;
        }

        public int[] VehicleType
        {
            get => Route.info.vehicleType;
            set => Route.info.vehicleType = value;
        }

        public int LoopType
        {
            get => Route.info.loopType;
            set => Route.info.loopType = value;
        }

        public float Speed
        {
            get => Route.info.speed;
            set => Route.info.speed = value;
        }

        public int Amount
        {
            get => Route.info.amount;
            set => Route.info.amount = value;
        }

        public float Frecuency
        {
            get => Route.info.frecuency;
            set => Route.info.frecuency = value;
        }

        public void Edit() => edit.Invoke();

        public void Delete() => delete.Invoke();
    }
}
