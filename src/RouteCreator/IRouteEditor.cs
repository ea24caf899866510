/*
 * Declares a route's editable Name, VehicleType ids, LoopType, Speed, Amount and Frecuency,
 * together with the Edit and Delete operations.
 */
namespace RouteCreator {
    public interface IRouteEditor
    {
        string Name { get; set; }
        int[] VehicleType { get; set; }
        int LoopType { get; set; }
        float Speed { get; set; }
        int Amount { get; set; }
        float Frecuency { get; set; }

        void Edit();
        void Delete();
    }
}
