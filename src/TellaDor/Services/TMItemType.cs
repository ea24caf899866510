/*
 * None comes last (6), so default(TMItemType) is SpawnPoint, not None.
 */
namespace TellaDor.Services
{
    public enum TMItemType
    {
        SpawnPoint,
        Asset,
        LogSimAsset,
        Trigger,
        Indication,
        Pallet,
        None
    }
}
