
/*
 * Declares a call that sets the interior glass state of a windshield.
 */
namespace TellaDor.Vehicles
{
    public interface IWindshield
    {
        void SetInteriorGlassState(GLASS_STATE glassState);
    }
}
