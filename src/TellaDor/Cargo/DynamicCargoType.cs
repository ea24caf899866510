/*
 * Four kinds of dynamic pallet cargo; PALLET_SPLITTED_PACKAGE_8 is zero, the default.
 */
namespace TellaDor.Cargo
{
    public enum DynamicCargoType
    {
        PALLET_SPLITTED_PACKAGE_8,
        PALLET_MERGED_PACKAGE,
        PALLET_HIGH_MASS_PACKAGE,
        PALLET_SPLITTED_BARRELS
    }
}
