/*
 * Declares a lookup of one or all vehicle components of a reference type.
 */
namespace TellaDor.Vehicles
{
    public interface IContainer
    {
        T GetVehicleComponent<T>() where T : class;
        T[] GetVehicleComponents<T>() where T : class;
    }    
}
